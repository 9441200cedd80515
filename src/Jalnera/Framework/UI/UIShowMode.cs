namespace Jalnera.Framework.UI
{
    /// <summary>
    /// UI显示模式
    /// </summary>
    public enum UIShowMode
    {
        /// <summary>
        /// 默认模式
        /// </summary>
        Default,

        /// <summary>
        /// 是否「隐藏其他」
        /// </summary>
        HideOther,

        /// <summary>
        ///  是否「固定的」，即类似全屏显示，这时ShowMode会变成HideOther。
        /// </summary>
        Fixed,

        /// <summary>
        /// 弹出式(预留扩展)
        /// </summary>
        PopUp
    }
}
