namespace Jalnera.Game
{
    /// <summary>
    /// 课程流程里切换的任务状态（取 MissionStateNames 中同义的值）
    /// </summary>
    public static class MissionStateName
    {
        /// <summary>
        /// 经过渡进入下一个普通游戏
        /// </summary>
        public const int Transition_Normal = MissionStateNames.GAME_NORMAL;

        /// <summary>
        /// 学习报告
        /// </summary>
        public const int StudyReport = MissionStateNames.STUDY_REPORT;
    }
}
