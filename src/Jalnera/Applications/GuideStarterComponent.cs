/*
 * Hands itself to each listed guide step as its starter in Awake, then listens for the
 * DestroyGuideStepCompBeforeEnterGame notification. When that arrives, it drops the listener and
 * immediately destroys its whole game object.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Applications
{
    public class GuideStarterComponent : MonoBehaviour
    {
        [SerializeField]
        List<GuideStepComponent> m_Steps;

        void Awake()
        {
            // Starter is wired in Awake so that a begin step's asset check can test whether the
            // starter exists and is active before it switches the guide FSM.
            for (int i = m_Steps.Count, j = 0; j < i; ++j)
            {
                m_Steps[j].Starter = this;
            }
            Singletons<NoticeManager>.Instance.Register(
                (int)Notification.DestroyGuideStepCompBeforeEnterGame
                , DestroyGameObject);
        }

        /// <summary>
        /// 操作步骤完成后,删除自身游戏物体
        /// </summary>
        /// <param name="notice"></param>
        void DestroyGameObject(ref INotice notice)
        {
            Singletons<NoticeManager>.Instance.Unregister(
                (int)Notification.DestroyGuideStepCompBeforeEnterGame
                , DestroyGameObject);
            DestroyImmediate(this.gameObject);
        }

        /// <summary>
        /// Only ever written, through the write-only CurrentState setter; it is serialized so the
        /// value shows in the inspector.
        /// </summary>
        [SerializeField]
        private int m_CurrentState = -1;

        public int CurrentState
        {
            set
            {
                m_CurrentState = value;
            }
        }
    }
}
