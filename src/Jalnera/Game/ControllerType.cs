namespace Jalnera.Game
{
    /// <summary>
    /// 控制器名
    /// </summary>
    public static class ControllerType
    {
        /// <summary>
        /// 应用的网络控制器（NetController）
        /// </summary>
        public const int App = Consts.CONTROLLER_NET;
    }
}
