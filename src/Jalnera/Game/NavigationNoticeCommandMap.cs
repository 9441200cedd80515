namespace Jalnera.Game
{
    /// <summary>
    /// 一级导航通知的子命令
    /// </summary>
    public enum NavigationNoticeCommandMap
    {
        /// <summary>
        /// 点中当前岛屿，继续游戏
        /// </summary>
        TOUCH_ISLAND = FirstNavigationCommand.SUB_CONTINUE_GAME,
    }
}
