/*
 * Registers one guide step target by name and, once the IOC containers are ready, reports the step
 * and coordinates guide asset and FSM readiness through named IOC events. A begin step asks
 * whether the assets for m_GuideState are ready. If they are not, it polls on every GameUpdater
 * tick until they are, and then switches the guide FSM to that state when its starter is active.
 * An end step tells the FSM that the guide asset is ready and, if that call returns false,
 * schedules a later retry. In edit mode the only work done is defaulting the target name.
 */
using Jalnera.AppointerIOC;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Applications
{
    [ExecuteInEditMode]
    public class GuideStepComponent : MonoBehaviour
    {
        [HideInInspector]
        public string stepTargetName;

        [SerializeField]
        private GuideStepsConfig m_GuideSteps;
        [SerializeField]
        private bool m_IsBeginStep;
        [SerializeField]
        private bool m_IsEndStep;
        [SerializeField]
        private string m_ABName;
        [SerializeField]
        private RectTransform m_RectTFForGuide;
        [SerializeField]
        private RectTransform m_DialogTF;
        [SerializeField]
        private int m_GuideState = -1;
        [SerializeField]
        private int m_Step = -1;

        private Vector2 m_DialogPosition = Vector2.zero;

        /// <summary>
        /// 当是首步骤时,会有指引内容需要检查资源
        /// </summary>
        bool mIsAddGuideStepTarget = false;
        bool mIsWaitingGuideAsset = false;
        bool mIsGuideFSMReady = false;

        void Awake()
        {
            // Because of ExecuteInEditMode this also runs in the editor, so an unnamed step takes
            // its game object's name as its target name.
            if (string.IsNullOrEmpty(stepTargetName))
            {
                stepTargetName = name;
            }

            // Everything past this point runs in play mode only, so edit mode never registers
            // targets or emits IOC events.
            if (!Application.isPlaying)
            {
                return;
            }
            AppointerIOC.IOC.IOCManager.OnContainersReady(OnAddGuideStepTarget);
        }

        void OnAddGuideStepTarget()
        {
            mIsAddGuideStepTarget = true;
            m_GuideSteps.AddStepTarget(stepTargetName);
            AppointerIOC.IOC.IOCManager.Emit("AddGuideStepTarget", this, "GetGuideStepCompNotice");
            if (m_IsBeginStep)
            {
                //首步骤,判断资源是否下载到设备中
                if (!CheckGuideAssetReady())
                {
                    mIsWaitingGuideAsset = true;
                    // Polls through OnWaitingGuideAsset; CheckGuideAssetReady(true) removes this
                    // poll as soon as the asset is reported ready.
                    Singletons<GameUpdater>.Instance.Add(OnWaitingGuideAsset);
                }
            }

            if (m_IsEndStep)
            {
                //末步骤,设置指引FSM跳转状态
                mIsGuideFSMReady = AppointerIOC.IOC.IOCManager.Emit<int, bool>("SetGuideAssetReady", m_GuideState, "GetIntNotice_R");
                if (!mIsGuideFSMReady)
                {
                    Singletons<GameUpdater>.Instance.CallLater(SetGuideAssetReady);
                }
            }
        }

        void SetGuideAssetReady(int time)
        {
            mIsGuideFSMReady = AppointerIOC.IOC.IOCManager.Emit<int, bool>("SetGuideAssetReady", m_GuideState, "GetIntNotice_R");
        }

        void OnWaitingGuideAsset(int time)
        {
            CheckGuideAssetReady(true);
        }

        /// <summary>
        /// Returns the IsGuideAssetReady answer. isCheckRemveUpdater is true only when called from
        /// the poll, because the first-frame call from OnAddGuideStepTarget has no poll registered
        /// yet.
        /// </summary>
        bool CheckGuideAssetReady(bool isCheckRemveUpdater = false)
        {
            bool rI = AppointerIOC.IOC.IOCManager.Emit<int, bool>("IsGuideAssetReady", m_GuideState, "GetIntNotice_R");
            if (rI)
            {
                mIsWaitingGuideAsset = false;
                if (isCheckRemveUpdater)
                {
                    //等待下载完成时调用,不等待时首帧调用
                    Singletons<GameUpdater>.Instance.Remove(OnWaitingGuideAsset);
                }
                // Only a begin step whose starter is present and has an active game object
                // switches the FSM. If the starter was destroyed or deactivated in the meantime,
                // the switch is skipped.
                if (m_IsBeginStep && Starter != null && Starter.gameObject.activeSelf)
                {
                    AppointerIOC.IOC.IOCManager.Emit<int>("ChangeGuideFSM", m_GuideState, "GetIntNotice");
                }
            }
            return rI;
        }


        private void OnDestroy()
        {
        }


        /// <summary>
        /// 步骤的操作目标
        /// </summary>
        public RectTransform RectTFForGuide => m_RectTFForGuide;
        /// <summary>
        /// 文字提示对话框
        /// </summary>
        public RectTransform Dailog => m_DialogTF;

        public GuideStepsConfig GuideSteps => m_GuideSteps;
        public GuideStarterComponent Starter { get; set; }
    }
}
