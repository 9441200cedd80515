namespace Jalnera.Game
{
    /// <summary>
    /// 肖像动画的类型(animation_type)
    /// </summary>
    public enum CurrentState
    {
        /// <summary>
        /// 自定义小动画
        /// </summary>
        CUSTOMSHOT = 0,
        /// <summary>
        /// 背景
        /// </summary>
        BACKSHOT = 1,
    }
}
