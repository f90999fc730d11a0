/*
 * Stands in for DOTween's DOVirtual: DelayedCall calls back once the delay has passed, by default
 * in unscaled time, as a tween over nothing.
 */
using System;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener DelayedCall(float delay, Action callback, bool ignoreTimeScale = true)
        {
            return new Tweener(null, () => new float[1], v => { }, new float[1], delay).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }
}
