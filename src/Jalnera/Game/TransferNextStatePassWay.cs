namespace Jalnera.Game
{
    /// <summary>
    /// 经过渡状态去往下一步的方式（取 MissionStateNames 中同义的值）
    /// </summary>
    public enum TransferNextStatePassWay
    {
        /// <summary>
        /// 回到普通的游戏流程
        /// </summary>
        Normal = MissionStateNames.GAME_NORMAL,
    }
}
