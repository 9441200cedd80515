// Stand-in for Spine's Spine.Unity.ISkeletonAnimation (the Spine runtime is not on this machine): the
// common type of SkeletonAnimation and SkeletonGraphic, the components that animate a skeleton
// (src/ only holds either one through it).
namespace Spine.Unity
{
    public interface ISkeletonAnimation
    {
    }
}
