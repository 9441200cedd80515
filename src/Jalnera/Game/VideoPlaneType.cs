namespace Jalnera.Game
{
    /// <summary>
    /// 视频平面当前的布局
    /// </summary>
    public enum VideoPlaneType
    {
        /// <summary>
        /// 尚未切换过
        /// </summary>
        None,
        /// <summary>
        /// 全屏
        /// </summary>
        FullScreen,
        /// <summary>
        /// 小窗口
        /// </summary>
        WindowScreen,
        /// <summary>
        /// 绘本
        /// </summary>
        PictureBook,
    }
}
