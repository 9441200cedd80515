namespace Jalnera.Game
{
    /// <summary>
    /// 任务状态的类型（取 MissionStateNames 中同义的值）
    /// </summary>
    public enum MissionStateType
    {
        /// <summary>
        /// 视频课
        /// </summary>
        MissionGameVideo = MissionStateNames.GAME_VIDEO_LESSON,
    }
}
