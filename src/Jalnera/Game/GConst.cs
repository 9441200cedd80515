namespace Jalnera.Game
{
    /// <summary>
    /// 学习报告的显示常量
    /// </summary>
    public static class GConst
    {
        /// <summary>
        /// 正常录音时长（秒），录音按钮的长度按此比例显示
        /// </summary>
        public const float NORMAL_RECORD_TIME = 4.8f;
        /// <summary>
        /// 没有录音时按钮长度的最小比例
        /// </summary>
        public const float NORMAL_MIN_RECORD_TIME_PRO = 0.3f;
        /// <summary>
        /// 录音按钮的最大长度
        /// </summary>
        public const float NORMAL_MAX_RECORD_LENGTH = 300f;
        /// <summary>
        /// 课程链接文字的颜色（十六进制 RGB）
        /// </summary>
        public const string TEXT_COLOR_LINKER = "1e90ff";
        /// <summary>
        /// 重玩课程时的等级：字母课与其他课
        /// </summary>
        public const int COURSE_LEVEL_1 = 1;
        public const int COURSE_LEVEL_2 = 2;
    }
}
