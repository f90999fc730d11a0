/*
 * Animates the player's chef on the UI. Init loads the player skeleton (once; later calls keep
 * it) and UpdatePlayerSkin dresses it in the given head, body and hat customizations. The Spine
 * stand-in of this build draws nothing and carries no skins, so there is nothing to dress.
 */
namespace QUARENEX.Views
{
    public class PlayerAnimator : BaseAnimator
    {
        public void Init(string skeletonDataPath)
        {
            LoadSkeleton(skeletonDataPath);
        }

        public void UpdatePlayerSkin(int headId, int bodyId, int hatId)
        {
        }
    }
}
