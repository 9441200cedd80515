namespace Jalnera.Game
{
    /// <summary>
    /// 游戏记录里一个单词的成绩（以 JsonUtility 存到本地并发给服务器）
    /// </summary>
    [System.Serializable]
    public class WordData
    {
        public int en_word_id;
        /// <summary>
        /// 用时（毫秒）
        /// </summary>
        public float time_length;
        public int op_right_num;
        public int op_wrong_num;
    }
}
