/*
 * A serializable score for one sentence question; the field names become the JSON keys.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 游戏记录里一个句式题的成绩（以 JsonUtility 存到本地并发给服务器）
    /// </summary>
    [System.Serializable]
    public class SubjectData
    {
        public int en_word_id;
        public int stage_subject_id;
        public int miss_count;
    }
}
