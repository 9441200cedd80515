namespace Jalnera.Game
{
    /// <summary>
    /// 从页面直接切入的任务状态（取 MissionStateNames 中同义的值）
    /// </summary>
    public static class MissionFSMStates
    {
        /// <summary>
        /// 视频课
        /// </summary>
        public const int FSM_STATE_VIDEO_GAME = MissionStateNames.GAME_VIDEO_LESSON;
    }
}
