namespace Jalnera.Game
{
    /// <summary>
    /// 学习方式过渡页的当前步骤(TransferViewProcessUnitUIArg.CurStep)
    /// </summary>
    public static class StudyWayStepEnum
    {
        /// <summary>
        /// 学习报告
        /// </summary>
        public const int StudyReport_Step = 3;
    }
}
