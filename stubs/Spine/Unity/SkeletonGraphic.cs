/*
 * Stands in for Spine's SkeletonGraphic, a skeleton drawn on the UI (nothing is drawn here). Its
 * AnimationState exists from the first use, works with or without skeleton data, and advances by
 * game time in Update, so only while the object is active and enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        private AnimationState _animationState;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _animationState;
            }
        }

        /// Makes a fresh AnimationState when overwrite is true or there is none yet.
        public void Initialize(bool overwrite)
        {
            if (overwrite || _animationState == null)
            {
                _animationState = new AnimationState();
            }
        }

        private void Update()
        {
            _animationState?.Update(Time.deltaTime);
        }
    }
}
