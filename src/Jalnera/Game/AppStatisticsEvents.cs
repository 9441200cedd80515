namespace Jalnera.Game
{
    /// <summary>
    /// 统计事件名（TalkingData OnEvent 的事件 ID）
    /// </summary>
    public static class AppStatisticsEvents
    {
        /// <summary>
        /// 订单已创建，将参加活动
        /// </summary>
        public const string PurchaseWillAttendActivity = "订单创建_参加活动";
        /// <summary>
        /// 订单已创建，将领取奖励
        /// </summary>
        public const string PurchaseWillReceiveGift = "订单创建_领取奖励";
    }
}
