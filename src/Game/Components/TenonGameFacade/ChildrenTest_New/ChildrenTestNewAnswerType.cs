namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    /// <summary>
    /// 新版孩子测评的答案形式
    /// </summary>
    public enum ChildrenTestNewAnswerType
    {
        /// <summary>
        /// 文字答案
        /// </summary>
        Texts,
        /// <summary>
        /// 图片答案
        /// </summary>
        Pictures,
    }
}
