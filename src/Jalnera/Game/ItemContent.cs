namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心单项设置的配置：用哪个模板、名字、图标，以及它下面的子项范围
    /// </summary>
    public class ItemContent
    {
        /// <summary>
        /// 模板预制体名
        /// </summary>
        public string PrefabName;

        /// <summary>
        /// 名字的文字 id（IParentConfig[id]）
        /// </summary>
        public int NameId;

        /// <summary>
        /// 唯一索引
        /// </summary>
        public string ItemKeyName;

        /// <summary>
        /// 图标名，空表示没有图标
        /// </summary>
        public string IconName;

        /// <summary>
        /// 在 Android 上是否显示
        /// </summary>
        public bool AndroidValid = true;

        /// <summary>
        /// 子项的 id 范围（含两端，取自 GetOtherItemContent），0 表示没有子项
        /// </summary>
        public int OtherItemStartId;
        public int OtherItemEndId;

        public bool HasOtherItems
        {
            get { return OtherItemStartId > 0 && OtherItemEndId >= OtherItemStartId; }
        }
    }
}
