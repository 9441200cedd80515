namespace Jalnera.Game
{
    /// <summary>
    /// 首页状态（ApplicationMainestState）的子状态
    /// </summary>
    public enum MainestSubState
    {
        /// <summary>
        /// 没有子状态在做事
        /// </summary>
        None = -1,

        /// <summary>
        /// 检查测评、显示测评结果与相关引导（CheckNeedEvalutingState）
        /// </summary>
        ShowEvaluationResult = ApplicationStateNames.SUB_MAINEST_CHECK_NEED_EVALUTATING,
    }
}
