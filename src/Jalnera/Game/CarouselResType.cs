namespace Jalnera.Game
{
    /// <summary>
    /// 轮播资源类别
    /// </summary>
    public enum CarouselResType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        NONE,
        /// <summary>
        /// AB包类型
        /// </summary>
        AB,
        /// <summary>
        /// 外部资源类型
        /// </summary>
        RESOURCE
    }
}
