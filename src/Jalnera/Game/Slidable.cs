/*
 * Turns raw touch input into slide callbacks for a RectTransform view. Each Update picks the first
 * touch over the rect, follows one finger id, and calls BeginSlide once that finger moves more
 * than one pixel in a frame, Sliding on later moves, and EndSlide through ResetSlide when the
 * touch leaves, lifts, changes finger, nears a screen edge or is forbidden. After EndSlide,
 * mIsUpdating makes UpdateItems run each frame until the subclass clears it. InitSlider must run
 * first, since the hit tests use the rect and camera it caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game {
    using Jalnera.Framework.UI;

    /// <summary>
    /// 可滑动事件封装对象基类
    /// </summary>
    public abstract class Slidable : MonoBehaviour, ISlidable {

        private RectTransform mRectTrans;
        private Vector2 mTmpPos;
        private float mTimeCount;
        private Camera mEventCamera;
        private bool mIsStartTimer;

        protected bool mIsUpdating;

        protected bool mForbiddenSlide;
        /// <summary>
        /// Set by a tap and never cleared in this class; while true, moves and taps are ignored, so
        /// a subclass has to clear it.
        /// </summary>
        protected bool mIsClickMoving;
        private bool mIsDestroyed;

        /// <summary>
        /// -1 means no finger is followed; it returns to -1 once all touches lift.
        /// </summary>
        private int mTouchId = -1;

        /// <summary>
        /// True from BeginSlide until ResetSlide, so EndSlide fires once per slide.
        /// </summary>
        private bool mIsBeginTouch;

        public abstract void BeginSlide(Vector2 uipos, Vector2 delta);

        public abstract void EndSlide(Vector2 uipos, Vector2 delta);

        public abstract void Sliding(Vector2 uipos, Vector2 delta);

        public bool IsForbiddenSlide {
            get { return mForbiddenSlide; }
            set { mForbiddenSlide = value; }
        }


        /// <summary>
        /// Seconds since BeginSlide; counting stops at ResetSlide but the value is kept until the
        /// next BeginSlide.
        /// </summary>
        protected float SlideTimeOnScreen {
            get { return mTimeCount; }
        }

        protected virtual bool IsClickSlide {
            get { return false; }
        }

        protected virtual void Purge() {

        }

        /// <summary>
        /// ResetSlide reads position and delta from this stored touch, so after all touches lift it
        /// uses the last one seen.
        /// </summary>
        Touch mCurrent;

        private void Update() {
            if (mIsDestroyed) { return; }
            if (Input.touchCount > 0) {
                //检查是否具有触摸坐标位于当前元素身上的触摸对象
                bool inView = false;
                for(int i = 0; i < Input.touchCount; i++) {
                    if (IsViewContainPoint(Input.GetTouch(i).position)) {
                        mCurrent = Input.GetTouch(i);
                        inView = true;
                        break;
                    }
                }
                //无作用于当前元素的触摸对象，则追踪当前元素的滑动行为为结束且状态回归到未被选中状态
                if (!inView) {
                    if (mIsBeginTouch) ResetSlide();
                    if (mIsUpdating) UpdateItems(0);
                    return;
                }
				//两次触摸到不同的触控点
				if (mTouchId !=mCurrent.fingerId) {
					// A new finger, including the first touch after none, ends any slide of the
					// previous finger, and this frame only records its id, so its movement is not
					// applied.
					if (mTouchId >=0 && mIsBeginTouch)
						ResetSlide();
					mTouchId = mCurrent.fingerId;
					return;
				}
                //按住元素处于屏幕边缘并位于可视范围之外则取消滑动
                if (mCurrent.position.x < 1 || mCurrent.position.x > Screen.width - 1) {
                    // Only x is tested: a touch within one pixel of the left or right screen edge
                    // ends the slide.
                    if (mIsBeginTouch) ResetSlide();
                    return;
                }
                // A squared length above 1: a delta of (1,1) counts as movement, (1,0) does not.
                if (mCurrent.deltaPosition.sqrMagnitude > 1) {
                    if (mForbiddenSlide) {
                        if (mIsBeginTouch) ResetSlide();
                        return;
                    }
                    //当前元素可响应预览移动行为，且本次touch作用域在本元素身上，则进入滑动状态
                    if (mIsClickMoving) return;
                    // The base hit test returns false, so a subclass must override it for any
                    // slide to begin.
                    if (!IsTouchedViewOrChild(mCurrent.position)) return;
                    //计算元素作用域内的UI坐标
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTrans, 
                        mCurrent.position, mEventCamera, out mTmpPos);
                   //若当前次touch开始状态无活跃中的可追踪的touch对象，则使其追踪此次本具有touch输入状态的对象并计数
                    if (!mIsBeginTouch) {
						mTimeCount = 0;
						mIsBeginTouch = true;
                        mIsStartTimer = true;
                        mIsUpdating = false;
                        BeginSlide(mTmpPos, mCurrent.deltaPosition);
                    }
                    else
                        //存在追踪中的touch对象，则滑动行为继续
                        Sliding(mTmpPos, mCurrent.deltaPosition);
                }
                else {
                    //非滑动状态
                    //组件允许响应单点事件且本次touch位于作用区域内，则进入单击行为，并计数
                    if (!mForbiddenSlide && IsClickSlide && IsTouchedViewOrChild(mCurrent.position, false) && !mIsClickMoving && !mIsBeginTouch) {
                        if (mCurrent.phase == TouchPhase.Ended) {
                            // The ResetSlide that follows also calls EndSlide and starts
                            // UpdateItems, though no BeginSlide preceded this tap.
                            mIsClickMoving = true;
                            SlideClick(mCurrent.position);
                            //单击行为不同状态更新于此，注意此时mIsClickMoving未重置状态
                            ResetSlide();
                        }
                    }
                }
            }
			else {
                mTouchId = -1;
                if (mIsBeginTouch) ResetSlide();
            }
            if (mIsStartTimer) {
                mTimeCount += Time.deltaTime;
            }
            // The out-of-view branch above calls UpdateItems itself before returning, so it runs
            // once per frame either way.
            if (mIsUpdating) UpdateItems(0);
        }


        /// <summary>
        /// 当前touch最后时刻输入范围内是否作用于此元素
        /// </summary>
        private bool IsViewContainPoint(Vector2 pos) {
            return RectTransformUtility.RectangleContainsScreenPoint(mRectTrans, pos, mEventCamera);
        }

        private void ResetSlide() {
            mIsBeginTouch = false;
            mIsStartTimer = false;
            mIsUpdating = true;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTrans, 
                mCurrent.position, mEventCamera, out mTmpPos);
            EndSlide(mTmpPos, mCurrent.deltaPosition);
        }

        private void OnDestroy() {
            mIsDestroyed = true;
            Purge();
        }



        /// <summary>
        /// Only caches the rect and camera; the units, data and loop flag are not used here.
        /// </summary>
        public virtual void InitSlider(ref ISlideUnit[] units, ISlideData[] datas = null, bool isloop=false) {
            mRectTrans = this.transform as RectTransform;
            mEventCamera = UIService<UIManager>.Instance.UIEventCamera;

        }


        /// <summary>
        /// 子类实现。判断作用域是否在目标元素满区域内
        /// </summary>
        protected virtual bool IsTouchedViewOrChild(Vector2 pos, bool isContainView = true) { return false; }

        /// <summary>
        /// 子类实现。当灵敏度超出设定的阀值，判定为点击范围内的有效点击，会直接响应此回调
        /// </summary>
        protected virtual void SlideClick(Vector2 uipos) { }


        /// <summary>
        /// 继续UpdateItems(0)，每帧自动调用
        /// </summary>
        protected virtual void UpdateItems(int t) { }
    }

}
