namespace Jalnera.Game
{
    /// <summary>
    /// 控制器名
    /// </summary>
    public static class CmdName
    {
        /// <summary>
        /// 网络控制器
        /// </summary>
        public const int CMD_NAME_NET = Consts.CONTROLLER_NET;
    }
}
