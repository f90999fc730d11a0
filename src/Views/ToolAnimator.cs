/*
 * Animates the tool on a cook spot. Init loads the tool's skeleton and loops the given state
 * (None, Cook, CookBuff or Finish); one-shot clips such as Tap, Rush or GachaCollect can report
 * their completion. CurrentAnimation names the clip actually playing.
 */
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class ToolAnimator : BaseAnimator
    {
        public string CurrentAnimation
        {
            get { return CurrentClip; }
        }

        public void Init(Tool tool, string startAnimation)
        {
            LoadSkeleton("Animations/SkeletonData/Tool/" + tool.AnimatorName + "_SkeletonData");
            PlayAnimation(startAnimation, true);
        }
    }
}
