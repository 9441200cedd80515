using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 下单的一项商品（createOrder 的 items 数组元素）
    /// </summary>
    [Serializable]
    public struct ItemsOrderInfo
    {
        /// <summary>
        /// 商品 ID
        /// </summary>
        public int store_id;
        /// <summary>
        /// 数量
        /// </summary>
        public int num;
        /// <summary>
        /// 活动类型
        /// </summary>
        public int type;
    }
}
