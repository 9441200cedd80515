namespace Jalnera.Game
{
    /// <summary>
    /// 购买所参加的活动；下单后这些活动先经服务器“参加活动”，其余购买直接领取奖励
    /// </summary>
    public enum PurchaseActivityType
    {
        /// <summary>
        /// 不参加活动
        /// </summary>
        None = 0,
        /// <summary>
        /// 返现活动（0元学）
        /// </summary>
        AttendActivityOne = 7,
        /// <summary>
        /// 购买城市入口
        /// </summary>
        BuyEntranceCiity = 8,
        /// <summary>
        /// 购买农场入口
        /// </summary>
        BuyEntranceFarmYard = 9,
        /// <summary>
        /// 购买物流中心入口
        /// </summary>
        BuyEntranceLogisticsCenter = 10,
        /// <summary>
        /// 购买瓷器店入口
        /// </summary>
        BuyEntrancePorcelain = 11,
        /// <summary>
        /// 购买超市入口
        /// </summary>
        BuyEntranceSuperMarket = 12,
    }
}
