/*
 * Renders one hour-detail row. The item's Type picks a title and a colour index: index 0 means
 * hours gained and is shown with "+", index 1 means hours lost and is shown with "-" plus the
 * course info. The index also picks the row's image colour.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications;
using System;
namespace Jalnera.Game
{
    /// <summary>
    /// 课时明细 Cell
    /// </summary>
    public class HourDetailCell : BaseCell<HourDetailItem>
    {
        [SerializeField]
        private Text m_TitleText;
        [SerializeField]
        private Text m_GetHourTimeText;
        [SerializeField]
        private Text m_HourNumText;
        [SerializeField]
        private Image m_HourNumImage;
        [SerializeField]
        private Color[] m_HourNumColor; 

        public override void UpdateContent(HourDetailItem item)
        {

            string title = string.Empty;
            int colorIndex = 0;
            // -1 and 2 deduct, 1 and every other value add. For example, Type 2 with Num 3 and
            // CourseInfo " - level3-lesson5" shows "课时消耗 - level3-lesson5" and "-3课时" in
            // m_HourNumColor[1].
            switch (item.Type)
            {
                case -1:
                    title = "课时过期";
                    colorIndex = 1;
                    break;
                case 1:
                    title = "课时购买";
                    colorIndex = 0;
                    break;
                case 2:
                    title = "课时消耗";
                    colorIndex = 1;
                    break;
                default:
                    title = "课时赠送";
                    colorIndex = 0;
                    break;
            }
            m_TitleText.text = string.Format("{0}{1}", title, colorIndex > 0 ? item.CourseInfo : "");//消耗的情况下添加课次
            m_GetHourTimeText.text = item.GetHourTime;
            m_HourNumText.text = string.Format("{0}{1}课时", colorIndex == 0 ? "+" : "-", item.Num);
            // m_HourNumColor needs at least two entries, because indices 0 and 1 are both used.
            m_HourNumImage.color = m_HourNumColor[colorIndex];
        }
    }
}
