using UnityEngine;
using DG.Tweening;

/// <summary>
/// A looping pulse that marks a button as ready.
/// </summary>
public class ScaleInOut : MonoBehaviour
{
    private const float pulseScale = 1.1f;
    private const float pulseDuration = 0.5f;

    private Tween pulseTween;

    /// <summary>
    /// Called on every selection change, so a pulse already running is left as it is.
    /// </summary>
    public void StartAnimation()
    {
        if (pulseTween != null)
        {
            return;
        }

        pulseTween = transform.DOScale(Vector3.one * pulseScale, pulseDuration).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopAnimation()
    {
        if (pulseTween != null)
        {
            pulseTween.Kill();
            pulseTween = null;
        }

        transform.localScale = Vector3.one;
    }
}
