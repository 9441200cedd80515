namespace Jalnera.Game
{
    /// <summary>
    /// 任务状态机里几个游戏状态的名字（取 MissionStateNames 中同义的值）
    /// </summary>
    public static class MissionState
    {
        /// <summary>
        /// 不在游戏中（空闲状态）
        /// </summary>
        public const int NONE = MissionStateNames.MISSION_IDLE;

        /// <summary>
        /// 测评游戏
        /// </summary>
        public const int EVLUATING = MissionStateNames.GAME_EVALUATING;

        /// <summary>
        /// 考核游戏
        /// </summary>
        public const int ASSESSMENT = MissionStateNames.GAME_ASSESSMENT;

        /// <summary>
        /// 普通游戏
        /// </summary>
        public const int GAME_STEP_NORMAL = MissionStateNames.GAME_NORMAL;
    }
}
