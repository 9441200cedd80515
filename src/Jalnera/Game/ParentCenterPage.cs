/*
 * Shows one panel at a time, behind a parent check. OnOpen hides every panel, subscribes to the
 * unlock page's refusal notice and opens the unlock page. On success its callback unsubscribes and
 * shows the remembered panel. On refusal the handler unsubscribes and asks the app state machine
 * to go back to the main state. ShowPanel is the single place that clamps the index, toggles
 * visibility, starts the transit lock and announces a page change.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心页面：一组面板每次只显示一个，NextPanel/PrevPanel 翻页（切换过程中 IsTransting 为真，
    /// 切换后发出通知 PARENT_CENTER_PAGE_CHANGE）。面板按家长中心配置建出；每次打开先过家长验证，
    /// 通过后显示面板，未通过或返回时回到主页。
    /// </summary>
    public class ParentCenterPage : UIPage, IParentsCeneterUI
    {
        [SerializeField]
        private IParentCenter[] m_Panels;
        [SerializeField, Range(0f, 2f)]
        private float m_TransitTime = 0.3f;

        /// <summary>
        /// Kept across openings, so after the check passes the page shows the panel last viewed.
        /// </summary>
        private int mSelectedPanel;

        public bool IsOpen { get; private set; }

        public bool IsTransting { get; private set; }

        /// <summary>
        /// 当前面板的序号；设置时限制在面板范围内，并切换到该面板
        /// </summary>
        public int SelectedPanel
        {
            get { return mSelectedPanel; }
            set { ShowPanel(value); }
        }

        public void NextPanel(IUIEventArg eventArg = null)
        {
            // Ignored while a switch is in progress, so fast repeated taps move only one panel per
            // transit time.
            if (!IsTransting)
            {
                // At the last panel the clamp keeps the index, so nothing changes and no notice is
                // sent.
                ShowPanel(mSelectedPanel + 1);
            }
        }

        public void PrevPanel(IUIEventArg eventArg = null)
        {
            if (!IsTransting)
            {
                ShowPanel(mSelectedPanel - 1);
            }
        }

        /// <summary>
        /// 关闭家长中心（未打开时不做事）
        /// </summary>
        public void CloseCenter()
        {
            if (IsOpen)
            {
                Close();
            }
        }

        protected override void Init()
        {
            base.Init();
            // One config is built at init and shared by all panels, each given the page's height
            // and rect.
            IParentConfig config = new ParentConfig().Init();
            RectTransform view = transform as RectTransform;
            for (int i = 0; i < m_Panels.Length; i++)
            {
                m_Panels[i].Init(config, view.rect.height, view);
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            IsOpen = true;
            for (int i = 0; i < m_Panels.Length; i++)
            {
                // Panels stay hidden until the parent check passes.
                m_Panels[i].Visable = false;
            }
            // Subscribed before the unlock page opens, so a refusal during the check is heard.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER, OnUnlockRefused);
            var unlock = new ParentUnlockArg
            {
                onOpenTarget = () =>
                {
                    // Removed first, so the listener only ever reacts during this one check.
                    NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER, OnUnlockRefused);
                    ShowPanel(mSelectedPanel);
                }
            };
            ViewLoader.CheckUpdateAndOpenView(unlock, Consts.KEY_AB_PARENT_UNLOCK_PAGE, Consts.UI_PAGE_PARENT_UNLOCK, this);
        }

        private void OnUnlockRefused(ref INotice notice)
        {
            // Unsubscribes before asking to leave, so the handler runs at most once per opening.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER, OnUnlockRefused);
            BeforePageClose();
        }

        /// <summary>
        /// 返回主页：主状态退出家长中心状态时关闭本页
        /// </summary>
        protected override void BeforePageClose()
        {
            FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = ApplicationStateNames.MAINEST;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Also removed here in case the page closes while the check is still pending.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER, OnUnlockRefused);
            IsOpen = false;
            // Reset because a pending transit timer may not have fired yet.
            IsTransting = false;
        }

        /// <summary>
        /// 弹出式：由它打开的页面关闭后回到它
        /// </summary>
        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        private void ShowPanel(int index)
        {
            int count = m_Panels == null ? 0 : m_Panels.Length;
            if (count == 0)
            {
                mSelectedPanel = 0;
                return;
            }
            // With 3 panels, for example, 5 becomes 2 and -1 becomes 0.
            index = Mathf.Clamp(index, 0, count - 1);
            bool isChanged = index != mSelectedPanel;
            mSelectedPanel = index;
            for (int i = 0; i < count; i++)
            {
                if (m_Panels[i] != null)
                {
                    m_Panels[i].Visable = i == index;
                }
            }
            // Reshowing the same index only refreshes visibility; the lock and the notice are
            // skipped.
            if (isChanged)
            {
                IsTransting = true;
                // The lock clears itself once m_TransitTime has elapsed.
                UIUtils.TimerCount(m_TransitTime, () => IsTransting = false);
                NoticeManagerExtensions.Dispatch(Consts.PARENT_CENTER_PAGE_CHANGE);
            }
        }
    }
}
