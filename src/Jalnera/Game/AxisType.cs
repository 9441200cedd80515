namespace Jalnera.Game
{
    /// <summary>
    /// 滑动方向
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// 水平方向
        /// </summary>
        Horizontal,
        /// <summary>
        /// 垂直方向
        /// </summary>
        Vertical
    }
}
