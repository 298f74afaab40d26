/*
 * Shows a localized premium message with a back option and a buy option. Buying hides this popup
 * and opens the purchase popup next to it. A failed or declined purchase brings this popup back,
 * while success reports true and destroys it. Back reports false after the hide animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PremiumInfoPopup : MonoBehaviour {
	public PremiumPurchasePopup purchasePopupPrefab;
	public Text msgText;
	private Action<bool> OnCloseAction = null;

    void OnDestroy()
    {
        OnCloseAction = null;
    }

    void OnPurchasePopupDismissed(PremiumPurchasePopup popup, bool isSuccessful)
	{
		popup.OnDismissed -= OnPurchasePopupDismissed;
        if (!isSuccessful)
        {
            gameObject.SetActive(true);
        }
        else
        {
            if (OnCloseAction != null)
            {
                OnCloseAction.Invoke(true);
            }
            Destroy(gameObject);
        }
	}

	/// <summary>
	/// OnCloseAction may be null; every call site checks it before invoking.
	/// </summary>
	public void Init(string textKey, Action<bool> OnCloseAction = null)
	{
		msgText.text = LocalizationManager.GetText (textKey);
		this.OnCloseAction = OnCloseAction;
	}

	public void OnBackPressed()
	{
		SoundManager.SharedManager().PlayButtonClickSound();

		if(GetComponentInChildren<PopupHide>())
		{
			GetComponentInChildren<PopupHide>().Hide(()=>{
				if(OnCloseAction != null)
				{
					OnCloseAction.Invoke(false);
				}
				Destroy(gameObject);
			});
		}
	}

	public void OnInAppPressed()
	{
        SoundManager.SharedManager().PlayButtonClickSound();
        PremiumPurchasePopup purchasePopup = Instantiate(purchasePopupPrefab);
        purchasePopup.gameObject.SetActive(false);
        // Parented to this popup's parent, so it stays visible after this popup is deactivated
        // below.
        purchasePopup.transform.SetParent(transform.parent);
        purchasePopup.GetComponent<RectTransform>().AdjustBounds(true);
        purchasePopup.OnDismissed += OnPurchasePopupDismissed;
        gameObject.SetActive(false);
    }
}
