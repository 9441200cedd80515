namespace Jalnera.Game
{
    /// <summary>
    /// Integer ids of the application states. The value 8 is unused, and the sub-state id 0 is
    /// separate from the top-level states.
    /// </summary>
    public static class ApplicationStateNames
    {
        /// <summary>
        /// 主界面
        /// </summary>
        public const int MAINEST = 1;

        /// <summary>
        /// 学习游戏中
        /// </summary>
        public const int STUDYING = 2;

        /// <summary>
        /// 单词卡片
        /// </summary>
        public const int WORDS_CARD = 3;

        /// <summary>
        /// 儿歌
        /// </summary>
        public const int CHILDREN_SONG = 4;

        /// <summary>
        /// 绘本
        /// </summary>
        public const int PICTURE_BOOK = 5;

        /// <summary>
        /// 家长中心
        /// </summary>
        public const int PARENTS_CENTER = 6;

        /// <summary>
        /// App的跳转界面
        /// </summary>
        public const int APP_TRANSITION = 7;

        /// <summary>
        /// 课程回顾
        /// </summary>
        public const int REVIEWS = 9;

        /// <summary>
        /// 刷新当前状态的子状态
        /// </summary>
        public const int SUB_MAINEST_CHECK_NEED_EVALUTATING = 0;

    }
}
