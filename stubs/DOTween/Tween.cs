// Stand-in replacement for the DOTween tweening package (DG.Tweening): the tween itself, its eases
// and loops, and the chained settings (OnUpdate, OnComplete, SetEase, SetLoops) that the game uses.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        InBack
    }

    public enum LoopType
    {
        Yoyo
    }

    /// <summary>
    /// A tween reads its start value on its first step, as DOTween does, so a value changed right
    /// after the tween is made is where it starts from.
    /// </summary>
    public class Tween
    {
        private const float backOvershoot = 1.70158f;

        internal readonly UnityEngine.Object target;
        internal bool isPlaying = true;
        internal bool isKilled;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        private readonly float duration;
        private readonly Action readStart;
        private readonly Action<float> apply;
        private bool isStarted;
        private float elapsed;
        private int completedLoops;

        internal Tween(UnityEngine.Object target, float duration, Action readStart, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.readStart = readStart;
            this.apply = apply;
        }

        /// <summary>
        /// Stops the tween where it is; its OnComplete never runs.
        /// </summary>
        public void Kill()
        {
            isKilled = true;
        }

        /// <summary>
        /// Moves the tween on by deltaTime; at its end it is marked killed and OnComplete runs.
        /// </summary>
        internal void Step(float deltaTime)
        {
            if (!isStarted)
            {
                isStarted = true;
                readStart();
            }

            elapsed += deltaTime;
            bool isFinished = false;

            while (elapsed >= duration && !isFinished)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    isFinished = true;
                    elapsed = duration;
                }
                else if (duration <= 0f)
                {
                    break;
                }
                else
                {
                    completedLoops++;
                    elapsed -= duration;
                }
            }

            float position = duration > 0f ? elapsed / duration : 1f;

            // A yoyo plays its odd loops backwards.
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
            {
                position = 1f - position;
            }

            apply(Evaluate(ease, position));

            if (onUpdate != null)
            {
                onUpdate();
            }

            if (isFinished && !isKilled)
            {
                isKilled = true;

                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((backOvershoot + 1f) * t + backOvershoot) + 1f;
                case Ease.InBack:
                    return t * t * ((backOvershoot + 1f) * t - backOvershoot);
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action readStart, Action<float> apply)
            : base(target, duration, readStart, apply)
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// loops -1 repeats for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
