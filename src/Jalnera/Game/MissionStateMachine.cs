/*
 * Defines the mission state machine, listing the state objects the StateMachine base works from.
 * It registers itself with the StateMachineManager singleton as soon as it is constructed and
 * unregisters on Dispose. The mission data proxy is fetched lazily on first use of ProxyMissions
 * and cached until Dispose.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 任务（学习）状态机（名为 1，MissionFSMComponent 运行它）：导航、各种游戏、视频课、测评、
    /// 奖励与学习报告；状态 8 是过渡状态。默认状态为空闲。
    /// </summary>
    public class MissionStateMachine : StateMachine
    {
        public const int FSM_NAME = 1;

        private ProxyEnMissions mProxyMissions;

        public MissionStateMachine() : base(FSM_NAME)
        {
            // Registration happens in the constructor, so creating an instance is enough to make
            // it known to the manager under FSM_NAME.
            Singletons<StateMachineManager>.Instance.Register(this);
        }

        protected override IState[] StateInfos
        {
            get
            {
                // Each read builds a fresh array of new state objects, so no two reads share state
                // instances.
                return new IState[]
                {
                    new MissionIdleState(),
                    new MissionNav1State(),
                    new MissionNav2State(),
                    new MissionTimelineSceneState(),
                    new MissionGameNormalState(),
                    new MissionGameAssessmentState(),
                    new MissionRewardShowState(),
                    new MissionTransitionState(),
                    new MissionPeriodicalReviewState(),
                    new MissionTotalReviewState(),
                    new MissionGameEvaluatingState(),
                    new MissionGameVideoState(),
                    new MissionStudyReportState(),
                };
            }
        }

        /// <summary>
        /// 课程数据代理(208)
        /// </summary>
        public ProxyEnMissions ProxyMissions
        {
            get
            {
                if (mProxyMissions == null)
                {
                    // Looked up only while the cache is null; after Dispose the next access
                    // fetches the proxy again.
                    mProxyMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                }
                return mProxyMissions;
            }
        }

        public override void Dispose()
        {
            StateMachineManager manager = Singletons<StateMachineManager>.Instance;
            // Unregisters only when the manager still holds this very instance under the name, so
            // a newer machine registered under the same name is left in place.
            if (manager != null && manager.GetStateMachine<IStateMachine>(Name) == this)
            {
                manager.Unregister(Name);
            }
            mProxyMissions = null;
            base.Dispose();
        }
    }
}
