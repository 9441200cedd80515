namespace Jalnera.AppointerIOC
{
    /// <summary>
    /// 引导模块的通知名
    /// </summary>
    public enum Notification
    {
        /// <summary>
        /// 进入游戏前, 删除引导步骤组件(GuideStarterComponent)
        /// </summary>
        DestroyGuideStepCompBeforeEnterGame = 2200,
    }
}
