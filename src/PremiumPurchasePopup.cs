/*
 * Asks the user to confirm the premium purchase. Yes swaps the text to a processing message, hides
 * every button and starts the purchase through IAPController. The result event marks the full
 * version on success, restores the text and buttons, and closes the popup reporting the outcome.
 * No closes it reporting failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class PremiumPurchasePopup : MonoBehaviour {
    public Button[] buttons;
    public Text messageText;
    public delegate void PremiumPurcasePopupDismissDelegate(PremiumPurchasePopup popup, bool isSuccessful);
    public event PremiumPurcasePopupDismissDelegate OnDismissed;

    /// <summary>
    /// The purchase result subscription lasts from Start to OnDestroy, matching this popup's
    /// lifetime.
    /// </summary>
    void Start()
    {
        IAPController.SharedController().OnPurchaseComplete += OnPurchaseComplete;
    }

    void OnDestroy()
    {
        IAPController.SharedController().OnPurchaseComplete -= OnPurchaseComplete;
        OnDismissed = null;
    }

    void ButtonCallback(bool isSuccessful)
    {
        if (GetComponentInChildren<PopupHide>())
        {
            GetComponentInChildren<PopupHide>().Hide(() =>
            {
                if (OnDismissed != null)
                {
                    OnDismissed.Invoke(this, isSuccessful);
                }
                Destroy(gameObject);
            });
        }
    }

    void ShowProcessing(bool processing)
    {
        if (processing)
        {
            messageText.text = LocalizationManager.GetText("MainMenu.Processing");
        }
        else
        {
            messageText.text = LocalizationManager.GetText("MainMenu.PremiumPurchaseConfirmation");
        }
        for(int i=0;i<buttons.Length;i++)
        {
            buttons[i].gameObject.SetActive(!processing);
        }
    }

    void OnPurchaseComplete(bool success, string productId, string error)
    {
        // Screens that check DataManager.isFullVersion when they build, such as the learning fact
        // buttons, see the change at once.
        if (success)
        {
            DataManager.isFullVersion = true;
            DataManager.PurchaseFullVersion();
        }

        // A failed purchase also closes the popup, with isSuccessful false.
        ShowProcessing(false);
        ButtonCallback(success);
    }

    public void OnNoPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        ButtonCallback(false);
    }

    public void OnYesPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        ShowProcessing(true);
        IAPController.SharedController().PurchaseProduct("PREMIUM_VERSION");
    }
}
