/*
 * Pop-up widget whose button opens a menu entrance found by name. On the first click it looks up
 * the IMenuEntrance with FinessECS using m_MenuInfo.searchName and issues a BindEntranceMenu call.
 * When an entrance is found, it sends an empty exit-process-name notice, hides the topics and
 * reports the menu click; otherwise it logs an error. Opening and closing the widget show and hide
 * the button.
 */
using Jalnera.Applications.IOC;
using Jalnera.Applications.View;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class EntranceButtonWidget : UIWidget
    {
        [SerializeField] Button m_EntranceBtn;
        [SerializeField] MenuInfo m_MenuInfo;

        IMenuEntrance mMenu;

        protected override void Init()
        {
            base.Init();
            m_EntranceBtn.onClick.AddListener(EnterParentCenter);
        }

        void EnterParentCenter()
        {
            // The lookup result is cached in mMenu, so the search runs again only while no
            // entrance has been found.
            if (mMenu == null)
            {
                mMenu = FinessECS.SearchComponent<IMenuEntrance>(m_MenuInfo.searchName);
                "BindEntranceMenu".Var(m_MenuInfo).VarEnd<INotice>("Notice", null, false);
            }
            if (mMenu != null)
            {
                // The notice comes from a pool and is returned right after sending, so nothing may
                // keep a reference to it beyond this call.
                var n = Pooling<CommonValueNotice<string>>.From();
                n.SetValue(string.Empty);
                n.Send(Consts.NOTICE_SET_MAINEST_EXIT_PRCESS_NAME, false);
                Pooling<CommonValueNotice<string>>.To(n);
                "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null, false);
                "MenuClicked".Var(mMenu).VarEnd<INotice>("Notice", null, false);
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "error: Entrance widget name is null!");
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            m_EntranceBtn.Visible(true);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            m_EntranceBtn.Visible(false);
        }

        public override UIShowMode PanelShowMode { get { return UIShowMode.PopUp; } }
    }

    [System.Serializable]
    public class MenuInfo
    {
        public int menuID;
        public string searchName;
        public IMenuEntrance EntranceRef { get; set; }
        public int relateState = int.MaxValue;
    }
}
