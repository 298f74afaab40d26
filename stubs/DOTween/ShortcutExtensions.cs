// Stand-in replacement for the DOTween tweening package (DG.Tweening): the shortcut tweens on
// Unity objects that the game calls (fill, colour, local move, scale) and the per-target
// DOKill, DOPause and DOPlay.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, x => target.color = x, endValue, duration, LerpColor);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.y, y =>
            {
                var position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, x => target.localScale = x, endValue, duration, LerpVector3);
        }

        /// <summary>
        /// Kills the target's tweens where they stand, without completing them.
        /// </summary>
        public static int DOKill(this Component target)
        {
            // Unlike DOTween's DOKill, which takes an optional complete argument, this stub has
            // none, so it can never jump the tweens to their end first.
            return DOTween.ForTarget(target, tween => tween.Kill());
        }

        public static int DOPause(this Component target)
        {
            return DOTween.ForTarget(target, tween => tween.isPlaying = false);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.ForTarget(target, tween => tween.isPlaying = true);
        }

        private static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(Mathf.LerpUnclamped(a.r, b.r, t), Mathf.LerpUnclamped(a.g, b.g, t),
                             Mathf.LerpUnclamped(a.b, b.b, t), Mathf.LerpUnclamped(a.a, b.a, t));
        }

        private static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
