namespace Jalnera.Game
{
    /// <summary>
    /// 页面要求应用状态机去往的状态（取 ApplicationStateNames 中同义的值）
    /// </summary>
    public static class AppFSMStates
    {
        /// <summary>
        /// 首页
        /// </summary>
        public const int FSM_STATE_MAIN_PAGE = ApplicationStateNames.MAINEST;

        /// <summary>
        /// 首页
        /// </summary>
        public const int MAIN_UI = ApplicationStateNames.MAINEST;
    }
}
