/*
 * Maps nickname table IDs to Consts values: separate boy and girl name tables, plus the index
 * table that splits names by gender.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 宝贝昵称的配置表 ID
    /// </summary>
    public enum TabelConfigType
    {
        ChildBoyName = Consts.TABLE_CHILD_NICKNAME_BOY_CONFIG,
        ChildGirlName = Consts.TABLE_CHILD_NICKNAME_GIRL_CONFIG,
        /// <summary>
        /// 按性别划分名字表的索引表
        /// </summary>
        BornIDLabel = Consts.TABLE_CHILD_NICKNAME_INDEX_CONFIG,
    }
}
