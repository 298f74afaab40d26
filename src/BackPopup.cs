/*
 * A yes/no confirmation popup: Init stores one action per answer and destroys every other
 * BackPopup in the scene, and either button plays the PopupHide animation, runs its action, then
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackPopup : MonoBehaviour
{
    private System.Action OnYesAction;
    private System.Action OnNoAction;

    private void RemovePopup(System.Action Action)
    {
        if (GetComponentInChildren<PopupHide>())
        {
            // The action runs only after the hide animation ends; without a PopupHide child
            // neither the action nor the destroy happens.
            GetComponentInChildren<PopupHide>().Hide(delegate
            {
                if (Action != null)
                {
                    Action();
                }

                Destroy(this.gameObject);
            });
        }
    }

    public void Init(System.Action OnYesAction, System.Action OnNoAction)
    {
        this.OnYesAction = OnYesAction;
        this.OnNoAction = OnNoAction;
        GetComponent<RectTransform>().AdjustBounds(true);

        var popups = FindObjectsOfType<BackPopup>();
        var popupsToDestroy = new List<GameObject>();

        // Gathering first and destroying afterwards skips this popup; the destroyed popups never
        // run their stored actions.
        for (int i = 0; i < popups.Length; i++)
        {
            if (popups[i] == this)
            {
                continue;
            }

            popupsToDestroy.Add(popups[i].gameObject);
        }

        foreach (var p in popupsToDestroy)
        {
            Destroy(p);
        }
    }

    public void OnYesPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        RemovePopup(OnYesAction);
    }

    public void OnNoPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        RemovePopup(OnNoAction);
    }
}
