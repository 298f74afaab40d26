// Stand-in replacement for the DOTween tweening package (DG.Tweening): the list of live tweens and
// the hidden "[DOTween]" object whose Update moves them on by Time.deltaTime every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent runner;

        /// <summary>
        /// Starts a tween of target from the value getter reads on the tween's first step to
        /// endValue. The runner is made on first use and again once it has been destroyed, which
        /// also drops the tweens of the engine it belonged to.
        /// </summary>
        internal static Tweener To<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject runnerObj = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runnerObj);
                runner = runnerObj.AddComponent<DOTweenComponent>();
            }

            T startValue = default(T);
            var tween = new Tweener(target, duration,
                () => startValue = getter(),
                position => setter(lerp(startValue, endValue, position)));

            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Calls action on the live tweens of target and returns how many there were.
        /// </summary>
        internal static int ForTarget(UnityEngine.Object target, Action<Tween> action)
        {
            int count = 0;

            foreach (var tween in tweens)
            {
                if (!tween.isKilled && ReferenceEquals(tween.target, target))
                {
                    action(tween);
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Works on a copy, so callbacks may start or kill tweens. A tween whose target has been
        /// destroyed is dropped without completing.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.isKilled && tween.target != null && tween.isPlaying)
                {
                    tween.Step(deltaTime);
                }
            }

            tweens.RemoveAll(tween => tween.isKilled || tween.target == null);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
