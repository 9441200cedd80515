using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 商品信息：商城列表（v1/Goods/getGoodsList）与商品详情（v1/Goods/getGoodsInfo）的一项，字段名即服务器 JSON 的键
    /// </summary>
    [Serializable]
    public class ShopItemInfo : GameServerResult
    {
        /// <summary>
        /// 商品 ID
        /// </summary>
        public int store_id;

        /// <summary>
        /// 活动类型（3/30/40/50/60/70，7 为返现活动）
        /// </summary>
        public int activity_type;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string n_cn;

        /// <summary>
        /// 获得课时数
        /// </summary>
        public string get_num;

        /// <summary>
        /// 赠送课时数
        /// </summary>
        public string give_lessons;

        /// <summary>
        /// 原价（元）
        /// </summary>
        public string rmb_price;

        /// <summary>
        /// 优惠价（元）
        /// </summary>
        public string promote_rmb_price;

        /// <summary>
        /// 每课时均价（元）
        /// </summary>
        public string per_course_price;

        /// <summary>
        /// 已售数量
        /// </summary>
        public int sale_num;

        /// <summary>
        /// 限时开始时间（秒级时间戳），空为不限时
        /// </summary>
        public string start_time;

        /// <summary>
        /// 限时结束时间（秒级时间戳）
        /// </summary>
        public string end_time;
    }
}
