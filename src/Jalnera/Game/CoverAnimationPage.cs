/*
 * Plays a list of CoverAnimation components one after another, starting at m_PlayIndex, and loops
 * back to the first after the last. Start points every animation's completion callback at
 * AnimationComplete and then plays the current one, and a registered notice plays the current one
 * again. Each completion advances the index and plays the next animation, while the restart after
 * wrap-around is deferred through GameUpdater.CallLater.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    //开课动画面板
    public class CoverAnimationPage : MonoBehaviour
    {
        [SerializeField] CoverAnimation[] m_Animations;
        [SerializeField] public int m_PlayIndex;
        void Awake()
        {
            Jalnera.AppointerIOC.IOC.IOCManager.AddNotices(StartCoverAnimations);
        }
        void Start()
        {
            SetAnimationsComplete();
            StartCoverAnimations();
        }

        void SetAnimationsComplete()
        {
            for (int i = 0; i < m_Animations.Length; i++)
            {
                m_Animations[i].animationComplete = AnimationComplete;
            }
        }

        void StartCoverAnimations()
        {
            m_Animations[m_PlayIndex].PlayAniamtion();
        }

        [RegisterNotification(Consts.NOTICE_ACTIVITY_ANIMATION, true, 4, false)]
        void StartCoverAnimations(ref INotice notice)
        {
            m_Animations[m_PlayIndex].PlayAniamtion();
        }
        public void AnimationComplete()
        {
            // With three animations, index 2 completing becomes 3 and resets to 0, and the first
            // animation is then replayed later rather than directly.
            m_PlayIndex++;
            if (m_PlayIndex >= m_Animations.Length)
            {
                m_PlayIndex = 0;
                Singletons<GameUpdater>.Instance.CallLater(ChangeCoverAnimation);
            }
            else
            {
                ChangeCoverAnimation(0);
            }
        }
        void ChangeCoverAnimation(int time = 0)
        {
            if (m_Animations != null && m_PlayIndex < m_Animations.Length)
            {
                m_Animations[m_PlayIndex].PlayAniamtion();
            }
        }
    }
}
