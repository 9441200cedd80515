namespace Jalnera.Game
{
    /// <summary>
    /// 任务状态机与过渡界面之间的通知（取 Consts 中同义的编号）。
    /// 过渡界面盖住屏幕(TRANSTION_TONEXT)时切到目标状态；目标状态就绪后解锁屏幕(UNLOCK_SCREEN_OVER)，
    /// 过渡界面退场，完成后(SHOW_CURRENT_CONTENT)目标状态显示内容。
    /// </summary>
    public static class MissionFSMNoticeIDs
    {
        /// <summary>
        /// 过渡界面已盖住屏幕，切到下一个状态
        /// </summary>
        public const int TRANSTION_TONEXT = Consts.NOTICE_MISSION_TRANSFER_ONTOP;

        /// <summary>
        /// 过渡界面退场
        /// </summary>
        public const int UNLOCK_SCREEN_OVER = Consts.NOTICE_MISSION_TRANSFER_EXIT;

        /// <summary>
        /// 过渡完成，显示当前状态的内容
        /// </summary>
        public const int SHOW_CURRENT_CONTENT = Consts.NOTICE_MISSION_TRANSFER_OVER;

        /// <summary>
        /// 复习中切到下一个随机游戏
        /// </summary>
        public const int TO_NEXT_CONTENT = Consts.NOTICE_NEXT_RANDOM_GAME;

        /// <summary>
        /// 奖励展示结束，回到导航
        /// </summary>
        public const int TO_NAVIGATION = Consts.NOTICE_MISSION_REWORD_OVER;

        /// <summary>
        /// 显示锁定界面
        /// </summary>
        public const int SHOW_LOCK_SCREEN = Consts.NOTICE_SHOW_LOCK_PAGE;

        /// <summary>
        /// 锁定界面已载入
        /// </summary>
        public const int LOCK_SCREEN_LOADED = Consts.NOTICE_LOCKSCREEN_LOADED;

        /// <summary>
        /// 锁定界面关闭
        /// </summary>
        public const int HIDE_LOCK_SCREEN = Consts.NOTICE_LOCK_END;
    }
}
