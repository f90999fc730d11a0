/*
 * Stands in for DOTween's DOTween class: DOTween.To, and the runner that advances every live tween
 * once a frame of the engine loop (EngineLoop.Frame), dropping those that are over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tweener> _tweens = new List<Tweener>();

        static DOTween()
        {
            EngineLoop.Frame += Update;
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return new Tweener(null, () => new float[] { getter() }, v => setter((int)Math.Round(v[0])), new float[] { endValue }, duration);
        }

        internal static void Add(Tweener tweener)
        {
            _tweens.Add(tweener);
        }

        private static void Update()
        {
            foreach (var tweener in _tweens.ToArray())
            {
                tweener.Step();
            }
            _tweens.RemoveAll(t => t.IsOver);
        }
    }
}
