/*
 * Drives the values shown by one wheel of the date picker. It keeps the DateUnit cells, the index
 * of the middle cell and the inclusive range min..max that values wrap around in. Setting
 * CurrentDate lays out the middle value and its neighbours, and GetNextDate supplies the value for
 * a cell that is recycled at the top or bottom while scrolling. On the day wheel each stored value
 * is day * 10 + weekday from getWeek, so getWeek must be subscribed before CurrentDate is set.
 */
using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 日期收集器，传入年月日的滑动条，然后提供
    /// </summary>
    public class DateCollector
    {
        //是否是日期类型
        private bool mIsDayType;
        //中间单元的索引号
        private Int32 mMiddleIndex;
        //最小日期，默认1
        private int mMinDateValue;
        //最大日期，默认当前年月日
        private int mMaxDateValue;
        //滑动条子项
        private DateUnit[] mCellsList;
        /// <summary>
        /// Takes a day number and returns its weekday from 0 to 6; it is called only when the
        /// collector is of day type.
        /// </summary>
        public event Func<int, int> getWeek;
        //当前选择的日期
        public Int32 CurrentDate
        {
            get
            {
                return mCellsList[mMiddleIndex].Date;
            }
            set
            {
                // Walks outward from the middle cell and wraps both the value within min..max and
                // the cell index around the array. For example, with five cells, middle 2, range
                // 1..12 and value 1, cells 1 and 0 get 12 and 11, and cells 3 and 4 get 2 and 3.
                int l = mCellsList.Length;
                mCellsList[mMiddleIndex].Date = mIsDayType ? value * 10 + getWeek(value) : value;
                int curDate = -1;
                for (int i = 1; i <= l / 2; i++)
                {
                    curDate = (value - i) < mMinDateValue ? mMaxDateValue + (value - i) - mMinDateValue + 1 : (value - i);
                    mCellsList[(mMiddleIndex - i) < 0 ? (mMiddleIndex - i) + l : (mMiddleIndex - i)].Date = mIsDayType ? curDate * 10 + getWeek(curDate) : curDate;
                    curDate = (value + i) > mMaxDateValue ? mMinDateValue + (value + i) - mMaxDateValue - 1 : (value + i);
                    mCellsList[(mMiddleIndex + i) >= l ? (mMiddleIndex + i) % l : (mMiddleIndex + i)].Date = mIsDayType ? curDate * 10 + getWeek(curDate) : curDate;
                }
            }
        }

        /// <summary>
        /// 当前所处的索引
        /// </summary>
        public int MiddleIndex
        {
            set
            {
                mMiddleIndex = value;
            }
        }

        /// <summary>
        /// 生成一个日期数据收集器
        /// </summary>
        /// <param name="isDayType">是否是天日期</param>
        public DateCollector(bool isDayType)
        {
            mIsDayType = isDayType;
        }

        /// <summary>
        /// The middle is Length / 2, so an odd count leaves the same number of neighbours on each
        /// side.
        /// </summary>
        public void SetItemList(ISlideUnit[] cells)
        {
            mCellsList = Cast<DateUnit>(cells);
            MiddleIndex = mCellsList.Length / 2;
        }

        /// <summary>
        /// 设置最大最小的范围
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void ClampDate(int min, int max)
        {
            mMinDateValue = min;
            mMaxDateValue = max;
        }

        /// <summary>
        /// 只给滑动条单元使用，拉取新的数据
        /// </summary>
        /// <param name="isUp">是否是向上滑的，true是向上滑，所以待拉取的数据应该是最顶部的下一个数据，false正相反</param>
        /// <returns></returns>
        public int GetNextDate(int curIndex, bool isUp)
        {
            int date = -1;

            //有可能项数过少，并且拖拽过快出现捕捉不到，   bug：拖拽速度过快捕捉不到正确的头尾参考值                
            if (isUp)
            {
                // When scrolling up, the new value is one more than the value of the cell before
                // curIndex (wrapping), rolling over from max back to min. When scrolling down, it
                // is one less than the value of the cell after curIndex, rolling from min to max.
                date = mCellsList[(curIndex + mCellsList.Length - 1) % mCellsList.Length].Date;
                if ((date += 1) > mMaxDateValue)
                {
                    date = mMinDateValue;
                }
            }
            else
            {
                date = mCellsList[(curIndex + 1) % mCellsList.Length].Date;
                if ((date -= 1) < mMinDateValue)
                {
                    date = mMaxDateValue;
                }
            }
            if (mIsDayType)
            {
                date = date * 10 + getWeek(date);
            }
            return date;
        }

        //将接口类型转化为真实类型
        private T[] Cast<T>(ISlideUnit[] units)
        {
            // Returns null for a null array; a cell of another type makes the cast throw.
            T[] tComponents = null;
            if (units != null)
            {
                tComponents = new T[units.Length];
                for (int i = 0; i < units.Length; i++)
                {
                    tComponents[i] = (T)units[i];
                }
            }
            return tComponents;
        }
    }
}
