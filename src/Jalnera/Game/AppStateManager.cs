namespace Jalnera.Game
{
    /// <summary>
    /// 调试用的应用状态名（取 ApplicationStateNames 中同义的值）
    /// </summary>
    public static class AppStateManager
    {
        public static class StateName
        {
            /// <summary>
            /// 选择课程的首页
            /// </summary>
            public const int CHOOSE = ApplicationStateNames.MAINEST;
        }
    }
}
