/*
 * Pop-up that suggests buying a course and sends the user to the shop. When AdmireModeShotPage
 * opens it, the pop-up remembers that and reopens that page on close. If the buy button is pressed
 * instead, it sets a proxy flag and lets the shop's callback close this page.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class SuggestBuyPage : UIPage
    {
        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        [SerializeField]
        private Button m_BuyCourseBtn;

        private bool IsFromSongShot = false;

        private ProxyEnMissions mEnProxy;

        protected override void Init()
        {
            base.Init();
            mEnProxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            m_BuyCourseBtn.onClick.AddListener(OpenHourStorePage);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // The as-cast yields null for any other sender, so only the shot page sets the flag.
            if (sender as AdmireModeShotPage)
            {
                IsFromSongShot = true;
            }

        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            if (IsFromSongShot)
            {
                IsFromSongShot = false;
                ViewLoader.CheckUpdateAndOpenView("ui_children_song_admire", "AdmireModeShotPage", null, true, this);
            }
        }

        private void OpenHourStorePage()
        {
            
                if (IsFromSongShot)
                {
                    IsFromSongShot = false;
                    // Records in the proxy that the child song back menu button is to be opened.
                    mEnProxy.IsOpenChildSongBackMenuBtn = true;
                   
                }
                // Clearing the flag before the shop opens stops OnClose from reopening the shot
                // page when the shop's callback closes this pop-up.
                IsFromSongShot = false;
            ViewLoader.CheckUpdateAndOpenView("ui_shop_page", "ShopPage", Close, true, this);


        }

        /// <summary>
        /// Adapts the shop's notice callback to the base Close call, passing no sender or argument.
        /// </summary>
        void Close(Framework.Interfaces.INotice notice)
        {
            Close(null, null);
        }

        private void ShowChildSongBackBtn()
        {
            ViewLoader.CheckUpdateAndOpenView("ui_children_song", "ChildrenSongBackMenuBtn", null, true, null);
        }
    }
}
