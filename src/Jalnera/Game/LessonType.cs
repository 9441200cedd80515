namespace Jalnera.Game
{
    /// <summary>
    /// 课程类型，即课程等级：1 字母、2 单词、3 绘本、4 儿歌
    /// </summary>
    public enum LessonType
    {
        kLetter = 1,
        kWord = 2,
        kBook = 3,
        kSong = 4,
    }
}
