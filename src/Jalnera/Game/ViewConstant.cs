namespace Jalnera.Game
{
    /// <summary>
    /// 界面名
    /// </summary>
    public static class ViewConstant
    {
        /// <summary>
        /// 权限被拒绝的提示
        /// </summary>
        public const string PermissionDeniedWidget = "PermissionDeniedWidget";
    }
}
