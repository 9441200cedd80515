namespace Jalnera.Game
{
    /// <summary>
    /// 课程状态机各状态监听的通知名
    /// </summary>
    public static class NoticeIDs
    {
        /// <summary>
        /// 游戏数据初始化完成
        /// </summary>
        public const int GameInited = Consts.NOTICE_GAME_DATA_INITED;
        /// <summary>
        /// 一个游戏过关，转到下一个
        /// </summary>
        public const int GamePass = Consts.NOTICE_GAME_NORMAL_NEXT;
        /// <summary>
        /// 锁屏解除（锁屏页面关闭）
        /// </summary>
        public const int Locked = NoticeID.LockGameScreenClose;
        /// <summary>
        /// 隐藏社交（分享）控件
        /// </summary>
        public const int HideSocialContorller = 2153;
    }
}
