/*
 * Asks for confirmation and, after the hide animation, reports the choice to OnDismissed and
 * destroys itself. It resets nothing itself, and without a PopupHide child a press only plays the
 * click.
 */
using UnityEngine;

public class ResetAchievementsPopup : MonoBehaviour {
    public delegate void ResetAchievementDismissDelegate(ResetAchievementsPopup popup, bool isSuccessful);
    public event ResetAchievementDismissDelegate OnDismissed;

    /// <summary>
    /// Clearing the event releases the subscribers when the popup goes away.
    /// </summary>
    void OnDestroy()
    {
        OnDismissed = null;
    }

    void ButtonPressed(bool isSuccessful)
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        if (GetComponentInChildren<PopupHide>())
        {
            GetComponentInChildren<PopupHide>().Hide(() => {
                if (OnDismissed != null)
                    OnDismissed(this, isSuccessful);
                Destroy(gameObject);
            });
        }
    }

    public void OnNoPressed()
    {
        ButtonPressed(false);
    }

    public void OnYesPressed()
    {
        ButtonPressed(true);
    }
}
