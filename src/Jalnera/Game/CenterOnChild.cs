/*
 * Turns a horizontal ScrollRect into a paged swipe viewer. When the primary mouse button is
 * released, it compares the scrollbar value with the last settled page value. It then moves a page
 * right, moves a page left, or snaps back, tweening the scrollbar with DOTween. This check is
 * skipped while the last right-move tween is still active. Indicator images switch between
 * m_MaxSprite for the current page and m_MinSprite for the page just left. A right move that
 * settles above limitForScrollComplete stores a PlayerPrefs flag, dispatches the logo-finish
 * notice and destroys the object. ScrollShowerUISetting holds the tuning values, and its Offset is
 * the swipe threshold.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 滑动规则配置
    /// 这里的百分比都是假设运营拍的图是横向的，大屏手机可能滑动会有些不同
    /// </summary>
    [System.Serializable]
    public struct ScrollShowerUISetting
    {
        /// <summary>
        /// 在os设定中希望左滑指令的滑动开始位置的比例，以及所有限制比例设定，最终使用单位为比例
        /// </summary>
        [TooltipAttribute("Set 0.025 if empty")]
        [Range(0.01f, 0.1f)]
        public float moveValueRatio;

        /// <summary>
        /// 滑动条滚动比例的增减跨度
        /// </summary>
        [TooltipAttribute("Set 0.25 if empty")]
        [Range(0.1f, 1f)]
        public float moveValue;

        /// <summary>
        /// Duration in seconds of every scrollbar tween.
        /// </summary>
        [TooltipAttribute("Set 0.25 if empty")]
        [Range(0.1f, 1f)]
        public float moveTime;

        /// <summary>
        /// 当前进度大于该值时完成滑动并关闭动画
        /// </summary>
        [TooltipAttribute("Set 0.9 if empty")]
        public float limitForScrollComplete;

        /// <summary>
        /// 根据滑动条限制的最大比例下，当前被激发的滑动由左侧界限滚动到右侧界限终点点位临界比例
        /// </summary>
        [TooltipAttribute("Set 0.99 if empty")]
        public float borderToScrollBarValueRangeMax;

        /// <summary>
        /// 滑动条比例值范围值,假设运营拍的图是垂直的，也要转化为横向的
        /// x小于y，x的最小值只能为0
        /// </summary>
        [TooltipAttribute("Set [0, 1] if empty")]
        public Vector2 scrollBarValueRange;

        /// <summary>
        /// Swipe threshold in scrollbar units; for example, moveValue 0.25 × moveValueRatio 0.025 =
        /// 0.00625.
        /// </summary>
        public float Offset { get { return this.moveValue * moveValueRatio; } }

        /// <summary>
        /// Filled in Start from the indicator image count and used to clamp the page index.
        /// </summary>
        public int ImageCount { get; set; }
    }

    /// <summary>
    /// Needs a ScrollRect with a horizontal scrollbar on the same GameObject; both are read in
    /// Awake.
    /// </summary>
    public class CenterOnChild : MonoBehaviour
    {
        [SerializeField]
        GridLayoutGroup m_GridLayoutGroup;

        [SerializeField]
        Sprite m_MinSprite;

        [SerializeField]
        Sprite m_MaxSprite;

        [SerializeField]
        Image[] m_LunBoImages;

        [SerializeField]
        ScrollShowerUISetting m_UISetting;

        /// <summary>
        /// Current page index, kept within 0 to ImageCount - 1.
        /// </summary>
        int mScrollIndex;
        /// <summary>
        /// Scrollbar value of the current page; it is both the tween target and the baseline for
        /// swipe detection.
        /// </summary>
        float mScrollbarValue;
        float mCurOffset;
        /// <summary>
        /// Copy of the threshold taken in Awake, so later edits to m_UISetting do not change it.
        /// </summary>
        double mOffset;
        ScrollRect mScrollView;
        /// <summary>
        /// Only right moves store their tween here; that tween blocks input in Update and carries
        /// the ClosePage callback.
        /// </summary>
        TweenerCore<float, float, FloatOptions> mTween;
        Image mImageTemp;
        Scrollbar mScrollBar;

        void Awake()
        {
            mOffset = m_UISetting.Offset;
            mScrollView = GetComponent<ScrollRect>();
            mScrollBar = mScrollView.horizontalScrollbar;
        }

        void OnDestroy()
        {
            mTween?.Kill();
            mTween = null;
            mScrollView = null;
            mImageTemp = null;
            mScrollBar = null;
        }

        void Start()
        {
            m_UISetting.ImageCount = m_LunBoImages.Length;
            // Each grid cell takes the UI root's size, so one page fills the screen.
            m_GridLayoutGroup.cellSize = (UIService<UIManager>.Instance.UIRootTransform as RectTransform).sizeDelta;
        }

        void Update()
        {
            if(Input.GetMouseButtonUp(0) && !(mTween != null && mTween.IsActive()))
            {
                // For example, settled at 0.25 and released at 0.30 gives 0.05, which is above
                // 0.00625, so the view pages right.
                mCurOffset = mScrollBar.value - mScrollbarValue;
                if (mCurOffset > mOffset)
                {
                    ScrollToRight();
                }
                else if (mCurOffset < -mOffset)
                {
                    ScrollToLeft();
                }
                else
                {
                    ScrollDefault();
                }
            }
        }

        void ScrollDefault()
        {
            // Only the lower bound of the range is enforced when snapping back.
            var minX = m_UISetting.scrollBarValueRange.x;
            if (mScrollbarValue < minX)
            {
                mScrollbarValue = minX;
            }
            // This tween is not stored, so it does not block the next release.
            DOTween.To(GetScrollViewHBarValue, SetScrollViewHBarValue, mScrollbarValue, m_UISetting.moveTime);
        }

        void ScrollToLeft()
        {
            // For example, 0.5 - 0.25 = 0.25; the floor applied is 0, not scrollBarValueRange.x.
            mScrollbarValue -= m_UISetting.moveValue;
            mScrollbarValue = Mathf.Max(0, mScrollbarValue);
            // Passing 1 decrements the page index.
            UpdateBorderImagesContent(1);
            DOTween.To(GetScrollViewHBarValue, SetScrollViewHBarValue, mScrollbarValue, m_UISetting.moveTime);
        }

        void ScrollToRight()
        {
            mScrollbarValue += m_UISetting.moveValue;
            // For example, 0.75 + 0.25 = 1.0 exceeds 0.99, so the value snaps to the range maximum
            // and the last page lands exactly.
            if (mScrollbarValue > m_UISetting.borderToScrollBarValueRangeMax)
            {
                mScrollbarValue = m_UISetting.scrollBarValueRange.y;
            }
            UpdateBorderImagesContent(-1);
            mTween = DOTween.To(GetScrollViewHBarValue, SetScrollViewHBarValue, mScrollbarValue, m_UISetting.moveTime);
            // ClosePage runs after every right move but acts only beyond the completion limit.
            mTween.OnComplete(ClosePage);
        }

        /// <summary>
        /// A positive argument (left move) decrements the index, a negative one (right move)
        /// increments it, and zero changes nothing. The new page gets m_MaxSprite and the page at
        /// index + nextAddition, the one just left, gets m_MinSprite. For example, moving right
        /// from page 1 gives index 2: image 2 gets max and image 1 gets min.
        /// </summary>
        void UpdateBorderImagesContent(int nextAddition)
        {
            if(nextAddition > 0)
            {
                mScrollIndex--;
            }
            else if(nextAddition < 0)
            {
                mScrollIndex++;
            }
            else
            {
                return;
            }
            mScrollIndex = Mathf.Min(mScrollIndex, m_UISetting.ImageCount - 1);
            mScrollIndex = Mathf.Max(0, mScrollIndex);
            mImageTemp = m_LunBoImages[mScrollIndex];
            mImageTemp.sprite = m_MaxSprite;
            mImageTemp = m_LunBoImages[mScrollIndex + nextAddition];
            mImageTemp.sprite = m_MinSprite;
        }

        void ClosePage()
        {
            // For example, with a limit of 0.9, a settled value of 1 closes the page.
            if (mScrollbarValue > m_UISetting.limitForScrollComplete)
            {
                PlayerPrefs.SetInt("is_new_app", 1);
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGO_FINISH);
                // Runs from inside the tween's completion callback.
                DestroyImmediate(gameObject);
            }
        }

        #region CALLBACK METHODS
        /// <summary>
        /// Getter and setter pair through which DOTween.To reads and drives the scrollbar value.
        /// </summary>
        float GetScrollViewHBarValue()
        {   
            return mScrollBar.value;
        }

        void SetScrollViewHBarValue(float value)
        {
            mScrollBar.value = value;
        }
        #endregion
    }
}
