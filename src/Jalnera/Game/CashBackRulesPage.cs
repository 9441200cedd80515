/*
 * Pop-up rules page for the cash-back offer; its buy button is shown only when the page is opened
 * from the shop. Pressing buy sends a guest to the login page. For a logged-in user it fetches the
 * course list and, depending on its status field, either opens the cash-back page or starts the
 * purchase path. That path opens the parent unlock page and waits for its after-close notice. It
 * then requests store item "7", builds a StoreItem and opens the pay confirmation page.
 */
using Jalnera.Applications;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class CashBackRulesPage : UIPage, INetLoginStatuReceiver
    {
        [SerializeField] private Button m_BuyBtn;

        public bool LoginedStatuReceiver { get; set; }

        protected override void Init()
        {
            base.Init();
            // Registered here and removed in Purge, so LoginedStatuReceiver tracks login state for
            // as long as the page exists.
            ApplicationExtensions.GetDataProxy<ProfileProxy>().AddLoginStatuReceiver(this);
            m_BuyBtn.onClick.AddListener(ClikeBuy);
        }

        protected override void Purge()
        {
            base.Purge();
            // The null-conditional skips the removal if the profile proxy is no longer available
            // at teardown.
            ApplicationExtensions.GetDataProxy<ProfileProxy>()?.RemoveLoginStatuReceiver(this);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Any other sender leaves the button in whatever state the previous open left it.
            if (sender is ShopPage) //代表由ShopPage进入
            {
                m_BuyBtn.gameObject.SetActive(true);
            }
            else if (sender is CashBackPage) //代表由0元学页面进入
            {
                m_BuyBtn.gameObject.SetActive(false);
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Drops the price listener in case this page closes before the parent unlock page
            // reports that it closed.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER, GetActivityPrice);
        }
        /// <summary> 按下购买按钮 </summary>
        private void ClikeBuy()
        {
            //检查是否登录
            if (LoginedStatuReceiver)
            {
                //检查是否已购买活动课程
                GetIsBuyActivity();
            }
            else
            {
                ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
            }
        }

        /// <summary>检查是否已购买活动课程</summary>
        private void GetIsBuyActivity()
        {
            CoursePlanNotice coursePlan = new CoursePlanNotice();
            coursePlan.SendGetCourseList(GetIsBuyActivity);
        }

        /// <summary>  检查是否已购买活动课程回调</summary>
        /// <param name="obj"></param>
        private void GetIsBuyActivity(JSONObject obj)
        {
            // Only status -1 leads to the purchase path. Any other value opens the cash-back page
            // and logs an analytics event.
            if ((int)obj.GetField("info").GetField("status").f == -1) 
            {
                OpenParentUnlockPage(); 
            }
            else
            {
                //0元学活动页面打开
                ViewLoader.CheckUpdateAndOpenView("ui_cash_back_page", "CashBackPage", null, true, this);
               
                Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("在购买课时里打开0元学", null);
            }
        }

        /// <summary>  打开家长解锁页面</summary>
        private void OpenParentUnlockPage()
        {
            // The listener is added before the page is opened, so the notice sent after the unlock
            // page closes reaches GetActivityPrice.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER, GetActivityPrice);
            ViewLoader.CheckUpdateAndOpenView(new ParentUnlockArg ()
            {
                HasNext = true
            }
            , "ui_parent_unlock_page", "ParentUnlockPage", this);
        }


        private void GetActivityPrice(ref INotice param)
        {
            // One-shot: removing itself stops a later close of the unlock page from requesting the
            // price again.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER, GetActivityPrice);
            StoreListNotice storeList = new StoreListNotice();
            storeList.SendGetStoreInfo("7", PrepareStoreItem);
        }

        private void PrepareStoreItem(JSONObject obj)
        {
            // An empty store response shows a message box whose confirm action closes this page.
            if (obj.Count <= 0)
            {
                UIUtils.OpenMessageBox("提示", "信息有误",  null, (UnityEngine.Events.UnityAction)(() => { Close(); }));
                return;
            }
            StoreItem item = StoreItem.GetStoreItem(obj, "赠送{0}课时\n{1}", "{0}课时");
            item.StoreDescr = "畅玩小O英语\n畅享定期更新，精彩不断的儿歌与绘本";
            OnClikeBuy(item);
        }

        private void OnClikeBuy(StoreItem itemInfo)
        {
            ViewLoader.CheckUpdateAndOpenView(new StorePayUIArg()
            {
                SubmitItem = itemInfo
            }, "ui_store_pay_page", "ConfirmPayPage");
        }

        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.PopUp;
            }
        }
    }
}
