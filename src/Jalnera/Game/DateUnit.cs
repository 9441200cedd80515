/*
 * A slide cell that shows one date part as text with a year, month or day suffix, and reads its
 * value back by parsing that text. The day cell receives day * 10 + weekday and shows the
 * two-digit day followed by a weekday label. When the slider recycles a cell, UpdateState asks the
 * getDate subscriber for the cell's new value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 日期滑动组件中的子项
    /// </summary>
    public class DateUnit : SlideUnit
    {
        [SerializeField]
        private Text m_ShowText;
        [SerializeField]
        private Image m_Image;

        /// <summary>
        /// 显示单元的后缀信息，day/month/year
        /// </summary>
        private string mSuffix;
        /// <summary>
        /// 获取日期的回调事件，第一个参数是当前子项的索引号，第二个是是否向上滑动
        /// </summary>
        public event Func<int, bool, int> getDate;
        /// <summary>
        /// 显示当前子项的日期数据
        /// </summary>
        public Int32 Date
        {
            get
            {
                // The displayed text is the only storage. An empty text reads as -1; otherwise the
                // digits before the suffix are parsed, so "07日 周三" reads as 7 and the weekday is
                // dropped.
                string value = m_ShowText.text;
                if (String.IsNullOrEmpty(value)) return -1;
                value = value.Substring(0, value.IndexOf(mSuffix));
                return int.Parse(value);
            }
            set
            {
                // Any negative value, such as the default -1 from Clone, blanks the cell.
                if (value < 0)
                {
                    m_ShowText.text = String.Empty;
                    return;
                }
                //判断是否是天显示类型，天显示类型需要显示星期几，否则只显示纯数字
                if (mSuffix.CompareTo("日") == 0)
                {
                    // For example, 153 shows as day 15 with weekday 3, which gives "15日 周四".
                    m_ShowText.text = (value / 10).ToString("00") + mSuffix + GetWeek(value % 10);
                }
                else
                {
                    m_ShowText.text = value.ToString("00") + mSuffix;
                }
            }
        }

        public Color CellColor
        {
            set
            {
                m_ShowText.color = value;
            }
        }

        public override void Init()
        {
            base.Init();
            m_ShowText.text = String.Empty;
        }

        public override void UpdateState(int index, bool isPositive)
        {
            // Needs a getDate subscriber, and the returned value goes through the Date setter.
            Date = getDate(index, isPositive);
        }
        /// <summary>
        /// 克隆子项
        /// </summary>
        /// <param name="template">克隆的模板</param>
        /// <param name="cellType">子项的类型，用于确定时间格式</param>
        /// <param name="date">显示日期</param>
        /// <returns></returns>
        public static DateUnit Clone(DateUnit template, int cellType, int date = -1)
        {
            // The template is instantiated and Init blanks its text before the suffix is chosen; a
            // cellType other than 0, 1 or 2 leaves mSuffix null.
            var unit = Instantiate(template);
            unit.Init();
            switch (cellType)
            {
                case 0:
                    unit.mSuffix = "年";
                    unit.name = "year";
                    break;
                case 1:
                    unit.mSuffix = "月";
                    unit.name = "month";
                    break;
                case 2:
                    unit.mSuffix = "日";
                    unit.name = "day";
                    break;
            }
            // Set once mSuffix is known, because a non-negative date is shown with it.
            unit.Date = date;
            return unit;
        }
        /// <summary>
        /// 获取星期几
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private string GetWeek(int val)
        {
            var week = string.Empty;
            // 0 stands for Monday through 6 for Sunday; any other digit gives an empty label.
            switch (val % 10)
            {
                case 0:
                    week = " 周一";
                    break;
                case 1:
                    week = " 周二";
                    break;
                case 2:
                    week = " 周三";
                    break;
                case 3:
                    week = " 周四";
                    break;
                case 4:
                    week = " 周五";
                    break;
                case 5:
                    week = " 周六";
                    break;
                case 6:
                    week = " 周日";
                    break;
            }
            return week;
        }
    }
}
