namespace Jalnera
{
    /// <summary>
    /// Notice names and notice opportunities shared across the app, as int constants (one class
    /// for every user: IOCManager, MissionTransitionState, VideoGameFlowLevel_1/2).
    /// </summary>
    public static class NoticeType
    {
        /// <summary>
        /// 应用退出消息(Core.CloseUp发送)
        /// </summary>
        public const int APPLICATION_QUIT = Framework.CoreConsts.FNOTICE_APPLICATION_EXITED;

        /// <summary>
        /// RegisterNotification的执行时机: 消息发送之后(opportunity 4)
        /// </summary>
        public const int Async = 4;

        /// <summary>
        /// 视频游戏的答题结果(bool), 由视频游戏发出
        /// </summary>
        public const int VideoGameLevel1Result = Consts.NOTICE_VIDEO_GAME_RESULT;

        /// <summary>
        /// 表演视频游戏部分结束(落幕)
        /// </summary>
        public const int PerformanceVideoGameEnd = Consts.NOTICE_GAME_NORMAL_FINISH;
    }
}
