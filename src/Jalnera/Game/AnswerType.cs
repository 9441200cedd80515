namespace Jalnera.Game
{
    /// <summary>
    /// 答案类型
    /// </summary>
    public enum AnswerType
    {
        /// <summary>
        /// Filter that keeps both correct and wrong answers.
        /// </summary>
        All,
        Correct,
        Mistake
    }
}
