/*
 * Arranges a fixed set of units evenly along one axis of a viewport and scrolls them by touch,
 * recycling each unit that passes one end to the other end so a few units can cycle through a
 * longer data list. InitSlider lays out the units and derives the spacing and wrap threshold; the
 * Slidable base then drives BeginSlide, Sliding and EndSlide, after which UpdateItems runs each
 * frame, first coasting on a decaying speed and then easing the unit nearest the centre to zero.
 * Every wrap calls the unit's UpdateState and UpdateUnitState, which picks a data item through the
 * mLeftTimes and mRightTimes counters and reports it through onUnitChange. SlideUnit implements
 * the unit as a MonoBehaviour, moved through its one-axis indexer and RecordPoint baseline.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
namespace Jalnera.Game {
    using Framework.Tools;
    using Framework.Managers;
    using Framework.UI;

    /// <summary>
    /// 可滑动视图组件
    /// </summary>
    public sealed class SlideView : Slidable {

        /// <summary>
        /// 垂直滚动，水平滚动，水平垂直滚动
        /// </summary>
        private enum ScrollDirect { Vertical, Horizontal, Plane }

        [SerializeField] private RectTransform m_Viewport;
        /// <summary>
        /// Only Vertical is treated as vertical; Horizontal and Plane both move along x.
        /// </summary>
        [SerializeField] private ScrollDirect m_ScrollDirection;

        /// <summary>
        /// 设计为闭合滚动结构
        /// </summary>
        [SerializeField] private bool m_IsClose = true;

        /// <summary>
        /// 滑动最大速度
        /// </summary>
        [Range(20, 80)]
        [SerializeField] private float m_MaxAcceleration = 20;

        /// <summary>
        /// Sign of the release velocity from EndSlide; Mathf.Sign returns 1 for zero.
        /// </summary>
        private float mDir;
        /// <summary>
        /// Offset that brings the unit nearest the centre to 0, set when coasting stops.
        /// </summary>
        private float mBackOffset;

        /// <summary>
        /// 滑动元素间隔
        /// </summary>
        private float mDeltOffset;

        /// <summary>
        /// 滑动结束位置偏移
        /// </summary>
        private float mChangeLength;

        /// <summary>
        /// 整个滑动对象半宽范围
        /// </summary>
        private float mHalfLength;

        /// <summary>
        /// 滑动完成时间
        /// </summary>
        private float mSlideTime;

        /// <summary>
        /// 滑动状态结束倒数时
        /// </summary>
        private float mTimeCounter;
        /// <summary>
        /// 滑动加速度
        /// </summary>
        private float mAcceleration;

        /// <summary>
        /// 滑动过程中的总距离
        /// </summary>
        private float mTotalSlideLength;

        //是否销毁运行状态中的该实例
        private bool misDestroyed;

        //是否是垂直滑动方向
        private bool isVertical;

        /// <summary>
        /// 是否加载指向childs的空间
        /// </summary>
        private bool hasItemsContainer;

        /// <summary>
        /// 本次滑动趋向是否与上次相同
        /// </summary>
        private bool mIsSameDir;

        //第一次滑动
        private bool mIsFirstSlide;

        //最左项数据项索引
        private int mLeftTimes;
        //最右项数据项索引
        private int mRightTimes;
        //滑动过程中第一个Item的索引
        private int mStartLeftIndex;
        //中间索引
        private int mMiddleIndex;


        //滑动开始作用坐标
        private Vector2 mStarPos;

        //临时坐标
        private Vector2 mTmpPosition;

        //可滑动元素
        private ISlideUnit[] mUnits;

        //滑动数据项
        private ISlideData[] mDatas;

        /// <summary>
        /// 滑动列表停止滑动回调
        /// </summary>
        public event UnityAction onStop;

        /// <summary>
        /// 滑动元素中间范围索引回调
        /// </summary>
        public event UnityAction<int> onChange;

        /// <summary>
        /// 切换到下个目标回调
        /// </summary>
        public event UnityAction<int, bool> onItemChange;

        /// <summary>
        /// 开始滑动回调
        /// </summary>
        public event UnityAction<ISlideUnit[]> onBeginSlide;

        /// <summary>
        /// 正在滑动回调
        /// </summary>
        public event UnityAction<ISlideUnit[]> onSliding;

        /// <summary>
        /// 滑动结束回调
        /// </summary>
        public event UnityAction<ISlideUnit[]> onEndSlide;

        /// <summary>
        /// 滑动元素索引变化回调
        /// </summary>
        public event UnityAction<ISlideUnit, ISlideData> onUnitChange;

        /// <summary>
        /// Sets misDestroyed so Sliding, UpdateUnitState and UpdateItems return at once, then hands
        /// the arrays to Utils.Reclaim and drops every subscriber and the viewport reference.
        /// </summary>
        protected override void Purge() {
            base.Purge();
            misDestroyed = true;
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

        /// <summary>
        /// 设置元素间隔大小
        /// </summary>
        public float UnitSpace {
            get { return mDeltOffset; }
            // Setting this after InitSlider changes the wrap distance used by later wraps but not
            // mChangeLength or current positions.
            set { mDeltOffset = value; }
        }

        /// <summary>
        /// 获取滑动范围内的大小
        /// </summary>
        public Vector2 ViewSize {
            get { return m_Viewport.sizeDelta; }
        }

        /// <summary>
        /// 获取滑动容器内元素数量
        /// </summary>
        public int ItemCount {
            // Both counts need InitSlider first, and DataCount also needs non-null data.
            get { return mUnits.Length; }
        }

        /// <summary>
        /// 获取滑动容器内展示数据项数量
        /// </summary>
        public int DataCount {
            get { return mDatas.Length; }
        }

        /// <summary>
        /// 垂直滑动框中的中间元素偏移向左方向处进行索引
        /// </summary>
        /// <param name="index"> 依次递增的index索引值 index=0为相对于中间元素左侧第一项</param>
        /// <returns>可滑动元素对象</returns>
        public T Left<T>(int index) where T : ISlideUnit {
            if (index < 0 || index >= mUnits.Length) { return default(T); }
            // Ring access offset by mStartLeftIndex, which ChangeTimeIndex rotates on each wrap:
            // with 5 units and mStartLeftIndex 1, Left(4) returns mUnits[0].
            return (T)mUnits[(index + mStartLeftIndex) % mUnits.Length];
        }

        /// <summary>
        /// 垂直滑动框中的中间元素偏移向右方向处进行索引
        /// </summary>
        /// <param name="index"> 依次递增的index索引值 index=0为相对于中间元素右侧第一项</param>
        /// <returns>可滑动元素对象</returns>
        public T Right<T>(int index) where T : ISlideUnit {
            if (index < 0 || index >= mUnits.Length) { return default(T); }
            // Counts back from the end: Right(0) is Left(n-1).
            return Left<T>(mUnits.Length - 1 - index);
        }

        public override void InitSlider(ref ISlideUnit[] units, ISlideData[] datas = null, bool isloop=false) {
            base.InitSlider(ref units,datas);
            InitItems(units, datas);
        }
        /// <summary>
        /// 初始化滚动列表
        /// </summary>
        /// <param name="units">元素</param>
        /// <param name="datas">数据</param>
        private void InitItems(ISlideUnit[] units, ISlideData[] datas) {
            mUnits = units;
            mDatas = datas;
            mIsFirstSlide = true;
            isVertical = m_ScrollDirection == ScrollDirect.Vertical;
            // The middle index starts at n/2 and is replaced when a snap picks the unit nearest
            // the centre.
            mMiddleIndex = mUnits.Length / 2;
            mHalfLength = (isVertical ? m_Viewport.rect.height : m_Viewport.rect.width) / 2;
            // Spacing spreads the units across the full viewport length, so at least two units are
            // expected, since it divides by n-1.
            mDeltOffset = (mHalfLength * 2) / (mUnits.Length - 1);

            for (int i = 0; i < mUnits.Length; i++) {
                mUnits[i].Parent = transform;
                // Vertical places unit 0 at the top (+half) going down; horizontal places it at
                // the left (-half) going right.
                mUnits[i].Position2D = isVertical ? new Vector2(0, mHalfLength - i * mDeltOffset) :
                    new Vector2(-mHalfLength + i * mDeltOffset, 0);
            }
            // A unit is recycled once its centre passes this distance from the middle. Example: a
            // viewport 400 wide with 5 units 80 wide gives half 200, spacing 100, positions -200
            // to 200, threshold 200 + 100 - 40 = 260 and wrap distance 2 × 200 + 100 = 500.
            mChangeLength = mHalfLength + mDeltOffset - (isVertical ? mUnits[0].Size.y : mUnits[0].Size.x) / 2;

            // Subscribers added before InitSlider see the initial layout.
            if (onSliding != null) {
                onSliding(mUnits);
            }
            // The data counters start at the data length, left for vertical and right for
            // horizontal; ChangeTimeIndex brings them into range modulo the data length.
            if (mDatas != null && mDatas.Length > 0) {
                if (isVertical) {
                    mLeftTimes = mDatas.Length;
                }
                else
                    mRightTimes = mDatas.Length;
            }
        }


        public void ChangeStart(int dataIndex) {

        }

        protected override bool IsTouchedViewOrChild(Vector2 pos, bool isContainParent = true) {
            List<RaycastResult> ret = new List<RaycastResult>();
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = pos;
            EventSystem.current.RaycastAll(eventData, ret);
            // True when the topmost raycast hit is this object, or when any unit's ContainPoint
            // accepts the point.
            if (ret.Count > 0) {
                if (gameObject == ret[0].gameObject)
                    return true;
                for (int i = 0; i < mUnits.Length; i++) {
                    if (mUnits[i].ContainPoint(pos))
                        return true;
                }
            }
            return false;
        }

        public override void BeginSlide(Vector2 uipos, Vector2 delta) {
            mStarPos = uipos;
            mTimeCounter = 0;
            //关闭所有必要元素的raycast，作用交还给滑动框
            for (int i = 0; i < mUnits.Length; i++) {
                // Snapshots each position as the baseline that Sliding adds the drag offset to,
                // and turns off unit Selectables so child controls do not react during the drag.
                mUnits[i].RecordPoint = mUnits[i][isVertical];
                mUnits[i].CanRaycast = false;
            }
            if (onBeginSlide != null) {
                onBeginSlide(mUnits);
            }
        }

        public override void Sliding(Vector2 uipos, Vector2 delta) {
            if (misDestroyed) return;
            // Offset from where the slide began, in the view's local coordinates.
            uipos -= mStarPos;
            mTotalSlideLength = isVertical ? uipos.y : uipos.x;

            for (int i = 0; i < mUnits.Length; i++) {
                bool isHaveToChange = false;//本次元素索引交换
                // Direction comes from this frame's delta, so reversing mid-drag wraps units at
                // the opposite end.
                bool isFord_delta = (isVertical ? delta.y : delta.x) > 0;
                // The test reads last frame's position; the wrap shifts RecordPoint, so the
                // position set below already lands at the far end.
                if ((isFord_delta && mUnits[i][isVertical] > mChangeLength)
                    || (!isFord_delta && mUnits[i][isVertical] < -mChangeLength))
                    isHaveToChange = true;
                if (isHaveToChange) {
                    ChangeItemPos(i, isFord_delta);
                }
                mUnits[i][isVertical] = (isVertical ? uipos.y : uipos.x)
                    + mUnits[i].RecordPoint;
            }
            if (onSliding != null) {
                onSliding(mUnits);
            }
        }

        /// <summary>
        /// 将越界元素移动到另一端并更新其状态
        /// </summary>
        private void ChangeItemPos(int index, bool isPositive) {
            // Shifting by the wrap distance keeps even spacing: in the 5-unit example, a unit with
            // baseline 200 dragged past 260 gets baseline -300, placing it 100 left of the unit
            // that started at -200.
            if (isPositive)
                mUnits[index].RecordPoint -= 2 * mHalfLength + mDeltOffset;
            else
                mUnits[index].RecordPoint += 2 * mHalfLength + mDeltOffset;
            // The unit updates its own state first, then UpdateUnitState picks its data and raises
            // onUnitChange.
            mUnits[index].UpdateState(index, isPositive);
            UpdateUnitState(index, isPositive);
        }

        public override void EndSlide(Vector2 uipos, Vector2 delta) {
            // Average drag velocity over the whole slide divided by 50: dragging 300 units in 0.5
            // s gives 12, then kept within 0.04 and m_MaxAcceleration, with the sign stored in
            // mDir.
            Vector2 speed = (uipos - mStarPos) / SlideTimeOnScreen / 50f;
            mAcceleration = isVertical ? speed.y : speed.x;
            mDir = Mathf.Sign(mAcceleration);
            mAcceleration = Mathf.Min(m_MaxAcceleration, Mathf.Max(0.04f, Mathf.Abs(mAcceleration)));
            if (onEndSlide != null) {
                onEndSlide(mUnits);
            }
        }

        /// <summary>
        /// 更新目标滑动元素的数据为选中状态
        /// </summary>
        private void UpdateUnitState(int index, bool isPositive) {
            if (misDestroyed) return;
            int dataIndex;
            // Without data, units still report the wrap, with a null item.
            if (mDatas == null || mDatas.Length == 0) {
                if (null != onUnitChange) onUnitChange(mUnits[index], null);
                return;
            }
            else {
                dataIndex = -1;
                // Vertical passes the inverted flag, since its units are laid out from +y
                // downward, opposite to horizontal's left-to-right order.
                if (isVertical)
                    ChangeTimeIndex(ref dataIndex, index, !isPositive);
                else
                    ChangeTimeIndex(ref dataIndex, index, isPositive);
            }
            if (null != onUnitChange) onUnitChange(mUnits[index], mDatas[dataIndex]);
        }

        /// <summary>
        /// Each update leaves the changed counter in 0..data length-1 and rotates mStartLeftIndex
        /// one step, then maps the unit to index + n × counter modulo the data length. Example with
        /// 5 units, 12 items, horizontal: mRightTimes starts at 12; when unit 0 wraps with
        /// isPositive false it becomes 13 % 12 = 1 and dataIndex is 0 + 5 × 1 = 5.
        /// </summary>
        private void ChangeTimeIndex(ref int dataIndex, int index, bool isPositive) {
            if (isPositive) {
                if (index == 0) {
                    mRightTimes = --mRightTimes < 0 ? mDatas.Length - 1 : mRightTimes;
                }
                else if (index == mUnits.Length - 1) {
                    mLeftTimes = --mLeftTimes < 0 ? mDatas.Length - 1 : mLeftTimes;
                }
                mStartLeftIndex--;
                if (mStartLeftIndex < 0) mStartLeftIndex = mUnits.Length - 1;
                dataIndex = (index) + mUnits.Length * mLeftTimes;
            }
            else {
                if (index == mUnits.Length - 1) {
                    mLeftTimes = ++mLeftTimes % mDatas.Length;
                }
                else if (index == 0) {
                    mRightTimes = ++mRightTimes % mDatas.Length;
                }
                dataIndex = (index) + mUnits.Length * mRightTimes;
                mStartLeftIndex = ++mStartLeftIndex % mUnits.Length;
            }

            dataIndex %= mDatas.Length;

        }

        /// <summary>
        /// 简单的滑动实现
        /// </summary>
        protected override void UpdateItems(int t) {
            if (misDestroyed) return;
            float step = 0;
            // Coasting phase: speed drops by 0.5 each frame, so a release speed of 12 coasts for
            // 24 frames, the first step at 60 fps being about 0.0167 × 11.5 × 100 ≈ 19.
            if (mAcceleration > 0) {
                mAcceleration -= 0.5f;
                //100：经验系数
                step = Time.deltaTime * mAcceleration * mDir * 100f;

                for (int i = 0; i < mUnits.Length; i++) {
                    mUnits[i][isVertical] += step;
                    bool isHaveToChange = false;//本次元素索引交换
                    bool isFord = step > 0;
                    if ((isFord && mUnits[i][isVertical] > mChangeLength)
                        || (!isFord && mUnits[i][isVertical] < -mChangeLength))
                        isHaveToChange = true;
                    if (isHaveToChange) {
                        mUnits[i][isVertical] = isFord ?
                            mUnits[i][isVertical] - (2 * mHalfLength + mDeltOffset) :
                            mUnits[i][isVertical] + (2 * mHalfLength + mDeltOffset);
                        // The modulo keeps the coordinate within one wrap distance of zero,
                        // keeping the dividend's sign.
                        mUnits[i][isVertical] = mUnits[i][isVertical] % (2 * mHalfLength + mDeltOffset);

                        mUnits[i].UpdateState(i, isFord);
                        UpdateUnitState(i, isFord);
                    }
                }
                // When speed runs out, the unit closest to 0 becomes the middle; its negated
                // position is the snap offset and all current positions become baselines.
                if (mAcceleration <= 0.0) {
                    mAcceleration = 0;
                    mBackOffset = mUnits[0][isVertical];
                    mMiddleIndex = 0;
                    for (int i = 0; i < mUnits.Length; i++) {
                        if (i > 0 && Mathf.Abs(mUnits[i][isVertical]) < Mathf.Abs(mBackOffset)) {
                            mBackOffset = mUnits[i][isVertical];
                            mMiddleIndex = i;
                        }
                        mUnits[i].RecordPoint = mUnits[i][isVertical];
                    }
                    mBackOffset *= -1;
                }
            }
            else {
                // Snap phase: mTimeCounter and mBackOffset share a sign, so their ratio grows by 2
                // × deltaTime per frame and the snap takes about half a second whatever its
                // distance.
                step = Time.deltaTime * mBackOffset * 2;
                mTimeCounter += step;
                for (int i = 0; i < mUnits.Length; i++) {

                    // Lerp clamps the ratio, so the last frame lands exactly at RecordPoint +
                    // mBackOffset.
                    mUnits[i][isVertical] = mUnits[i].RecordPoint + Mathf.Lerp(0, mBackOffset, mTimeCounter / mBackOffset);
                    bool isHaveToChange = false;//本次元素索引交换
                    bool isFord = step > 0;
                    if ((isFord && mUnits[i][isVertical] > mChangeLength)
                        || (!isFord && mUnits[i][isVertical] < -mChangeLength))
                        isHaveToChange = true;
                    if (isHaveToChange) {
                        mUnits[i].RecordPoint = isFord ?
                            mUnits[i].RecordPoint - (2 * mHalfLength + mDeltOffset) :
                            mUnits[i].RecordPoint + (2 * mHalfLength + mDeltOffset);
                        mUnits[i].RecordPoint = mUnits[i].RecordPoint % (2 * mHalfLength + mDeltOffset);

                        mUnits[i].UpdateState(i, isFord);
                        UpdateUnitState(i, isFord);
                    }
                }
                // Ending the snap stops UpdateItems, re-enables unit Selectables and reports the
                // middle index, then the stop.
                if (mTimeCounter / mBackOffset >= 1f || mBackOffset == 0) {
                    mIsUpdating = false;
                    for (int i = 0; i < mUnits.Length; i++) {
                        mUnits[i].CanRaycast = true;
                    }
                    if (null != onChange) onChange(mMiddleIndex);
                    if (null != onStop) onStop();
                }
            }
            mTotalSlideLength += step;
            if (onSliding != null) {
                onSliding(mUnits);
            }
        }
    }

    /// <summary>
    /// 待滑动元素
    /// </summary>
    public class SlideUnit : MonoBehaviour, ISlideUnit {
        private RectTransform mRectTrans;
        private UnityEngine.UI.Selectable[] mGraphics;

        /// <summary>
        /// Must run before ContainPoint, Position2D or the indexer use the RectTransform; the
        /// Selectables are captured only at this moment.
        /// </summary>
        public virtual void Init() {
            mRectTrans = transform as RectTransform;
            mGraphics = GetComponentsInChildren<UnityEngine.UI.Selectable>();
        }

        public virtual void UpdateState(int index, bool isPositive) { }


        /// <summary>
        /// 当前元素是否作用于包含指定的屏幕坐标的UI区域
        /// </summary>
        public bool ContainPoint(Vector2 pos) {
            // A screen point counts only if it lies inside this rect and the topmost raycast hit
            // is this unit or one of its descendants.
            if (RectTransformUtility.RectangleContainsScreenPoint(mRectTrans, pos, UIService<UIManager>.Instance.UIEventCamera)) {
                List<RaycastResult> ret = new List<RaycastResult>();
                PointerEventData eventData = new PointerEventData(EventSystem.current);
                eventData.position = pos;
                EventSystem.current.RaycastAll(eventData, ret);
                if (ret.Count > 0)
                    return JudgeChildren(transform, ret[0].gameObject.transform);
            }
            return false;
        }

        /// <summary>
        /// 判断触发射线检测的对象是否属于调用方
        /// </summary>
        private bool JudgeChildren(Transform origin, Transform target) {
            // Depth-first search of origin's hierarchy for target.
            if (origin == target) {
                return true;
            }
            if (origin.childCount > 0) {
                for (int i = 0; i < origin.childCount; i++) {
                    var child = origin.GetChild(i);
                    if (child == target)
                        return true;
                    if (JudgeChildren(child, target))
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 是否响应raycast events
        /// </summary>
        public bool CanRaycast {
            // Toggles interactable on the captured Selectables rather than their raycast targets;
            // before Init it does nothing.
            set {
                if (mGraphics != null) {
                    for (int i = 0; i < mGraphics.Length; i++) {
                        mGraphics[i].interactable = value;
                    }
                }
            }
        }

        /// <summary>
        /// 元素对象是否可见
        /// </summary>
        public bool Visable {
            get { return this.gameObject.activeSelf; }
            set { this.gameObject.SetActive(value); }
        }
        /// <summary>
        /// 当前滑动元素是否处于点击选中状态
        /// </summary>
        public bool IsClick { get; set; }
        /// <summary>
        /// 获取相应RectTransform实例
        /// </summary>
        public RectTransform RectTrans { get { return mRectTrans; } }
        /// <summary>
        /// 获取/设置元素父节点
        /// </summary>
        public Transform Parent {
            get { return this.transform.parent; }
            // Passing false keeps the local layout values, so a Position2D set later is relative
            // to the new parent.
            set { this.transform.SetParent(value, false); }
        }
        /// <summary>
        /// 锚定坐标系设置
        /// </summary>
        public Vector2 Position2D {
            get { return mRectTrans.anchoredPosition; }
            set { mRectTrans.anchoredPosition = value; }
        }
        /// <summary>
        /// 当前元素对应的数据索引
        /// </summary>
        public int ItemDataIndex { get; set; }

        /// <summary>
        /// 水平/垂直索引运算
        /// </summary>
        public float this[bool isVertical] {
            // Reads or writes one axis of anchoredPosition, leaving the other axis unchanged.
            get {
                return isVertical ? Position2D.y : Position2D.x;
            }
            set {
                Vector2 v = Position2D;
                if (isVertical) {
                    v.y = value;
                }
                else {
                    v.x = value;
                }
                Position2D = v;
            }
        }

        /// <summary>
        /// 获取元素边界大小
        /// </summary>
        public Vector2 Size { get { return mRectTrans.rect.size; } }

        /// <summary>
        /// 元素在滑动列表中的原始坐标
        /// </summary>
        public float RecordPoint {  get; set; }
    }

}
