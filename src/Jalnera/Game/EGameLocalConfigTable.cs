namespace Jalnera.Game
{
    /// <summary>
    /// 本地课程配置表 ID
    /// </summary>
    public static class EGameLocalConfigTable
    {
        public const int en_word = Consts.TABLE_EN_WORD;
    }
}
