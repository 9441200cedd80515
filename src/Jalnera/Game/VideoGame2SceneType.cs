namespace Jalnera.Game
{
    /// <summary>
    /// 视频游戏 2 的场景类型（按单词选择）
    /// </summary>
    public enum VideoGame2SceneType
    {
        /// <summary>
        /// 魔法
        /// </summary>
        Magic,
        /// <summary>
        /// 农场
        /// </summary>
        Farm,
    }
}
