using Jalnera.Framework.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// Pages a horizontal ScrollRect of PageCout equal pages: moves to a page (sliding over
    /// m_TransitionTime or at once), snaps to the nearest page after a swipe, and when a page is
    /// reached tells its tabs panel and sends the page-refresh notice (-9000) with the page index.
    /// </summary>
    public class ScrollPageTool : MonoBehaviour, IEndDragHandler
    {
        #region Inspector Variables
        [SerializeField]
        private ScrollRect m_ScrollRect;

        [SerializeField]
        private float m_TransitionTime = 0.3f;
        #endregion

        /// <summary>
        /// While true, the next ChangePage goes to its page even when it is the current one.
        /// </summary>
        public bool isFirstTime = true;

        private ITabsPanel mTabsPanel;
        private float mFromPosition;
        private float mToPosition;
        private float mElapsed;

        public int PageCout { get; set; }

        public int CurrentIndex { get; private set; }

        public bool IsInTransition { get; private set; }

        public void InitPageTool()
        {
            mTabsPanel = GetComponentInParent<ITabsPanel>();
            CurrentIndex = 0;
            IsInTransition = false;
        }

        public void ChangePage(int index, bool isAnimated)
        {
            if (PageCout <= 0) {
                return;
            }
            index = Mathf.Clamp(index, 0, PageCout - 1);
            if (index == CurrentIndex && !isFirstTime && !IsInTransition) {
                return;
            }
            isFirstTime = false;
            CurrentIndex = index;
            mToPosition = PageCout > 1 ? (float)index / (PageCout - 1) : 0f;
            if (isAnimated && m_ScrollRect != null && m_TransitionTime > 0f) {
                mFromPosition = m_ScrollRect.horizontalNormalizedPosition;
                mElapsed = 0f;
                IsInTransition = true;
            }
            else {
                IsInTransition = false;
                if (m_ScrollRect != null) {
                    m_ScrollRect.horizontalNormalizedPosition = mToPosition;
                }
                OnPageReached();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_ScrollRect == null || PageCout <= 1) {
                return;
            }
            int nearest = Mathf.RoundToInt(m_ScrollRect.horizontalNormalizedPosition * (PageCout - 1));
            // A swipe that ends on the current page still slides back into place.
            IsInTransition = nearest == CurrentIndex;
            ChangePage(nearest, true);
        }

        private void Update()
        {
            if (!IsInTransition) {
                return;
            }
            mElapsed += Time.deltaTime;
            float t = Mathf.Clamp01(mElapsed / m_TransitionTime);
            m_ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(mFromPosition, mToPosition, t);
            if (t >= 1f) {
                IsInTransition = false;
                OnPageReached();
            }
        }

        private void OnPageReached()
        {
            if (mTabsPanel != null) {
                mTabsPanel.OnTransitionEnd();
            }
            // UITabs refreshes the page only for notices that it sent itself.
            (-9000).SendNotice(CurrentIndex, "GetIntNotice", mTabsPanel as INoticeSender);
        }
    }
}
