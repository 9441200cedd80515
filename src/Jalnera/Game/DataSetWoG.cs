/*
 * The three tables the word operator reads, with values equal to the Consts table ids.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 单词操作器（ProxyEnMissonsWordsOperater）读取的配置表
    /// </summary>
    public enum DataSetWoG
    {
        Word = Consts.TABLE_EN_WORD,
        BasicWs = Consts.TABLE_EN_WS_LIST,
        WSRelate = Consts.TABLE_EN_WS_RELATE,
    }
}
