/*
 * Pop-up page that hosts the evaluation part views and reacts to login and local-data flush
 * notices. Init subscribes to those notices and emits each serialized PartEvluationView through
 * the IOC layer, and Purge removes the subscriptions. OnOpen sets ProxyEnMissions.IsInEvaState,
 * hides the topic overviews through a timer, and either sends the step from an EvaluationUIArg or
 * appoints the step notice with no value. When a flush finishes after a login and the profile is
 * already evaluated, the page's UI agent is flagged for release and the overviews are shown again.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class EvaluatingPage : UIPage
    {
        public Button m_HasAccount;
        [SerializeField]
        private PartEvluationView[] m_EvluationViews;
        public bool IsVisable { get; set; }
        private bool mIsLogin;
        ProxyEnMissions proxyEnMissions;
        /// <summary>
        /// The proxy is fetched on first use and cached; while the lookup returns null the getter
        /// tries again on each call.
        /// </summary>
        public ProxyEnMissions ProxyEnMissions { get {
                if (proxyEnMissions == null)
                {
                    proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                }
                return proxyEnMissions;
             } }
        protected override void Init()
        {
            base.Init();
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginSuccess);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_FLUSH_LOCAL_DATA_FINISH, OnEvaluDataFlushFinish);

            // Every view in the loop below is emitted with these same setter and notice names.
            string setterName = "SetPartEvaluation";
            string noticeName = "GetPartEvaluatingNotice";
            foreach (PartEvluationView view in m_EvluationViews)
            {
                IOCExtensions.Emit<PartEvluationView>(setterName, view, noticeName, "");
            }
        }
        private void OnEvaluDataFlushFinish(ref INotice param)
        {
            ProfileProxy proxyEvaluating = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            // mIsLogin is set only by OnLoginSuccess, so a flush before a login on this page
            // leaves the page as it is.
            if (mIsLogin && proxyEvaluating.IsEvaluated)
            {
                IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("EvaluatingPage", new string[] { "UISystem" });
                if (agent != null)
                {
                    // The agent may not be found, in which case the flags are skipped;
                    // OnContinueGame in EvaluatingResult sets this same pair of flags as its last
                    // step.
                    agent.WillRelease = true;
                    agent.Vaild = true;
                }

                // The mask is cancelled before the overviews are shown again.
                UIService<UIManager>.Instance.CancelMask();
                ShowUserOverviews();
            }
        }
        private void OnLoginSuccess(ref INotice param)
        {
            mIsLogin = true;
        }
        /// <summary>
        /// IsInEvaState is cleared here as well as in OnClose, so teardown without a close still
        /// resets it.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            ProxyEnMissions.IsInEvaState = false;
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginSuccess);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_FLUSH_LOCAL_DATA_FINISH, OnEvaluDataFlushFinish);

            // Clears the listeners added to this button at run time.
            m_HasAccount.onClick.RemoveAllListeners();
        }

        protected override void BeforePageClose()
        {
            // Closing does not happen here directly; an exit-prompt request is emitted with no
            // argument.
            IOCExtensions.Emit<IUIEventArg>("OpenExitEvaluationPrompt", null, "WhenGoBackNotice", "");
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // The default sub-state notice is sent with false before the evaluation flag is
            // cleared.
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_CHANGE_SUB_STATE_DEFAULT, false);
            ProxyEnMissions.IsInEvaState = false;
        }
        private void NormalClosePage()
        {
            // Removing itself means the go-back listener added in OnOpen runs at most once per
            // opening.
            m_btnGoBack.onClick.RemoveListener(NormalClosePage);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // m_btnGoBack comes from the base page and may be unset, so it is checked.
            if (m_btnGoBack != null)
            {
                m_btnGoBack.onClick.AddListener(NormalClosePage);
            }
            m_HasAccount.interactable = true;
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_ENTER_EVA_PAGE, false);
            // HideUserOverviews runs through a FramesTimer rather than being called at once.
            FramesTimer play_ani_timer = new FramesTimer(.5f, 1, false);
            play_ani_timer.Start(HideUserOverviews, null, 1f);

            ProxyEnMissions.IsInEvaState = true;
           
            // With an EvaluationUIArg the given step is sent, the loading widget is marked loaded
            // and the method returns; otherwise the step notice is appointed with null.
            EvaluationUIArg uiArg = arg as EvaluationUIArg;
            if (uiArg != null)
            {
                "UpdateEvluationStep".Var(uiArg.evluationStep).VarEnd<INotice>("Notice");
                NormalLoadingWidget.Loaded();
                return;
            }
            IOCExtensions.Appoints<INotice>("UpdateEvluationStep", "Notice", null);

        }
        public void OnHasAccountBtnClick()
        {
            HideUserOverviews();
            // The close notice is subscribed before the login page opens; ClosePageByLogined
            // unsubscribes itself, so it closes the page once.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_CLOSE_EVALUATING_PAGE, ClosePageByLogined);
            ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
        }
        private void ClosePageByLogined(ref INotice param)
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_EVALUATING_PAGE, ClosePageByLogined);
            Close();
        }
        private void HideUserOverviews()
        {
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice");
        }
        private void ShowUserOverviews()
        {
            "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice");
        }

        #region base interface
        /// <summary>
        /// The page opens as a pop-up.
        /// </summary>
        public override UIShowMode PanelShowMode
        {
            get { return UIShowMode.PopUp; }
        }

        #endregion
    }
}
