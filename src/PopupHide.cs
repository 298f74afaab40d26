using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shrinks the popup away, then runs the action; the callers destroy the popup in it.
/// </summary>
public class PopupHide : MonoBehaviour
{
    private const float hideDuration = 0.25f;

    public void Hide(System.Action action)
    {
        transform.DOScale(Vector3.zero, hideDuration).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (action != null)
            {
                action();
            }
        });
    }
}
