namespace Jalnera.Game
{
    /// <summary>
    /// 视频课当前的播放画面
    /// </summary>
    public enum LessonVideoType
    {
        /// <summary>
        /// 开场问候
        /// </summary>
        Greet,

        /// <summary>
        /// 全屏
        /// </summary>
        Fullscreen,

        /// <summary>
        /// 三分屏
        /// </summary>
        Threescreen,
    }
}
