/*
 * Plays one Spine clip once on track 0 and, when it finishes, starts the clip stored next in the
 * skeleton's animation list and reports completion through animationComplete. Awake resolves both
 * clip names, so it must run before PlayAniamtion.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public class CoverAnimation : MonoBehaviour
    {
        [SerializeField] SkeletonGraphic m_Animation;
        [SerializeField] int m_AnimationId;
        [SerializeField] DeadlineAnimation m_DeadlineAnimation;
        string mAnimationNamem;
        string mWaimtAnimationName;
        public System.Action animationComplete;
        void Awake()
        {
            // The played clip is the one at m_AnimationId and the follow-up is the one at
            // m_AnimationId + 1, so the skeleton needs at least m_AnimationId + 2 animations.
            mAnimationNamem = m_Animation.Skeleton.Data.animations.Items[m_AnimationId].name;
            mWaimtAnimationName = m_Animation.Skeleton.Data.animations.Items[m_AnimationId + 1].name;
        }


        public void PlayAniamtion()
        {
            if (m_DeadlineAnimation != null)
            {
                m_DeadlineAnimation.PlayAnimation();
            }
            // When the object is inactive in the hierarchy, no clip is started and completion is
            // reported at once, so a listener that chains animations still moves on.
            if (this.gameObject.activeInHierarchy)
            {
                m_Animation.AnimationState.SetAnimation(0, mAnimationNamem, false).Complete += OnComplete;
            }
            else
            {
                animationComplete?.Invoke();
            }
        }
        void OnComplete(Spine.TrackEntry trackEntry)
        {
            // Each PlayAniamtion subscribes a new track entry, so the handler is detached from the
            // finished entry to keep one callback per play.
            trackEntry.Complete -= OnComplete;
            m_Animation.AnimationState.SetAnimation(0, mWaimtAnimationName, false);

            if (animationComplete != null)
                animationComplete();
            else
                Debug.Log("This is name " + name);
        }
    }
}
