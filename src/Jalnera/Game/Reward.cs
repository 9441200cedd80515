using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到奖励
    /// </summary>
    [Serializable]
    public struct Reward
    {
        /// <summary>
        /// 商品兑换码
        /// </summary>
        public string ExchangeCode;
        /// <summary>
        /// 是否已兑换
        /// </summary>
        public int IsExchange;
        /// <summary>
        /// 奖励星星
        /// </summary>
        public string Star;
        /// <summary>
        /// 奖励课时
        /// </summary>
        public string Course;
    }
}
