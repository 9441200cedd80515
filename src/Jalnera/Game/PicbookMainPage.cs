/*
 * Runs the picture-book main page, which shows as a pop-up. Init hooks the menu, auto-play and
 * follow-read components to their notices and starts the menu's opening sequence; Purge unhooks
 * them in the same groups. The go-back button stays disabled until the create-picbook notice
 * arrives. Closing the page flags its UI agent for release and opens the book select view;
 * ShowStateContent flags the same agent as open.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class PicbookMainPage : UIPage
    {
        [SerializeField] private PicbookAutoPlayCom m_AutoPlayCom;
        [SerializeField] private PicbookFollowReadCom m_FollowReadCom;
        [SerializeField] private PicbookMenuCom m_PicbookMenuCom;

        protected override void Init()
        {
            base.Init();
            // Stays disabled until NOTICE_GAME_CREATE_PICBOOK reaches SetGoBackBtnEvent.
            m_btnGoBack.interactable = false;

            NoticeManagerExtensions.AddNotice(Consts.NOTICE_GAME_CREATE_PICBOOK, SetGoBackBtnEvent);

            m_PicbookMenuCom.RegisterItemNotice();
            // InitRes reads the picbook header data and starts the opening timers, so that data
            // must already be set when Init runs.
            m_PicbookMenuCom.InitRes();

            m_AutoPlayCom.RegisterItemNotice();
            m_FollowReadCom.RegisterItemNotice();

        }

        protected override void Purge()
        {
            base.Purge();

            // Removed with the same method group that Init added, so the handler is matched and
            // unhooked.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_GAME_CREATE_PICBOOK, SetGoBackBtnEvent);

            m_PicbookMenuCom.RemoveNotices();

            m_AutoPlayCom.UnRegisterItemNotice();
            m_FollowReadCom.UnRegisterItemNotice();

            // Cleared only after unregistering; any later call on these fields would hit null.
            m_AutoPlayCom = null;
            m_FollowReadCom = null;

        }

        private void SetGoBackBtnEvent(ref INotice param)
        {
            m_btnGoBack.interactable = true;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_PICBOOK_CLICK_PICITEM, false);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            //清理资源
            var agent = FinessECS.GetUIAgent<PartsUIAgent>("PicbookMainPage", "UISystem");
            // Looks up the agent by the same page and system names as ShowStateContent, flags it
            // for release, then opens the select page from the same bundle.
            agent.WillRelease = true;
            agent.Vaild = true;

            ViewLoader.CheckUpdateAndOpenView("ui_picturebook_page", "PicbookSelectPage");
        }

        public void ShowStateContent()
        {
            var agent = FinessECS.GetUIAgent<PartsUIAgent>("PicbookMainPage", "UISystem");
            // The bundle name is set only on the agent's first creation; later opens keep the
            // stored name.
            if (agent.IsFirstCreate)
            {
                //加入资源
                agent.ABName = Consts.GetUIABName("ui_picturebook_page", true);
            }
            agent.IsOpen = true;
            agent.Vaild = true;
        }

        public override UIShowMode PanelShowMode { get => UIShowMode.PopUp; }
    }
}
