namespace Jalnera.Game
{
    /// <summary>
    /// 网络命令结果的通知名
    /// </summary>
    public static class NoticeCmdType
    {
        /// <summary>
        /// 孩子信息请求（NetChildCommand）的结果
        /// </summary>
        public const int HttpResult = Consts.NOTICE_NET_CHILD;
    }
}
