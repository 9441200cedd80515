/*
 * Main page that turns bottom entrance buttons into state messages and waits for the welcome
 * notice to open the topic entrance widget. After that widget opens, it enters the "fromWelcome"
 * view process and can show or hide the area layout on request. Init and Purge pair each notice
 * registration, button listener and view-process setup with its removal.
 */
#define G_LOG
using DG.Tweening;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Jalnera.Game
{
    public class MainestPage : UIPage
    {
        #region

        [SerializeField] MainestAreaLayoutComponent m_MainestAreaLayoutComponent;

        [SerializeField] Button[] m_MainestBottomButtons;

        [SerializeField] private int[] m_MainestEntranceStates;

        [SerializeField] GameViewProcessCollection m_ViewProcessCollection;

        #endregion

        protected override void Init()
        {
            base.Init();
            "InitManiest".Appoints<INotice>("Notice");
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_PROCESS_VIEW_WELCOME, OnFromViewWelcome);
            
            {
                // Buttons and states are paired by index, so m_MainestEntranceStates needs at
                // least as many entries as m_MainestBottomButtons. Each button then reports its
                // paired state value, not its position, to OnBottomButtonClick.
                for (int i = m_MainestBottomButtons.Length, index = 0; index < i; index++)
                {
                    var button = m_MainestBottomButtons[index];
                    var state = m_MainestEntranceStates[index];
                    (new UIButtonEvents<int>(button, state)).DataResponder = OnBottomButtonClick;
                }
            }

            // The view processes set up here are reclaimed in Purge after the welcome notice is
            // removed.
            m_ViewProcessCollection.InitViewProcess();
        }

        protected override void Purge()
        {
            base.Purge();
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_PROCESS_VIEW_WELCOME, OnFromViewWelcome);
            
            m_ViewProcessCollection.Reclaim();
            "DestroyManiest".Appoints<INotice>("Notice");
            
            {
                for (int i = m_MainestBottomButtons.Length, index = 0; index < i; index++)
                {
                    m_MainestBottomButtons[index].gameObject.RemoveAllUI();
                }
            }
        }

        void OnFromViewWelcome(ref INotice param)
        {
            // The handler removes itself first, so the widget is opened only once per registration
            // even if the notice fires again.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_PROCESS_VIEW_WELCOME, OnFromViewWelcome);
            ViewLoader.CheckUpdateAndOpenView("ui_topic_entrance_widget", "TopicEntrancesWidget", AfterOpenTic);
        }

        void AfterOpenTic(INotice notice)
        {
            // This runs as the open callback, so the view process enters "fromWelcome" only after
            // the widget has been opened.
            m_ViewProcessCollection.EnterViewProcess("fromWelcome");
            "ChangeTopicsWithUI".Var("MainestPage").End();
        }

        public void TestUpdateStudyPanelEffect()
        {
        }

        /// <summary>
        /// index holds the state value paired with the clicked button in Init, not the button's
        /// array position.
        /// </summary>
        void OnBottomButtonClick(int index)
        {
            "EntranceMainestStates".Var(index).End();
        }

        public void ShowMainestNavWindown()
        {
            // The null-conditional makes show and hide do nothing when no layout component is
            // assigned.
            m_MainestAreaLayoutComponent?.Visible(true);
        }

        public void HideMainestNavWindown()
        {
            m_MainestAreaLayoutComponent?.Visible(false);
        }

        public void OpenFAQ()
        {
            ViewLoader.CheckUpdateAndOpenView(CustomerServicePageArg.Create(), "ui_customer_service_page", "CustomerServicePage",this);
        }
    }
}
