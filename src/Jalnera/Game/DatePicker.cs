/*
 * A modal year/month/day picker built from three SlideView wheels, each backed by a DateCollector
 * and by cells cloned from one template. Init fills the wheels with today's date, and the year
 * range starts at the year of the configured start birthday. Wheel changes cascade: a year change
 * re-limits the months and then the days, and a month change re-limits the days, so no choice can
 * lie after today. Confirm passes the three middle values to the callback taken from the
 * DatePickerArg on open, then closes the picker.
 */
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// 日期滑动选柱器
    /// </summary>
    public class DatePicker : UIWidget
    {
        [SerializeField, Header("显示单元块内容的模板")]
        private DateUnit m_ShowUnit;

        [SerializeField, Header("显示item的个数，必须为奇数")]
        private int m_ItemCount = 5;

        [SerializeField, Header("取消按钮")]
        private Button m_Cancel;

        [SerializeField, Header("确认按钮")]
        private Button m_Confirm;

        [SerializeField, Header("选择年月日的滑动条组件，分别是年月日")]
        private SlideView[] m_ChangeDate;

        private DateCollector[] mCollectors;

        private UnityAction<int, int, int> onConfirm;

        private MaskableGraphic[] mGraphics;
        /// <summary>
        /// Reports an impenetrable mask, so input cannot reach the UI behind the open picker.
        /// </summary>
        public override UIMaskMode MaskLucenyType
        {
            get
            {
                return UIMaskMode.ImPenetrable;
            }
        }

        protected override void Init()
        {
            base.Init();
            InitPicker();

            mGraphics = transform.GetComponentsInChildren<MaskableGraphic>();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            // Restores the mask to the previous UI when the picker closes, which pairs with
            // SetMask2Last in OnOpen.
            UIService<UIManager>.Instance.SetMask2Previous();
        }

        /// <summary>
        /// 初始化年月日，起始日期取自配置
        /// </summary>
        private void InitPicker()
        {
            // DateTime.Parse throws if the configured string is not a date.
            DateTime start = DateTime.Parse(AssetBundlesManager.Instance.GetClientConfig("LocalSystem").GetStringValue("child_start_birthday"));
            int[] curDate = { DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day }, startDate = { start.Year, start.Month, start.Day };
            mCollectors = new DateCollector[m_ChangeDate.Length];

            // An odd count gives the middle cell the same number of neighbours on each side, which
            // the neighbour layout in DateCollector relies on.
            if (m_ItemCount % 2 == 0)
            {
                throw new Exception("m_ItemCount必须为奇数！");
            }

            //初始化默认日期
            for (int i = 0; i < m_ChangeDate.Length; i++)
            {
                ISlideUnit[] cells = new ISlideUnit[m_ItemCount];
                // Only the wheel at index 2 is the day wheel, whose values carry a weekday.
                mCollectors[i] = new DateCollector(i == 2);
                for (int k = 0; k < m_ItemCount; k++)
                {
                    // Each cell asks its collector for its next value when the slider recycles it.
                    cells[k] = DateUnit.Clone(m_ShowUnit, i);
                    (cells[k] as DateUnit).getDate += mCollectors[i].GetNextDate;
                }
                mCollectors[i].SetItemList(cells);
                m_ChangeDate[i].InitSlider(ref cells);
                // The range must be set before CurrentDate below, because the setter wraps
                // neighbours within it. The year wheel starts from the start date's year, month
                // and day start from 1, each up to today's.
                mCollectors[i].ClampDate(i == 0 ? startDate[i] : 1, curDate[i]);
                if (i > 1)
                {
                    // Hooked before CurrentDate below, because the day setter calls getWeek.
                    mCollectors[i].getWeek += GetWeek;
                }
                mCollectors[i].CurrentDate = curDate[i];
            }

            // Relies on year, month and day being at indices 0, 1 and 2.
            m_ChangeDate[0].onChange += YearChange;
            m_ChangeDate[1].onChange += MonthChange;
            m_ChangeDate[2].onChange += DayChange;
            m_Confirm.onClick.AddListener(HandleDate);
            m_Cancel.onClick.AddListener(ClosePicker);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            // The picker starts shrunk to 0.7 and fully transparent, then tweens to full size and
            // opacity over 0.2 seconds.
            transform.localScale = Vector3.one * 0.7f;
            TweenUtils.FadeTo(mGraphics, 0f, 0f);
            base.OnOpen(sender, arg);
            DatePickerArg pickArg = arg as DatePickerArg;
            if (pickArg != null)
            {
                onConfirm = pickArg.OnConfirm;
            }
            m_Cancel.interactable = true;
            m_Confirm.interactable = true;
            // The arg goes back to its pool once its callback has been copied.
            pickArg?.Clean();

            UIService<UIManager>.Instance.SetMask2Last(-1);

            TweenUtils.ScaleTo(transform, Vector3.one, 0.2f, EaseType.EaseOutExpo);
            TweenUtils.FadeTo(mGraphics, 1f, 0.2f, EaseType.EaseOutExpo);
        }

        private void ClosePicker()
        {
            // The buttons stay disabled until the next OnOpen, which blocks repeated clicks while
            // the picker closes.
            m_Cancel.interactable = false;
            m_Confirm.interactable = false;
            Close();
        }

        /// <summary>
        /// 处理选择的日期
        /// </summary>
        private void HandleDate()
        {
            if (onConfirm != null)
            {
                onConfirm(mCollectors[0].CurrentDate, mCollectors[1].CurrentDate, mCollectors[2].CurrentDate);
                // Cleared so that a confirm can fire only once per opening.
                onConfirm = null;
            }
            ClosePicker();
        }

        private void YearChange(int mid)
        {
            mCollectors[0].MiddleIndex = mid;
            int cur = mCollectors[1].CurrentDate;
            //如果年是当前的年，则范围是 当前月 -> 1月  否则 12月 -> 1月
            if (mCollectors[0].CurrentDate != DateTime.Now.Year)
            {
                mCollectors[1].ClampDate(1, 12);
            }
            else
            {
                // For example, with the current month being 5, a chosen month of 9 is lowered to
                // 5.
                mCollectors[1].ClampDate(1, DateTime.Now.Month);
                if (cur > DateTime.Now.Month)
                {
                    cur = DateTime.Now.Month;
                }
            }
            mCollectors[1].CurrentDate = cur;
            MonthChange();
        }

        private void MonthChange(int mid = -1)
        {
            if (mid >= 0)
            {
                mCollectors[1].MiddleIndex = mid;
            }
            // The chosen day is lowered into the new range when needed, so switching from day 31
            // to a 30-day month lands on day 30.
            int cur = mCollectors[2].CurrentDate, days = DateTime.DaysInMonth(mCollectors[0].CurrentDate, mCollectors[1].CurrentDate);
            //如果年是当前的年，月是当前的月，则最大限制日是当天，否则是当月的天数
            if (mCollectors[0].CurrentDate == DateTime.Now.Year)
            {
                if (mCollectors[1].CurrentDate == DateTime.Now.Month)
                {
                    days = DateTime.Now.Day;
                }
            }

            mCollectors[2].ClampDate(1, days);
            if (cur > days)
            {
                cur = days;
            }
            mCollectors[2].CurrentDate = cur;
        }

        private void DayChange(int mid)
        {
            mCollectors[2].MiddleIndex = mid;
        }

        /// <summary>
        /// 获取星期几
        /// </summary>
        private int GetWeek(int day)
        {
            // Reads the current year and month wheels, so those must already be set; InitPicker
            // sets the wheels in the order year, month, day.
            return CaculateWeekDay(mCollectors[0].CurrentDate, mCollectors[1].CurrentDate, day);
        }

        /// <summary>
        /// 计算星期
        /// </summary>
        /// <param name="y"></param>
        /// <param name="m"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        private int CaculateWeekDay(int y, int m, int d)
        {
            // January and February are counted as months 13 and 14 of the previous year, as the
            // weekday formula below expects.
            if (m == 1 || m == 2)
            {
                m += 12;
                y--;
            }
            // The result runs from 0 for Monday to 6 for Sunday, matching the labels in
            // DateUnit.GetWeek.
            return (d + 2 * m + 3 * (m + 1) / 5 + y + y / 4 - y / 100 + y / 400) % 7;
        }
    }
}
