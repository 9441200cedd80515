namespace Jalnera.Game
{
    /// <summary>
    /// 体验与测评入口直接切入的任务状态（取 MissionStateNames 中同义的值）
    /// </summary>
    public static class EehMissionState
    {
        /// <summary>
        /// 测评游戏
        /// </summary>
        public const int eEhEvaluating = MissionStateNames.GAME_EVALUATING;
    }
}
