/*
 * Animates a kitchen pet on the UI: Init loads the skeleton of the pet customization and starts a
 * clip.
 */
namespace QUARENEX.Views
{
    public class PetAnimator : BaseAnimator
    {
        public void Init(int customizationId, string animationName, bool loop)
        {
            LoadSkeleton("Animations/SkeletonData/Pet/pet_" + customizationId + "_SkeletonData");
            PlayAnimation(animationName, loop);
        }
    }
}
