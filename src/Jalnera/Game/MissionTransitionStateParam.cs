using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 经过过渡状态(8)去往目标状态的参数：目标状态、交给它的参数和过渡画面
    /// </summary>
    public class MissionTransitionStateParam : MissionFSMParam
    {
        /// <summary>
        /// 过渡后要进入的状态
        /// </summary>
        public int nextStateName;

        /// <summary>
        /// 交给目标状态的参数
        /// </summary>
        public IStateParam stateParam;

        /// <summary>
        /// 过渡画面：1 学习标题，2 游戏流程，其它为默认过渡
        /// </summary>
        public int transitionViewType;

        /// <summary>
        /// 从一级导航进入
        /// </summary>
        public bool isFromFirstNav;

        /// <summary>
        /// 需要初始化二级导航
        /// </summary>
        public bool isInitSecondNav;

        public override void Revert()
        {
            base.Revert();
            nextStateName = 0;
            stateParam = null;
            transitionViewType = 0;
            isFromFirstNav = false;
            isInitSecondNav = false;
        }
    }
}
