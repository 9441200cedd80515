/*
 * Runs a tabbed page. Tab buttons register themselves, and once registration settles the panel
 * initializes each button's page, collects the pages and sizes the ScrollPageTool that performs
 * page changes. An int notice sent by this panel marks that index as current: its page refreshes,
 * and its RichBtn press image replaces the previous one. Opening the panel goes back to page 0
 * once pages are set up, and closing it hides mainBody and resets the page tool's first-time flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Applications.UI
{
    public class UITabs : UIPage, ITabsPanel, INoticeSender
    {
        #region Inspector Variables

        [SerializeField]
        private int m_TabCount;

        public GameObject mainBody;
        public ScrollPageTool pageTool;
        #endregion

        public List<RichBtn> richBtnList = new List<RichBtn>();

        protected List<ITabableContent> mPageList = new List<ITabableContent>();
        private List<ITabButton> mTabButtons = new List<ITabButton>();
        protected int mPageRefreshIndex;
        private bool mIsPagesInit;
        private bool mIsNeedChangeToFirstPage;

        private RichBtn mLastRichBtn;
        private GameUpdater mUpdater;
        private INoticeSender mSenderChecker;

        protected override void Init()
        {
            base.Init();
            mUpdater = Singletons<GameUpdater>.Instance;
            IOCManager.AddNotices(new NoticeDelegate(PageRefresh));
        }

        protected override void Purge()
        {
            base.Purge();
            // Removal uses the same id as the RegisterNotification attribute on PageRefresh.
            IOCManager.RemoveNotices(-9000, new NoticeDelegate(PageRefresh));
            Utils.Reclaim<ITabButton>(ref mTabButtons, true, false);
            Utils.Reclaim<ITabableContent>(ref mPageList, true, false);
            pageTool = null;
            mLastRichBtn = null;
            mSenderChecker = null;
        }

        /// <summary>
        /// 进行页面刷新处理,只有处于当前tab时才刷新
        /// </summary>
        /// <param name="param"></param>
        [RegisterNotification(-9000, "GetIntNotice", true, NoticeExcuteType.AlwaysOnly)]
        protected void PageRefresh(ref INotice param)
        {
            // The int in the notice is the page index. It indexes both mPageList and richBtnList,
            // so both lists need an entry at that index.
            var tNotice = param as IValueHolder<int>;

            if (mSenderChecker == null) {
                mSenderChecker = this;
            }
            // Notices from any other sender are ignored, so several UITabs that share this notice
            // id only react to their own.
            if (param.NoticeSender != mSenderChecker) {
                return;
            }

            mPageRefreshIndex = tNotice.GetValue();
            mPageList[mPageRefreshIndex].RefreshContent();

            // Only one press image is shown at a time. The previous button's image is hidden
            // first, and on the first notice there is no previous button.
            if (mLastRichBtn != null) {
                mLastRichBtn.PressImage.gameObject.SetActive(false);
            }
            mLastRichBtn = richBtnList[mPageRefreshIndex];
            mLastRichBtn.PressImage.gameObject.SetActive(true);
        }

        public void ChangePage(int index)
        {
            pageTool.ChangePage(index, true);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (mIsNeedChangeToFirstPage) {
                pageTool.ChangePage(0, false);
            }
            mainBody.SetActive(true);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            pageTool.isFirstTime = true;
            mainBody.SetActive(false);
        }

        /// <summary>
        /// ITabButton在实际创建后调用,通知TabsPanel包含了一个TabButton对象
        /// </summary>
        /// <param name="target"></param>
        public void AddTabButton(ITabButton target)
        {
            // Duplicate buttons are ignored. A button whose TabIndex is past the end is appended;
            // otherwise it is inserted at that index. For example, indices arriving as 2, 0, 1
            // give [2], then [0,2], then [0,1,2].
            if (!mTabButtons.Contains(target)) {
                mIsPagesInit = false;
                if (target.TabIndex >= mTabButtons.Count)
                    mTabButtons.Add(target);
                else
                    mTabButtons.Insert(target.TabIndex, target);
                m_TabCount = mTabButtons.Count;
                // Each new button schedules a deferred SetPages call, and the extra calls return
                // early once the page count matches the button count.
                mUpdater.CallLater(SetPages);
            }
            mIsPagesInit = true;
        }

        /// <summary>
        /// 子类可自行实现自定义时间后进行Page初始化工作
        /// </summary>
        /// <param name="time"></param>
        protected virtual void OnSetPage(int time) { }

        private void SetPages(int time)
        {
            // mIsPagesInit is only set true at the end of AddTabButton, so a deferred call that
            // arrives before then schedules itself again.
            if (!mIsPagesInit) {
                mUpdater.CallLater(SetPages);
                return;
            }

            if (mPageList.Count == mTabButtons.Count) {
                return;
            }
            OnSetPage(time);
            mIsPagesInit = true;
            mIsNeedChangeToFirstPage = true;
            // The loop runs to m_TabCount, which AddTabButton keeps equal to the button count.
            // Every button must carry a TabContent, and a page shared by several buttons is listed
            // once.
            int length = m_TabCount;
            ITabableContent tc;
            for (int i = 0; i < length; i++) {
                tc = mTabButtons[i].TabContent;
                tc.InitTabContent();
                if (!mPageList.Contains(tc))
                    mPageList.Add(tc);
            }

            pageTool.PageCout = m_TabCount;
            pageTool.InitPageTool();
        }

        #region TabsPanel implementation
        /// <summary>
        /// Nexts the panel.
        /// </summary>
        /// <param name="eventArg">Event argument.</param>
        public void NextPanel(IUIEventArg eventArg = null)
        {
            pageTool.ChangePage(pageTool.CurrentIndex + 1, true);
        }

        /// <summary>
        /// Previous the panel.
        /// </summary>
        /// <param name="eventArg">Event argument.</param>
        public void PrevPanel(IUIEventArg eventArg = null)
        {
            pageTool.ChangePage(pageTool.CurrentIndex - 1, true);
        }
        #endregion

        public void SendNotice(INotice notice)
        {
            mNoticeMgr.SendNotice(notice);
        }

        public override UIShowMode PanelShowMode
        {
            get { return UIShowMode.HideOther; }
        }

        public int TabCount
        {
            get { return m_TabCount; }
            set { m_TabCount = value; }
        }

        public bool IsTransting
        {
            get { return pageTool != null && pageTool.IsInTransition; }
        }

        public int SelectedPanel
        {
            get
            {
                if (pageTool != null) {
                    return pageTool.CurrentIndex;
                }
                // -1 means no page tool is assigned, as after Purge clears it.
                return -1;
            }
            set
            {
                if (pageTool != null) {
                    ChangePage(value);
                }
            }
        }

        public bool IsChangeByTabButton { get; set; }

        public virtual void OnTransitionEnd()
        {
            // This clears the flag that TabButton sets before a click-driven ChangePage.
            IsChangeByTabButton = false;
        }
    }
}
