/*
 * Shows the sprite mapped to a badge type, marks that badge acquired as soon as Init runs, and on
 * dismissal plays the hide animation, calls the optional callback, then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BadgeData
{
    public BadgeType badgeType;
    public Sprite badgeSprite;
}

public class BadgePopup : MonoBehaviour 
{
    public Image badgeImage;
    public BadgeData[] badgeData;

    private System.Action DismissCallback;

    public void Init(BadgeType badgeType, System.Action DismissCallback = null)
    {
        Sprite badgeToShow = null;
        this.DismissCallback = DismissCallback;

        // First match wins; a type missing from badgeData leaves the image sprite null.
        for (int i = 0; i < badgeData.Length; i++)
        {
            if (badgeData[i].badgeType == badgeType)
            {
                badgeToShow = badgeData[i].badgeSprite;
                break;
            }
        }

        SoundManager.SharedManager().PlayYeahSound();
        badgeImage.sprite = badgeToShow;
        DataManager.AcquireBadge(badgeType);
    }


    public void OnRemovePressed()
    {
        // Without a PopupHide child neither the callback nor the destroy happens.
        if (GetComponentInChildren<PopupHide>())
        {
            GetComponentInChildren<PopupHide>().Hide(delegate
            {
                if (DismissCallback != null)
                    DismissCallback();

                Destroy(this.gameObject);
            });
        }
    }
}
