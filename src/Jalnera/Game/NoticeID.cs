namespace Jalnera.Game
{
    /// <summary>
    /// 通知编号：锁屏计时与视频课过场所用（有同义 Consts 时取其值）
    /// </summary>
    public static class NoticeID
    {
        /// <summary>
        /// 学习方式过场结束，进入游戏
        /// </summary>
        public const int InGameNormalOpen = Consts.NOTICE_STUDY_WAY_NEXT;
        /// <summary>
        /// 过场动画结束，开始播放视频
        /// </summary>
        public const int TransitionToMV1Over = Consts.NOTICE_MASK_TRANSFER_END;
        /// <summary>
        /// 剩余可玩时间（带 float 秒数）
        /// </summary>
        public const int ClientLockDownTimeNotification = Consts.NOTICE_RESIDUE_TIME_CHANGED;
        /// <summary>
        /// 开始或暂停计时
        /// </summary>
        public const int BeginTiming = Consts.NOTICE_CAL_GAME_TIME;
        /// <summary>
        /// 请求剩余时间
        /// </summary>
        public const int RequestLockGameTiming = Consts.NOTICE_REQUEST_GAME_TIME;
        /// <summary>
        /// 显示锁屏页面
        /// </summary>
        public const int ShowLockGameScreen = Consts.NOTICE_SHOW_LOCK_PAGE;
        /// <summary>
        /// 锁屏页面已显示
        /// </summary>
        public const int LockGameScreenShow = Consts.NOTICE_LOCKSCREEN_LOADED;
        /// <summary>
        /// 锁屏页面关闭（解锁）
        /// </summary>
        public const int LockGameScreenClose = 2152;
    }
}
