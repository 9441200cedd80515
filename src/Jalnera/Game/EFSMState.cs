namespace Jalnera.Game
{
    /// <summary>
    /// 导航里切换的任务状态（取 MissionStateNames 中同义的值）
    /// </summary>
    public static class EFSMState
    {
        /// <summary>
        /// 回到一级导航（进入下一个任务世界）
        /// </summary>
        public const int EnterNextMissionWorld = MissionStateNames.MISSION_NAV_1;

        /// <summary>
        /// 过渡状态
        /// </summary>
        public const int ToMissionTransition = MissionStateNames.TRANSITION;
    }
}
