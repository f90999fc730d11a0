/*
 * Plays a Spine effect on the UI, such as a result banner or the gacha board's shuffle. Init loads
 * the effect's skeleton by path.
 */

namespace QUARENEX.Views
{
    public class UIAnimator : BaseAnimator
    {
        public void Init(string skeletonDataPath)
        {
            LoadSkeleton(skeletonDataPath);
        }
    }
}
