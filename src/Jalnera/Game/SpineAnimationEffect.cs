/*
 * Wraps a Spine SkeletonGraphic as a view effect. SetSpine chooses the target and animation name.
 * PlayViewEffect plays that animation once on track 0 and, if SpineAniComplete is set, attaches it
 * to the new track entry's Complete event. Dispose clears the target and name, and the effect
 * exposes no Unity component.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace Jalnera.Game
{
    public class SpineAnimationEffect : IViewEffect
    {
        public SkeletonGraphic SpineAnimation { get; set; }
        public Spine.AnimationState.TrackEntryDelegate SpineAniComplete { get; set; }
        public string SpineaName { get; set; }
        public void SetSpine(SkeletonGraphic target, string animationName)
        {
            SpineAnimation = target;
            SpineaName = animationName;
        }

        public void PlayViewEffect()
        {
            // With no animation name, playing is a no-op and no completion callback will fire.
            if (SpineaName.IsNullOrEmpty())
            {
                return;
            }
            // The loop flag is false, so the animation plays once and then Complete can fire. A
            // null SpineAnimation yields a null entry and skips the subscription.
            var trackEntry = SpineAnimation?.AnimationState.SetAnimation(0, SpineaName, false);
            if (SpineAniComplete != null && trackEntry != null)
            {
                // The delegate is added to each new track entry, so each play fires it once for
                // its own entry.
                trackEntry.Complete += SpineAniComplete;
            }
            
        }
        public void Dispose()
        {
            SpineAnimation = null;
            SpineaName = string.Empty;
        }
        public Component EffectComponent()
        {
            return null;
        }
    }
}
