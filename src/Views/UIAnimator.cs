/*
 * Plays a Spine effect on the UI, such as a result banner or the gacha board's shuffle. Init loads
 * the effect's skeleton by path.
 */
using System;

namespace QUARENEX.Views
{
    public class UIAnimator : BaseAnimator
    {
        public void Init(string skeletonDataPath)
        {
            LoadSkeleton(skeletonDataPath);
        }

        public void PlayAnimation(string animationName, bool loop = false, Action onComplete = null)
        {
            Play(animationName, loop, onComplete);
        }

        public void AppendAnimation(string animationName, bool loop)
        {
            Append(animationName, loop);
        }

        public void StopAnimation()
        {
            Stop();
        }
    }
}
