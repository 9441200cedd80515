// Stand-in for Spine's Spine.Unity.SkeletonExtensions (the Spine runtime is not on this machine): the
// Unity colour helpers of a skeleton that src/ calls.
using UnityEngine;

namespace Spine.Unity
{
    public static class SkeletonExtensions
    {
        /// <summary>Tints the whole skeleton.</summary>
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r;
            skeleton.G = color.g;
            skeleton.B = color.b;
            skeleton.A = color.a;
        }
    }
}
