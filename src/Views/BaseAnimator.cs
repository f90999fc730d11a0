/*
 * Shared part of the animators over a Spine SkeletonGraphic. The skeleton data is loaded from
 * Resources by path, once per path. Track 0 plays one clip at a time: PlayAnimation replaces the clip (once
 * unless looped), an optional callback runs when it completes, AppendAnimation queues a clip after the
 * current one and StopAnimation clears the track. CurrentClip names the clip the track is playing, null when it is empty.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace QUARENEX.Views
{
    public abstract class BaseAnimator : MonoBehaviour
    {
        public SkeletonGraphic SkeletonGraphic;

        private string _skeletonDataPath;

        protected string CurrentClip
        {
            get
            {
                var entry = SkeletonGraphic.AnimationState.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
        }

        protected void LoadSkeleton(string skeletonDataPath)
        {
            if (_skeletonDataPath == skeletonDataPath)
            {
                return;
            }
            _skeletonDataPath = skeletonDataPath;
            SkeletonGraphic.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(skeletonDataPath);
            SkeletonGraphic.Initialize(true);
        }

        public void PlayAnimation(string animationName, bool loop = false, Action onComplete = null)
        {
            var entry = SkeletonGraphic.AnimationState.SetAnimation(0, animationName, loop);
            if (onComplete != null)
            {
                entry.Complete += completedEntry => onComplete();
            }
        }

        public void AppendAnimation(string animationName, bool loop)
        {
            SkeletonGraphic.AnimationState.AddAnimation(0, animationName, loop, 0f);
        }

        public void StopAnimation()
        {
            SkeletonGraphic.AnimationState.ClearTracks();
        }
    }
}
