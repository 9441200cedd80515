/*
 * Pairs a back name with a Spine SkeletonAnimation as a poolable item; Revert clears both for
 * reuse.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    public class BookSkeletonData : IPoolItem
    {
     public string backName;
      public Spine.Unity.SkeletonAnimation skeletonAnimation;

        public void Revert()
        {
            backName = string.Empty;
            skeletonAnimation = null;
        }
    }
}
