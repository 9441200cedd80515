namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心的一块设置：块名与其中单项（GetItemContent）的 id 范围
    /// </summary>
    public class PartContent
    {
        /// <summary>
        /// 块名的文字 id（IParentConfig[id]）
        /// </summary>
        public int NameId;

        /// <summary>
        /// 唯一索引
        /// </summary>
        public string KeyName;

        /// <summary>
        /// 单项的 id 范围（含两端）
        /// </summary>
        public int ItemStartId;
        public int ItemEndId;
    }
}
