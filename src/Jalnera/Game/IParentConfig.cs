namespace Jalnera.Game
{
    /// <summary>
    /// Parent-centre configuration; Init returns the same interface so calls can be chained.
    /// </summary>
    public interface IParentConfig
    {
        /// <summary>
        /// 家长中心配置项初始化
        /// </summary>
        /// <returns></returns>
        IParentConfig Init();

        #region 配置获取方法
        /// <summary>
        /// 设置内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        PartContent GetSettingContent(int id);

        /// <summary>
        /// 单项设置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ItemContent GetItemContent(int id);

        /// <summary>
        /// 从单项设置列表中取值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ParentContent GetParentContent(int id);

        /// <summary>
        /// 获取设置回调
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ItemContent GetOtherItemContent(int id);

        /// <summary>
        /// Text for the id in the given language, Chinese by default.
        /// </summary>
        string this[int id, LanguageType type = LanguageType.Chinese] { get; }
        #endregion
    }

}
