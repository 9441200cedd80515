/*
 * Holds one purchasable product and builds it from a server product JSON. GetStoreItem reads the
 * fields through ShopItemInfo, parses the count and the prices from strings, and fills the title
 * and description from format strings the caller supplies.
 */
using System;
using System.Globalization;

namespace Jalnera.Game
{
    /// <summary>
    /// 提交购买的商品：确认支付页显示并下单所用的数据
    /// </summary>
    [Serializable]
    public struct StoreItem
    {
        /// <summary>
        /// 商品 ID
        /// </summary>
        public int StoreId;

        /// <summary>
        /// 活动类型
        /// </summary>
        public int ActivityId;

        /// <summary>
        /// 课时数
        /// </summary>
        public int Num;

        /// <summary>
        /// 已售数量
        /// </summary>
        public int SaleNum;

        /// <summary>
        /// 原价
        /// </summary>
        public float Price;

        /// <summary>
        /// 优惠价（实付）
        /// </summary>
        public float OriginalPrice;

        /// <summary>
        /// 商品标题
        /// </summary>
        public string Title;

        /// <summary>
        /// 商品描述
        /// </summary>
        public string StoreDescr;

        /// <summary>
        /// 由商品详情建出购买项。obj 为商品对象或其数组（取第一项）；
        /// descrFormat 的 {0} 为赠送课时、{1} 为商品名称，titleFormat 的 {0} 为课时数。
        /// </summary>
        public static StoreItem GetStoreItem(JSONObject obj, string descrFormat, string titleFormat)
        {
            // An array reply uses only its first element; a single object or null passes through
            // unchanged.
            JSONObject source = obj != null && obj.IsArray ? obj[0] : obj;
            ShopItemInfo info = GameServerResult.CreateFromObject<ShopItemInfo>(source);
            StoreItem item = new StoreItem();
            if (info == null)
            {
                // With no parsed info the result is the default struct, with zeros and null
                // strings.
                return item;
            }
            item.StoreId = info.store_id;
            item.ActivityId = info.activity_type;
            item.SaleNum = info.sale_num;
            // TryParse writes 0 into Num when get_num is not an integer, for example "10.5" or an
            // empty string.
            int.TryParse(info.get_num, out item.Num);
            item.Price = ParsePrice(info.rmb_price);
            item.OriginalPrice = ParsePrice(info.promote_rmb_price);
            // With titleFormat "{0} lessons" and Num 10, the title is "10 lessons".
            item.Title = string.Format(titleFormat, item.Num);
            // An empty give_lessons is shown as "0" rather than a blank in the description.
            item.StoreDescr = string.Format(descrFormat, string.IsNullOrEmpty(info.give_lessons) ? "0" : info.give_lessons, info.n_cn);
            return item;
        }

        private static float ParsePrice(string price)
        {
            float value;
            // The invariant culture makes "12.5" read as 12.5 on every device locale; "12,5" or a
            // null price gives 0, because NumberStyles.Float allows no group separator.
            return float.TryParse(price, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }
    }
}
