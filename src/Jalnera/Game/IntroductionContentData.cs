namespace Jalnera.Game
{
    /// <summary>
    /// 课程级别介绍页的三段文字（值类型：页面里的字段不用先 new）
    /// </summary>
    public struct IntroductionContentData
    {
        /// <summary>
        /// 课程介绍
        /// </summary>
        public string IntroductionText;

        /// <summary>
        /// 教学目标
        /// </summary>
        public string ObjectiveText;

        /// <summary>
        /// 推荐年龄
        /// </summary>
        public string RecommendText;
    }
}
