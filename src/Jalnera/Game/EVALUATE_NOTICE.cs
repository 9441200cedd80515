namespace Jalnera.Game
{
    /// <summary>
    /// 测评的通知名
    /// </summary>
    public enum EVALUATE_NOTICE
    {
        /// <summary>
        /// 进入测评，改变测评状态
        /// </summary>
        CHANGE_EVALUATE_STATUS = Consts.NOTICE_ENTER_EVA_PAGE,
    }
}
