namespace Jalnera.Game
{
    /// <summary>
    /// 跟读游戏用到的通知编号（取 Consts 中的同义值）
    /// </summary>
    public static class NoticeClass
    {
        /// <summary>
        /// 开场视频播放结束，游戏开始
        /// </summary>
        public const int Abnormal_PalyVideo_End = Consts.NOTICE_GAME_START;

        /// <summary>
        /// 开始录音
        /// </summary>
        public const int VoidceRecord_Start = Consts.NOTICE_CENTER_GAME_START_VOICE;

        /// <summary>
        /// 停止录音
        /// </summary>
        public const int VoidceRecord_Over = Consts.NOTICE_CENTER_GAME_STOP_VOICE;
    }
}
