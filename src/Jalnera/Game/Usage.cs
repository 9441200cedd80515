using Jalnera.AppointerIOC.Attributes;

namespace Jalnera.Game
{
    /// <summary>
    /// RegisterNotification 的执行时机（opportunity），按用途分组
    /// </summary>
    public static class Usage
    {
        /// <summary>
        /// 代理命令
        /// </summary>
        public static class ProxyCmd
        {
            /// <summary>
            /// 游戏流程：每次收到通知都执行
            /// </summary>
            public const int Game = NoticeExcuteType.AlwaysOnly;
        }
    }
}
