namespace Jalnera.Game
{
    /// <summary>
    /// 轮播自动播放方向；数值即每次前进的索引步长（同左滑到下一张）
    /// </summary>
    public enum LoopDirType
    {
        /// <summary>
        /// 向左（或向下）移动，显示下一张
        /// </summary>
        LeftOrDown = 1,
        /// <summary>
        /// 向右（或向上）移动，显示上一张
        /// </summary>
        RightOrUp = -1,
    }
}
