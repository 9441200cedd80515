/*
 * Fills a single large shop card. It formats the title, sale price, market price and per-lesson
 * price into rich-text labels and forwards buy clicks to ClickCallback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 版本B:
    /// 课程包1. 大卡片(单条显示)
    /// </summary>
    public sealed class ShopItem_1 : ShopItemBase
    {
        /// <summary>
        /// 套餐名称
        /// </summary>
        [SerializeField]
        private Text m_Title;

        /// <summary>
        /// 课程包售价
        /// </summary>
        [SerializeField]
        private Text m_Price;

        /// <summary>
        /// 市场价
        /// </summary>
        [SerializeField]
        private Text m_OriginPrice;

        /// <summary>
        /// 课时价格
        /// </summary>
        [SerializeField]
        private Text m_AveragePrice;

        private string mPrice;

        private string mAveragePrice;

        public override string Title
        {
            get => m_Title.text;
            set => m_Title.text = value;
        }

        public override string Price
        {
            get => mPrice;
            set
            {
                // For "199", the label becomes "<size=20>¥</size>199". The raw string is kept for
                // the getter.
                m_Price.text = string.Format("<size=20>¥</size>{0}", value.ToString());
                mPrice = value;
            }
        }

        public override string OriginPrice
        {
            // The getter returns an empty string, not the displayed market price.
            get => "";
            set => m_OriginPrice.text = string.Format("市场价:{0}", value);
        }

        public override string AveragePrice
        {
            // For "9.9", the label shows a small ¥, "9.9" in dark grey and a small "/课时起" suffix.
            get => mAveragePrice; set => m_AveragePrice.text = string.Format("<size=17>¥</size><color=#222222>{0}</color><size=17>/课时起</size>", value);
        }

        /// <summary>
        /// ClickCallback is invoked without a null check, so it must be set before the button is
        /// clicked.
        /// </summary>
        public override void Init() => m_BuyBtn.onClick.AddListener(() => ClickCallback.Invoke());
    }
}
