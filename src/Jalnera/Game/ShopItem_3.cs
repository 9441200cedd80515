/*
 * Fills a small shop card, one of three in a row. It divides a lesson-count area between bought
 * and bonus lessons and formats a price that may carry a bonus part. Init records the width of the
 * area holding the dividers, so it must run before LessonCount is set. GiveLessonCount also has to
 * be set before LessonCount, since the layout branch depends on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 版本C:
    /// 课程包3. 小卡片(三张横排)
    /// </summary>
    public sealed class ShopItem_3 : ShopItemBase
    {
        /// <summary>
        /// 原价
        /// </summary>
        [SerializeField]
        private Text m_OriginPrice;

        /// <summary>
        /// 课程包售价
        /// </summary>
        [SerializeField]
        private Text m_Price;

        /// <summary>
        /// 课时文本(例如:20+5,只有两个框)
        /// </summary>
        [SerializeField]
        private Text[] m_LessonContents;

        [SerializeField]
        private RectTransform[] m_Lines;

        [SerializeField]
        private Image[] m_LineImages;

        private float mTextWidth;

        public override string LessonCount
        {
            set
            {
                // With no bonus lessons, only "30" and "90" change the layout. "30" goes in the
                // first box, and "90" becomes three equal boxes of "30". Any other value leaves
                // the labels unchanged.
                if (string.IsNullOrEmpty(GiveLessonCount) || GiveLessonCount == "0")
                {
                    if (value == "30")
                    {
                        m_LessonContents[0].text = string.Format("<size=50>{0}</size>课时", value);
                        m_LessonContents[0].fontSize = 32;
                    }
                    else if (value == "90")
                    {
                        for (int i = 0; i < m_LessonContents.Length; i++)
                        {
                            m_LessonContents[i].fontSize = 24;
                            m_LessonContents[i].text = string.Format("<size=38>{0}</size>\n课时", "30");
                            // Box i starts at i thirds of the width. For a 300-wide area, the
                            // boxes start at 0, 100 and 200, each 100 wide, and the dividers sit
                            // at 100 and 200.
                            m_LessonContents[i].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, mTextWidth / 3 * i, mTextWidth / 3);
                            if (i > 0)
                            {
                                m_Lines[i - 1].anchoredPosition = new Vector2(mTextWidth / 3 * i, 0);
                                m_LineImages[i - 1].color = Color.white;
                            }
                        }
                    }
                }
                else
                {
                    // Bought lessons get a width share in proportion to their count. For "20" plus
                    // "5" bonus, the share is 20/25 = 0.8. With a 300-wide area, box 0 spans 0 to
                    // 240, box 1 spans 240 to 300, and the divider sits at 240. Both strings must
                    // parse as numbers, or float.Parse throws.
                    var lessonCount = float.Parse(value) / (float.Parse(value) + float.Parse(GiveLessonCount));
                    m_LessonContents[0].fontSize = 24;
                    m_LessonContents[1].fontSize = 24;
                    m_LessonContents[0].text = string.Format("<size=45>{0}</size>\n课时", value);
                    m_LessonContents[1].text = string.Format("<size=45>{0}</size>\n课时", GiveLessonCount);
                    m_LessonContents[0].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, mTextWidth * lessonCount);
                    m_LessonContents[1].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, mTextWidth * lessonCount, mTextWidth * (1 - lessonCount));
                    m_Lines[0].anchoredPosition = new Vector2(mTextWidth * lessonCount, 0);
                    m_LineImages[0].color = Color.white;
                }
            }
        }

        public override string OriginPrice
        {
            // The getter returns an empty string, not the displayed market price.
            get => "";
            set => m_OriginPrice.text = string.Format("市场价:{0}", value);
        }

        public override string Price
        {
            set
            {
                // A value such as "99_20" shows ¥99 in dark grey followed by a white "+20".
                // Without an underscore, the whole string is shown as the price.
                var prices = value.Split('_');
                if(prices.Length > 1)
                {
                    m_Price.text = string.Format("<size=19>¥</size><color=#222222>{0}</color><color=white>+{1}</color>", prices[0], prices[1]);
                }
                else {
                    m_Price.text = string.Format("<size=19>¥</size><color=#222222>{0}</color>", value);
                }
            }
        }

        public override void Init()
        {
            m_BuyBtn.onClick.AddListener(() => ClickCallback?.Invoke());
            // The width of the dividers' parent is the span that the lesson boxes and dividers are
            // laid out across.
            mTextWidth = (m_Lines[0].parent.transform as RectTransform).rect.width;
        }
    }
}
