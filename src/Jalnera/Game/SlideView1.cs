/*
 * Recycles a fixed ring of slide units over a possibly longer data list. Units are spread evenly
 * across the viewport, follow the pointer while dragged, coast with falling speed after release,
 * then ease back so the nearest unit sits at position 0. BeginSlide, Sliding and EndSlide handle a
 * drag and SlideClick handles a tap; UpdateItems runs the coast and settle while mIsUpdating stays
 * set. A unit that passes the wrap threshold jumps one full cycle to the other end, and the wrap
 * counters pick the data element it shows next, reported through onUnitChange. InitSlider must run
 * first, because every path reads the arrays, lengths and spacing it sets up.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Tools;
using Jalnera.Framework;
using UnityEngine.EventSystems;

namespace Jalnera.Game
{
    /// <summary>
    /// 滚动列表(首项项不会加载机制)
    /// </summary>
    public sealed class SlideView1 : Slidable
    {

        [SerializeField]
        RectTransform m_Viewport;
        [SerializeField]
        bool m_IsClose = true;
        [SerializeField]
        ScrollDirect m_ScrollDirection = ScrollDirect.Vertical;     // 滚动列表
        /// <summary>
        /// EndSlide clamps the fling speed's magnitude to at most this value and at least 0.04.
        /// </summary>
        [SerializeField, Range(10,80)]
        float m_MaxAcceleration = 20;                               // 最大加速度
        /// <summary>
        /// Exposed as IsClickSlide; when false, a tap does not move the tapped unit to the centre.
        /// </summary>
        [SerializeField]
        bool    m_IsTouchAutoMove = true;
		/// <summary>
		/// Durations compared with time summed from Time.deltaTime; index 0 is used when the tapped
		/// unit is within 1.1 spacings of the centre, index 1 otherwise.
		/// </summary>
		[SerializeField]
		float[] m_ClickMoveTime;
		/// <summary>
		/// Easing curves paired by index with m_ClickMoveTime.
		/// </summary>
		[SerializeField]
		AnimationCurve[] m_ClickMoveLines;
		 
        public event UnityAction onStop;
        /// <summary>
        /// Receives the array index, not the on-screen slot, of the unit nearest the centre once
        /// motion stops.
        /// </summary>
        public event UnityAction<int> onChange;
		public event UnityAction<int, bool> onItemChange;
        public event UnityAction<ISlideUnit[]> onBeginSlide;
        public event UnityAction<ISlideUnit[]> onSliding;
        public event UnityAction<ISlideUnit[]> onEndSlide;
        /// <summary>
        /// Raised on every wrap; the data argument is null when there is no data array.
        /// </summary>
        public event UnityAction<ISlideUnit, ISlideData> onUnitChange;

        // 开始方向
        float mDir;
        // 中心位置
        float mBackOffset;
        // 每个单位的间隔
        float mDeltOffset;
        // 及时位置改变的条件
        float mChangeLength;
        // 最大半距离
        float mHalfLength;
        // 时间
        float mSlideTime;
        // 时间计时
        float mTimeCounter;
        // 加速度
        float mAcceleration;
        // 滚动的总长度
        float mTotalSlideLength;
        // 是否已经删除对象
        bool mIsDestroyed = false;
        // 是否垂直滚动
        bool isVertical;
        // 是否含有实例内容
        bool hasItemsContainer;
        // 是否与乡下一致
        bool mIsSameDir;
        // 是否首次滚动
        bool mIsFirstSlide;
		// 中点索引
		int mMiddleIndex;
        // 左边开始次数
        int mLeftTimes;
        // 右边开始次数
        int mRightTimes;
        // 左边开始索引
        int mStartLeftIndex;
        // 滚动起始点位置
        Vector2 mStarPos;

        Vector2 mTmpPosition;
        // 数据
        ISlideUnit[] mUnits;
        ISlideData[] mDatas;

        /// <summary>
        /// Cleared when a drag begins and set again only when the coast-and-settle path ends.
        /// </summary>
        bool mIsClickEvent = true;    //默认开始点击事件

        protected override void Purge()
        {
            base.Purge();
            // Set before anything is reclaimed, so Sliding, UpdateItems and the wrap paths return
            // early if they are still called afterwards.
            mIsDestroyed = true;
            Utils.Reclaim(ref mDatas, true, false);
            Utils.Reclaim(ref mUnits, true, false);
            onStop = null;
            onChange = null;
			onItemChange = null;
			onBeginSlide = null;
            onSliding = null;
            onEndSlide = null;
            onUnitChange = null;
            m_Viewport = null;
        }

        #region 提供属性
        /// <summary>
        /// InitItems recomputes this, so a value set before initialisation does not last.
        /// </summary>
        public float UnitSpace { get { return mDeltOffset; } set { mDeltOffset = value; } }
        public Vector2 ViewSize { get { return m_Viewport.sizeDelta; } }
        public int ItemCount { get { return mUnits.Length; } }  // 实例数量
        public int DataCount { get { return mDatas.Length; } }  // 数据数量
        public bool IsClickEvent { get { return mIsClickEvent; } }
        protected override bool IsClickSlide { get { return m_IsTouchAutoMove; } }
        #endregion

        #region 提供方法
        /// <summary>
        /// 获取显示物体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index"></param>
        /// <returns></returns>
        public T Left<T>(int index) where T : ISlideUnit
        {
            if (index < 0 || index >= mUnits.Length)
                return default(T);
            // mStartLeftIndex tracks how far the ring has turned; with 5 units and mStartLeftIndex
            // 3, Left(0) is mUnits[3] and Left(4) is mUnits[(4+3)%5] = mUnits[2].
            return (T)mUnits[(index + mStartLeftIndex) % mUnits.Length];
        }
        /// <summary>
        /// 获取显示物体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index"></param>
        /// <returns></returns>
        public T Right<T>(int index) where T : ISlideUnit
        {
            if (index < 0 || index >= mUnits.Length)
                return default(T);
            // Counts from the far end, so Right(0) equals Left(Length - 1).
            return Left<T>(mUnits.Length - 1 - index);
        }

		//更新数据显示
		/// <param name="datas"></param>
		public void UpdateData(ISlideData[] datas)
		{
			mDatas = null;
			// Only the reference changes; units already shown are not refreshed and the wrap
			// counters keep their values, so new data appears as units wrap.
			mDatas = datas;
		}

		/// <summary>
		/// 请不要重复进入此方法
		/// </summary>
		/// <param name="units"></param>
		/// <param name="datas"></param>
		/// <param name="isloop"></param>
		public override void InitSlider(ref ISlideUnit[] units, ISlideData[] datas = null, bool isloop = false)
        {
            //禁止Input多点触控
            Input.multiTouchEnabled = false;

           
            base.InitSlider(ref units, datas);
			// Both defaults are linear, so a tap-to-centre move runs at constant speed unless
			// curves are assigned.
			if (m_ClickMoveLines == null) {
				m_ClickMoveLines = new AnimationCurve[2];
				m_ClickMoveLines[0] = AnimationCurve.Linear(0, 0,1, 1);
				m_ClickMoveLines[1] = AnimationCurve.Linear(0, 0, 1, 1);
			}
			InitItems(units, datas);
        }

        private void InitItems(ISlideUnit[] Items, ISlideData[] datas)
        {
            mUnits = Items;
            mDatas = datas;
            mIsFirstSlide = true;
            isVertical = m_ScrollDirection == ScrollDirect.Vertical;
			// The middle array index sits at position 0 after layout only when the unit count is
			// odd.
			mMiddleIndex = mUnits.Length / 2;                               // 中间下标
			mHalfLength = (isVertical? m_Viewport.rect.height: m_Viewport.rect.width) / 2;    // 一半长度
            // Example: a 400-high viewport with 5 units gives half length 200 and spacing 100, so
            // vertical positions are 200, 100, 0, -100, -200; horizontal ones run from -200 to
            // 200.
            mDeltOffset = (mHalfLength * 2) / (mUnits.Length - 1);   // 增益偏移       
            for (int i = 0; i < mUnits.Length; ++i)                 // 初始化每个实例的位置
            {
                var child = mUnits[i];
                child.Parent = this.transform;
                child.Position2D = isVertical ? new Vector2(0, mHalfLength - i * mDeltOffset) : new Vector2(-mHalfLength + i * mDeltOffset, 0);
                // RecordPoint is the base that drag travel and settle moves are added to.
                child.RecordPoint = child[isVertical];
            }
            // A unit past this coordinate wraps by one cycle of 2*half+spacing; with the numbers
            // above and 80-high units it is 200+100-40 = 260, and the cycle 500 equals 5 units
            // times 100.
            mChangeLength = mHalfLength + mDeltOffset - (isVertical ? mUnits[0].Size.y : mUnits[0].Size.x) / 2;
            onSliding?.Invoke(mUnits);

            if (mDatas == null || mDatas.Length == 0)
                return;
            // Vertical lists start the left counter and horizontal lists the right counter at the
            // data length; the modulo in ChangeTimeIndex folds it back into range.
            if (isVertical)
                mLeftTimes = mDatas.Length;
            else
                mRightTimes = mDatas.Length;

        }
        #endregion
		protected override void SlideClick(Vector2 uipos)
		{
			// Only the first unit that contains the point counts; tapping the current middle unit
			// starts no motion.
			if (IsClickSlide && mUnits != null)
			{
				for (int i = 0; i < mUnits.Length; ++i)
				{
					if (mUnits[i].ContainPoint(uipos))
					{
						
						if (i != mMiddleIndex)
						{
                            //更新位置偏移值
                            mBackOffset = mUnits[i][isVertical];
							mTimeCounter = 0;
							for (int j = 0; j < mUnits.Length; ++j)
							{
								mUnits[j].RecordPoint = mUnits[j][isVertical];
                                // Raycasts stay off until UpdateItems ends the move, so units
                                // cannot be tapped while moving.
                                mUnits[j].CanRaycast = false;
                            }
							mIsUpdating = true;
						}
						break;
					}

				}
			}
		}

        /// <summary>
        /// 判断是否未点击到滚定窗口或子物体
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        protected override bool IsTouchedViewOrChild(Vector2 pos, bool isContainParent = true)
        {
            List<RaycastResult> result = new List<RaycastResult>();
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = pos;
            EventSystem.current.RaycastAll(data, result);
            // Only the topmost hit is compared with this object; otherwise the units' ContainPoint
            // tests decide, and with no hit at all the answer is false.
            if (result.Count != 0)
            {
                if (isContainParent)
                {
                    //判断是否点击到自身
                    if (gameObject == result[0].gameObject)
                        return true;
                }

                for (int i = 0; i < mUnits.Length; ++i)
                {
                    if (mUnits[i].ContainPoint(pos))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override void BeginSlide(Vector2 uipos, Vector2 delta)
        {
            mIsClickMoving = false;
            // Sliding measures from this point, so each frame sets absolute positions rather than
            // adding up deltas.
            mStarPos = uipos;
            mTimeCounter = 0f;
            mIsClickEvent = false;
            for (int i = 0; i < mUnits.Length; ++i)
            {
                //记录每一次拖拽前的初期位置
                mUnits[i].RecordPoint = mUnits[i][isVertical];
                mUnits[i].CanRaycast = false;
            }
            onBeginSlide?.Invoke(mUnits);
        }

        public override void Sliding(Vector2 uipos, Vector2 delta)
        {
            if (mIsDestroyed)
                return;
            uipos -= mStarPos;
            mTotalSlideLength = isVertical ? uipos.y : uipos.x ;
            for (int i = 0; i < mUnits.Length; ++i)
            {
                bool isChange = false;
                // The wrap side comes from this frame's delta, not the total travel, so reversing
                // mid-drag wraps units on the other end.
                bool isPositive = (isVertical ? delta.y : delta.x) > 0;
                // The test reads the previous frame's position, before the assignment below
                // updates it.
                if (isPositive && mUnits[i][isVertical] > mChangeLength || !isPositive && mUnits[i][isVertical] < -mChangeLength)
                    isChange = true;
                if (isChange)
                {
                    ChangeItemPos(i, isPositive);
                }
                // Position equals recorded start plus total pointer travel along the scroll axis.
                mUnits[i][isVertical] = (isVertical ? uipos.y : uipos.x) + mUnits[i].RecordPoint;
            }
            onSliding?.Invoke(mUnits);
        }

        void ChangeItemPos(int index, bool isPositive)
        {
            // The RecordPoint is shifted rather than the position, because Sliding rebuilds the
            // position from it on this and later frames.
            if (isPositive)
                mUnits[index].RecordPoint -= 2 * mHalfLength + mDeltOffset;
            else
                mUnits[index].RecordPoint += 2 * mHalfLength + mDeltOffset;
            // The unit updates itself first, then UpdateUnitState gives it its data.
            mUnits[index].UpdateState(index, isPositive);
            UpdateUnitState(index, isPositive);
        }
        public override void EndSlide(Vector2 uipos, Vector2 delta)
        {
            // Example: 300 units of travel with SlideTimeOnScreen 0.5 gives 12; UpdateItems moves
            // 12*100 per second and SlideMove takes 0.4 off per frame, so the coast lasts 30
            // frames.
            Vector2 dt = (uipos - mStarPos) / SlideTimeOnScreen / 50;
            mAcceleration = isVertical ? dt.y : dt.x;
            mDir = Mathf.Sign(mAcceleration);
            // The 0.04 floor means even a release with no travel goes through the
            // coast-then-settle path that snaps a unit to the centre.
            mAcceleration = Mathf.Min(m_MaxAcceleration, Mathf.Max(0.04f, Mathf.Abs(mAcceleration)));  // 取得最大绝对值
            onEndSlide?.Invoke(mUnits);
        }
        /// <summary>
        /// 更新Unit状态
        /// </summary>
        /// <param name="index"></param>
        void UpdateUnitState(int index, bool isPositive)
		{
            if(mIsDestroyed)
                return;
			if (mDatas == null || mDatas.Length == 0){
				onUnitChange?.Invoke(mUnits[index], null);
				return;
			}
            int dataIndex = -1;
            // Vertical lists pass the inverted direction, so upward motion counts like leftward
            // motion in a horizontal list.
            if (isVertical)
                ChangeTimeIndex(ref dataIndex, index, !isPositive);  //如果是垂直则相反
            else
                ChangeTimeIndex(ref dataIndex, index, isPositive);
            onUnitChange?.Invoke(mUnits[index], mDatas[dataIndex]);
		}

        private void ChangeTimeIndex(ref int dataIndex, int index, bool isPositive)
        {
            if (isPositive)
            {
                // Only the two end units move the wrap counters; the ring offset changes on every
                // wrap.
                if (index == 0){
                    mRightTimes = --mRightTimes < 0 ? mDatas.Length - 1 : mRightTimes;
                }
                else if(index == mUnits.Length - 1){
                    mLeftTimes = --mLeftTimes < 0 ? mDatas.Length - 1 : mLeftTimes;
                }
                mStartLeftIndex--;
                if (mStartLeftIndex < 0)
                {
                    mStartLeftIndex = mUnits.Length - 1;
                }
                // Example: 5 units, 12 data items, mLeftTimes 1 and index 4 give (4 + 5*1) % 12 =
                // 9.
                dataIndex = (index + mUnits.Length * mLeftTimes) % mDatas.Length;
            }
            else
            {
				if (index == mUnits.Length - 1){
					mLeftTimes = ++mLeftTimes % mDatas.Length;
				}
				else if(index == 0){
					// Prefix increment, then modulo; with 12 data items the starting value 12
					// becomes 13 % 12 = 1, so unit 0 then gets data index (0 + 5*1) % 12 = 5.
					mRightTimes = ++mRightTimes% mDatas.Length;
				}
                dataIndex = (index + mUnits.Length * mRightTimes) % mDatas.Length;
                mStartLeftIndex = ++mStartLeftIndex % mUnits.Length;
            }
        }

        protected override void UpdateItems(int t)
        {
            if(mIsDestroyed)
                return;
            if (IsClickSlide && mIsClickMoving)     // Click move to the item center
            {
                // The flag is true when the target unit lies on the negative side, so units travel
                // toward positive.
                AutoBackMove(Time.deltaTime, Mathf.Sign(mBackOffset) < 0);
                // Progress is elapsed time over the duration picked for this distance; the move
                // ends when it reaches 1.
                if (mTimeCounter / m_ClickMoveTime[GetCurveLineIndex()] >= 1.0f)
                {
                    mIsUpdating = false;
                    mIsClickMoving = false;
                    for (int i = 0; i < mUnits.Length; ++i)
                    {
                        mUnits[i].CanRaycast = true;
                    }
                    // Recomputing also resets every RecordPoint and mMiddleIndex to the settled
                    // layout.
                    CaculateMiddleIndex();
                    onChange?.Invoke(mMiddleIndex);
                    onStop?.Invoke();
                }
            }
            else
            {
                float deltaPerFrame = 0;
                bool isStop = true;
                if (mAcceleration > 0 )
                {
                    // Travel per frame is deltaTime times speed times direction times 100.
                    deltaPerFrame = Time.deltaTime * mAcceleration * mDir * 100;
                    AutoSliding(deltaPerFrame);
                    isStop = false;
                }
                if (isStop)         // Detection end
                {
                    // The counter grows by twice mBackOffset per second and the move ends when it
                    // equals mBackOffset, so settling takes about half a second for any distance;
                    // an offset of 40 grows 80 per second.
                    deltaPerFrame = Time.deltaTime * mBackOffset * 2;
                    AutoBackMove(deltaPerFrame, deltaPerFrame > 0);
                    // A zero offset ends at once, because 0/0 is NaN and fails the first
                    // comparison.
                    if (mTimeCounter / mBackOffset >= 1.0f || mBackOffset == 0)
                    {
                        mIsUpdating = false;
                        for (int i = 0; i < mUnits.Length; ++i)
                        {
                            mUnits[i].CanRaycast = true;
                        }
                        CaculateMiddleIndex();
                        onChange?.Invoke(mMiddleIndex);
                        onStop?.Invoke();
                        // Taps count as click events again only after this settle, not after the
                        // tap-to-centre path.
                        mIsClickEvent = true;
                    }
                }
                mTotalSlideLength += deltaPerFrame;
            }
            onSliding?.Invoke(mUnits);
        }

        void AutoSliding(float offset)
        {
            if(mIsDestroyed)
                return;
            SlideMove(offset);
        }

        void SlideMove(float offset)
        {
            // Speed falls by a fixed 0.4 per call, i.e. per frame, whatever the frame time.
            mAcceleration -= 0.4f;
            for (int i = 0; i < mUnits.Length; ++i)
            {
                mUnits[i][isVertical] =  mUnits[i][isVertical] + offset;
                bool isChange = false;
                bool isPositive = offset > 0;
                if (isPositive && mUnits[i][isVertical] > mChangeLength || !isPositive && mUnits[i][isVertical] < -mChangeLength)
                    isChange = true;
                if (isChange)
                {
                    if (isPositive)
                        mUnits[i][isVertical] -=  (2 * mHalfLength + mDeltOffset) ;
                    else
                        mUnits[i][isVertical] +=(2 * mHalfLength + mDeltOffset) ;
                    // The remainder keeps the coordinate within one cycle; C# float remainder
                    // keeps the sign of the coordinate.
                    mUnits[i][isVertical] %= 2 * mHalfLength + mDeltOffset;
                    mUnits[i].UpdateState(i, isPositive);
                    UpdateUnitState(i, isPositive);
                }
            }
            // On stopping, the nearest unit's coordinate is negated, giving the distance the
            // settle must travel to bring it to 0.
            if (mAcceleration <= 0)      //加速度小于0表示停止滚动
            {
                mAcceleration =0;
                CaculateMiddleIndex();
                mBackOffset *= -1;
            }
        }

        //计算所追踪的v
        void CaculateMiddleIndex()
        {
            mBackOffset = mUnits[0][isVertical];
            mMiddleIndex = 0;
            for (int i = 0; i < mUnits.Length; i++)
            {
                // Ties keep the lower index, since only a strictly smaller distance replaces the
                // current one.
                if (i > 0 && Mathf.Abs(mUnits[i][isVertical]) < Mathf.Abs(mBackOffset))
                {
                    mBackOffset = mUnits[i][isVertical];
                    mMiddleIndex = i;
                }
                // RecordPoints are refreshed so AutoBackMove measures from the stopped layout.
                mUnits[i].RecordPoint = mUnits[i][isVertical];
            }
        }


        void AutoBackMove(float offset, bool isPositive)
        {
            // The counter is advanced before use, so the first frame already moves part of the
            // way.
            mTimeCounter += offset;
            for (int i = 0; i < mUnits.Length; ++i)
            {
                // Positions are rebuilt from RecordPoint each frame, so rounding does not build
                // up.
                mUnits[i][isVertical] = mUnits[i].RecordPoint + GetItemMovedDistance();
                bool isChange = false;
                if (isPositive && mUnits[i][isVertical] > mChangeLength || !isPositive && mUnits[i][isVertical] < -mChangeLength)
                    isChange = true;
                if (isChange)
                {
                    if (isPositive)
                        mUnits[i].RecordPoint -= 2 * mHalfLength + mDeltOffset;
                    else
                        mUnits[i].RecordPoint += 2 * mHalfLength + mDeltOffset;
                    mUnits[i].RecordPoint %= 2 * mHalfLength + mDeltOffset;
                    mUnits[i].UpdateState(i, isPositive);
                    UpdateUnitState(i, isPositive);
                }
            }
        }

        float GetItemMovedDistance()
        {
            if (IsClickSlide && mIsClickMoving) {
				int curveLineIndex = GetCurveLineIndex();
				// A curve value of 1 shifts every unit by -mBackOffset, placing the tapped unit at
				// 0.
				return -mBackOffset * GetCurveLineValue(mTimeCounter / m_ClickMoveTime[curveLineIndex], curveLineIndex);
            }
            // Mathf.Lerp clamps its factor to 0..1, so a counter that overshoots cannot carry
            // units past the target.
            return Mathf.Lerp(0, mBackOffset, mTimeCounter / mBackOffset);
        }
		float GetCurveLineValue(float x, int curveIndex = 0) {
			return m_ClickMoveLines[curveIndex].Evaluate(x);
		}

		int GetCurveLineIndex() {
			// Example: spacing 100 picks curve 1 for offsets beyond 110, i.e. units more than one
			// slot away, and curve 0 for neighbours.
			if (Mathf.Abs(mBackOffset) > 1.1f * mDeltOffset) {
				return 1;
			}
			return 0;
		}

        /// <summary>
        /// InitItems compares only with Vertical, so Horizontal and Plane both lay out and scroll
        /// along x.
        /// </summary>
        private enum ScrollDirect
        {
            Vertical = 0,
            Horizontal = 1,
            Plane = 2,
        }
    }
}
