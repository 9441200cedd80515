/*
 * State machine 2 for the beginner guides; it registers with the StateMachineManager on
 * construction and is removed on Dispose. Its state list is built from the guide proxy: the idle
 * state first, then one guide state for each configured guide.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 新手引导状态机（名为 2）：默认是不引导的空闲状态(-1)；引导配置表里的每个引导状态 1..N
    /// 各有一个 GuideNormalState，读自己的步骤表。
    /// </summary>
    public class GuidesStateMachine : StateMachine
    {
        public const int FSM_NAME = 2;

        /// <summary>
        /// 不引导
        /// </summary>
        public const int STATE_IDLE = -1;

        public GuidesStateMachine() : base(FSM_NAME)
        {
            Singletons<StateMachineManager>.Instance.Register(this);
        }

        /// <summary>
        /// 引导配置的数据代理(209)
        /// </summary>
        public ProxyEnGuides ProxyGuides
        {
            get { return Singletons<DataManager>.Instance.GetDataProxy<ProxyEnGuides>(Consts.PROXY_GUIDE); }
        }

        /// <summary>
        /// 空闲状态加上配置表中的每个引导状态；引导状态表和各引导的步骤表在这里载入（引导配置随预载入的配置包载入）
        /// </summary>
        protected override IState[] StateInfos
        {
            get
            {
                ProxyEnGuides guides = ProxyGuides;
                guides.InitProxy();
                // Without source data in the settings table the count is 0: only the idle state
                // exists, and the other guide tables are not loaded.
                int count = guides.GetTabelModel(Consts.TABLE_EN_GUIDE_SETTING)?.Source != null ? guides.GuideStateCount : 0;
                if (count > 0)
                {
                    guides.InitOtherGuideTabels();
                }
                // Example: three guides give an array of four, where guide i sits at index i and
                // reads table GetGuideDataTabelName(i).
                IState[] states = new IState[count + 1];
                states[0] = new FState(STATE_IDLE);
                for (int i = 1; i <= count; i++)
                {
                    states[i] = new GuideNormalState(i, guides.GetGuideDataTabelName(i));
                }
                return states;
            }
        }

        public override void Dispose()
        {
            StateMachineManager manager = Singletons<StateMachineManager>.Instance;
            // Unregisters only when the manager still maps this name to this instance, so a newer
            // machine under the same name stays registered.
            if (manager != null && manager.GetStateMachine<IStateMachine>(Name) == this)
            {
                manager.Unregister(Name);
            }
            base.Dispose();
        }
    }
}
