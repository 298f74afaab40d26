using UnityEngine;
using DG.Tweening;

/// <summary>
/// Disabled in the prefab; each enable drops the popup from above to where it stands. The
/// callback is read only when the animation ends, so callers may set it after enabling.
/// </summary>
public class PopupShow : MonoBehaviour
{
    public System.Action OnShowComplete;

    private const float dropHeight = 800f;
    private const float showDuration = 0.4f;

    private Tween showTween;
    private float restY;

    void OnEnable()
    {
        restY = transform.localPosition.y;
        SetLocalY(restY + dropHeight);

        showTween = transform.DOLocalMoveY(restY, showDuration).SetEase(Ease.OutBack).OnComplete(() =>
        {
            showTween = null;

            if (OnShowComplete != null)
            {
                OnShowComplete();
            }
        });
    }

    /// <summary>
    /// Disabled mid-animation, the popup is put back where it stands, so the next enable starts
    /// from there.
    /// </summary>
    void OnDisable()
    {
        if (showTween != null)
        {
            showTween.Kill();
            showTween = null;
            SetLocalY(restY);
        }
    }

    private void SetLocalY(float y)
    {
        var position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }
}
