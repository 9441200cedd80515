namespace Jalnera.Game
{
    /// <summary>
    /// 窗口名
    /// </summary>
    public static class WindowName
    {
        /// <summary>
        /// 课程中途退出的确认窗
        /// </summary>
        public const string QUITLESSON = Consts.UI_MIDDLE_QUIT_CLASS_WINDOW;
    }
}
