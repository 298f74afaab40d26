// Stands in for Unity IAP (UnityEngine.Purchasing): billing with no store behind it. It initializes
// at once, answers every purchase unpaid and restores nothing, unless a test sets
// UnityPurchasing.TestApprovesPurchases.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        /// <summary>
        /// Null for an id that was not registered.
        /// </summary>
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored and each call returns a new, empty builder, whereas
        /// Unity's builder takes its store setup from the module.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Test-only: while true the store approves, a purchase goes through ProcessPurchase and a
        /// restore gives back every registered non-consumable. Nothing in the game sets it.
        /// </summary>
        public static bool TestApprovesPurchases { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            // OnInitialized is called before Initialize returns and OnInitializeFailed is never
            // called, whereas Unity IAP answers later, from the store, and can report a failure.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store, its extensions and Apple's restore in one; every answer comes at once.
    /// </summary>
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;
        private readonly ProductCollection productCollection = new ProductCollection();

        public ProductCollection products
        {
            get { return productCollection; }
        }

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            for (int i = 0; i < definitions.Count; i++)
            {
                productCollection.all.Add(new Product(definitions[i]));
            }
        }

        public void InitiatePurchase(Product product)
        {
            // Whatever ProcessPurchase returns is dropped and the listener runs before
            // InitiatePurchase returns; in Unity IAP the store answers later, and a purchase the
            // listener does not complete stays pending.
            if (UnityPurchasing.TestApprovesPurchases)
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>()
        {
            if (this is T extension)
                return extension;
            return default(T);
        }

        /// <summary>
        /// The callback's true means the restore ran, not that anything was found.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            if (UnityPurchasing.TestApprovesPurchases)
            {
                for (int i = 0; i < productCollection.all.Count; i++)
                {
                    if (productCollection.all[i].definition.type == ProductType.NonConsumable)
                        listener.ProcessPurchase(new PurchaseEventArgs(productCollection.all[i]));
                }
            }

            if (callback != null)
                callback(true);
        }
    }
}
