/*
 * Animates an NPC on the UI. Init loads the NPC's skeleton and starts a clip; with hide set it
 * also deactivates the object, for a caller that shows the NPC later.
 */
namespace QUARENEX.Views
{
    public class NpcAnimator : BaseAnimator
    {
        public void Init(int npcId, string animationName, bool loop, bool hide = false)
        {
            LoadSkeleton("Animations/SkeletonData/Npc/npc_" + npcId + "_SkeletonData");
            PlayAnimation(animationName, loop);
            if (hide)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
