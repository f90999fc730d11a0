/*
 * Stands in for Spine's SkeletonDataAsset: the skeleton and clips of an animation, blank here.
 */
namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
    }
}
