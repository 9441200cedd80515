namespace Jalnera.Game
{
    /// <summary>
    /// 体验课的课程等级
    /// </summary>
    public static class MissionType
    {
        /// <summary>
        /// 字母课
        /// </summary>
        public const int LITTLE_LESSON_TEN_WORD_PICTURE = (int)LessonType.kLetter;
        /// <summary>
        /// 单词课
        /// </summary>
        public const int WORD_LESSON = (int)LessonType.kWord;
    }
}
