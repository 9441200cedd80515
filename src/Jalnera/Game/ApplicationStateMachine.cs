/*
 * Registers the machine with StateMachineManager as soon as it is built and removes it again on
 * Dispose. StateInfos lists the nine states that the base StateMachine runs.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 应用状态机（名为 0，AppFSMComponent 运行它）：首页、儿歌、家长中心、绘本各有自己的状态，
    /// 学习、单词卡、跳转、回顾是没有额外行为的状态；状态 8 是过渡状态，切换都经过它。
    /// 没有默认状态：运行时不进入任何状态，开始页点开始后才经过渡状态转入首页。
    /// </summary>
    public class ApplicationStateMachine : StateMachine
    {
        public const int FSM_NAME = 0;

        public ApplicationStateMachine() : base(FSM_NAME)
        {
            Singletons<StateMachineManager>.Instance.Register(this);
        }

        /// <summary>
        /// int.MaxValue serves as the no-default marker.
        /// </summary>
        public override int DefaultStateName => int.MaxValue;

        protected override IState[] StateInfos
        {
            get
            {
                // Each read of this property builds a new array of new state objects.
                return new IState[]
                {
                    new ApplicationMainestState(),
                    new FState(ApplicationStateNames.STUDYING),
                    new FState(ApplicationStateNames.WORDS_CARD),
                    new ApplicationChildrenSongState(),
                    new ApplicationPictureBookState(),
                    new ApplicationParentsCenterState(),
                    new FState(ApplicationStateNames.APP_TRANSITION),
                    new MissionTransitionState(),
                    new FState(ApplicationStateNames.REVIEWS),
                };
            }
        }

        public override void Dispose()
        {
            StateMachineManager manager = Singletons<StateMachineManager>.Instance;
            // The machine unregisters only if the manager still maps its name to this instance, so
            // disposing a replaced machine leaves the newer one registered.
            if (manager != null && manager.GetStateMachine<IStateMachine>(Name) == this)
            {
                manager.Unregister(Name);
            }
            base.Dispose();
        }
    }
}
