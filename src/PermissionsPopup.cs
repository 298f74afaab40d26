/*
 * Holds a callback that runs after the hide animation when the user dismisses the popup, and then
 * destroys the popup; with no PopupHide child, dismissing does nothing.
 */
using UnityEngine;
using System;

public class PermissionsPopup : MonoBehaviour {
    Action OnDismissAction;
    public void Init(Action OnDismissAction)
    {
        this.OnDismissAction = OnDismissAction;
    }

    public void OnDismissPressed()
    {
        if (GetComponentInChildren<PopupHide>())
        {
            GetComponentInChildren<PopupHide>().Hide(()=>{
                if(OnDismissAction != null)
                {
                    OnDismissAction.Invoke();
                }
                Destroy(gameObject);
            });
        }
    }
}
