using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener for the premium upgrade. Every purchase or restore outcome, failures
/// included, is raised through OnPurchaseComplete; saving the purchase is left to the listeners.
/// </summary>
public class IAPController : IStoreListener
{
    public const string premiumVersionProductId = "PREMIUM_VERSION";

    public delegate void PurchaseCompleteDelegate(bool success, string productId, string error);

    public event PurchaseCompleteDelegate OnPurchaseComplete;

    private static IAPController sharedController;

    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;

    /// <summary>
    /// Set when initializing starts, so the main menu's Init on each visit initializes once; a
    /// failed initialization clears it for the next visit.
    /// </summary>
    private bool isInitStarted = false;

    private bool isRestoring = false;
    private bool hasRestoredProduct = false;

    public static IAPController SharedController()
    {
        if (sharedController == null)
            sharedController = new IAPController();

        return sharedController;
    }

    public void Init()
    {
        if (isInitStarted)
            return;

        isInitStarted = true;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(premiumVersionProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null;
    }

    public void PurchaseProduct(string productId)
    {
        if (!IsInitialized())
        {
            RaisePurchaseComplete(false, productId, "Purchasing is not initialized");
            return;
        }

        Product product = storeController.products.WithID(productId);
        if (product == null)
        {
            RaisePurchaseComplete(false, productId, "Unknown product");
            return;
        }

        storeController.InitiatePurchase(product);
    }

    /// <summary>
    /// Restored products arrive through ProcessPurchase before the restore's callback; a restore
    /// that brings back nothing is reported as a failure.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            RaisePurchaseComplete(false, string.Empty, "Purchasing is not initialized");
            return;
        }

        isRestoring = true;
        hasRestoredProduct = false;

        storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) =>
        {
            isRestoring = false;

            if (!result)
                RaisePurchaseComplete(false, string.Empty, "Restore failed");
            else if (!hasRestoredProduct)
                RaisePurchaseComplete(false, string.Empty, "No purchases to restore");
        });
    }

    void RaisePurchaseComplete(bool success, string productId, string error)
    {
        if (!success)
            Debug.Log("Purchase failed: " + error);

        // A listener may unsubscribe while handling the event; the copy still reaches the rest.
        PurchaseCompleteDelegate handler = OnPurchaseComplete;
        if (handler != null)
            handler(success, productId, error);
    }

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing initialization failed " + error);
        isInitStarted = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (isRestoring)
            hasRestoredProduct = true;

        RaisePurchaseComplete(true, e.purchasedProduct.definition.id, string.Empty);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        RaisePurchaseComplete(false, product.definition.id, reason.ToString());
    }

    #endregion
}
