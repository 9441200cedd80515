/*
 * Each frame passes unscaled delta time to the base update, ignoring Time.timeScale.
 */
using UnityEngine;

namespace Spine.Unity {
    public class SkeletonAnimationIgnoreTimeScale : SkeletonAnimation {
        protected override void Update () {
            Update(Time.unscaledDeltaTime);
        }
    }
}
