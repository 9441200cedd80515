/*
 * A pop-up page for a cash-back lesson plan. On open, and whenever the refresh notice arrives, it
 * requests the course list. Based on the returned status, it shows either the buy button or the
 * invite progress, the remaining time and the next reward. The list fills one CashBackCommonItem
 * per slot, and a marker is placed over the cell given by the finished count. Buying goes through
 * login or parent unlock, then a store lookup and the pay page. The pay page's loaded callback
 * posts the refresh notice through the profile proxy, and that notice comes back into Notify. On
 * the last day, a one-second timer chain counts down.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.SDK;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class CashBackPage : UIPage, IObserver, INetLoginStatuReceiver
    {
        /// <summary>
        /// Holds 10 only until the first course-list reply replaces it with max_num.
        /// </summary>
        private int mInviteMaxNum = 10;
        /// <summary>
        /// The finished counts 30, 60 and 120 hide the marker instead of placing it; see
        /// UpdatePositioning.
        /// </summary>
        private const int numone = 30;
        private const int numtwo = 60;
        private const int numthree = 120;
        private const string NOT_ATTEND_INVITE = "not_attend_invite";
        private const string FINISH_INVITE = "finish_invite";

        [SerializeField]
        private Button m_BuyCourseBtn;
        [SerializeField]
        private Button m_InviteBtn;
        [SerializeField]
        private Button m_RulesBtn;
        [SerializeField]
        private GameObject m_CountDownObj;
        [SerializeField]
        private Text m_SurplusTimeText;
        [SerializeField]
        private Text m_CountDownText;
        [SerializeField]
        private Text m_InviteNumText;
        [SerializeField]
        private Text m_InvitePromptText;
        [SerializeField]
        private GameObject m_PromptMessage;
        [SerializeField]
        private Text m_NextDayText;
        [SerializeField]
        private Text m_GainBonusText;
        [SerializeField]
        private CashBackCommonItem[] CommonItems;

        [SerializeField]
        private Sprite[] m_BgSprites;
        [SerializeField]
        private GameObject m_CourseScrollView;
        [SerializeField]
        private Transform m_PositioningT;
        [SerializeField]
        private SlideView1 m_ScrollView;
        [SerializeField]
        private CashBackItem m_CashBackItem;
        [SerializeField]
        private int m_Count;

        private ISlideUnit[] mItems;
        private LessonData[] mDatas;
        private byte[] mThumbData;

        private int mInviteNum;
        private int mPositioningIndex;
        /// <summary>
        /// Seconds left on the last day; each timer tick lowers it by one.
        /// </summary>
        private int mSurplusTimeSec;
        private string[] mLanguageFormatParam;
        private JSONObject mSurplusTimeJson;
        private JSONObject mNextStageInfoJson;
        private SurplusTimeInfo mSurplusTime;
        /// <summary>
        /// Set while a timer chain is scheduled, so that a refresh only resets mSurplusTimeSec and
        /// does not start a second chain.
        /// </summary>
        private bool mCountDownRunning;

        public override UIShowMode PanelShowMode { get { return UIShowMode.PopUp; } }

        /// <summary>
        /// Read by ClikeBuy to choose between opening the login page and going on to purchase.
        /// </summary>
        public bool LoginedStatuReceiver { get; set; }

        protected override void Init()
        {
            base.Init();
            mThumbData = Resources.Load<Texture2D>("UI/bg_cashback").EncodeToPNG();
            // Registration is undone in Purge.
            var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            // Register lets the refresh notice that ResetPage(INotice) posts through this same
            // proxy reach Notify.
            profile.AddLoginStatuReceiver(this);
            profile.Register(this);
            // Localized prompts are requested with no format arguments.
            mLanguageFormatParam = new string[0];

            m_RulesBtn.onClick.AddListener(ShowRulesPage);
            m_btnGoBack.onClick.AddListener(ShowTopicViews);
            m_BuyCourseBtn.onClick.AddListener(ClikeBuy);
            m_InviteBtn.onClick.AddListener(OpenInviteWebPage);
        }

        protected override void Purge()
        {
            base.Purge();
            var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            // If the proxy is null at teardown, nothing is removed.
            profile?.RemoveLoginStatuReceiver(this);
            profile?.UnRegister(this);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Hides the topic views while this page is open; ShowTopicViews sends the same call
            // with true.
            MethodParmsExtensions.Var<bool>("SetTopicsVisible", false).VarEnd<INotice>("Notice");
            // The course list arrives through a callback, so the next line places the marker from
            // the previous reply's index (0 on first open). UpdatePageInfo moves it again once the
            // reply is read.
            OnUpdateCashBackPlan();
            UpdatePositioning(mPositioningIndex);
        }

         /// <summary>
         /// Puts the marker 60 units above cell index-1. For example, finish_count 4 places it on
         /// CommonItems[3]. Index 0 or below, and the values 30, 60 and 120, hide it instead.
         /// </summary>
         private void UpdatePositioning(int index) {
            if (index - 1 < 0 || index == numone || index == numtwo || index == numthree)
            {
                ClosePositioningIndex();
            }
            else
            {
                m_PositioningT.SetParent(CommonItems[index - 1].transform);
                m_PositioningT.localPosition = new Vector3(0, 60, 0);
                ShowPositioningIndex();
            }
        }

        /// <summary>
        /// Also closes the rules and shop pages if they are loaded. It drops the store hook so that
        /// a pending GetActivityPrice cannot run after this page has closed.
        /// </summary>
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            var ui = UIService<UIManager>.Instance;
            var rules = ui.GetView<CashBackRulesPage>(typeof(CashBackRulesPage).Name, false);
            if (rules != null) rules.Close();
            var shop = ui.GetView<ShopPage>(typeof(ShopPage).Name, false);
            if (shop != null) shop.Close();
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER, GetActivityPrice);
        }

        /// <summary>
        /// Only the refresh notice acts. Widgets go back to their defaults before the plan is
        /// requested again, so prompts from an earlier status do not stay visible.
        /// </summary>
        public void Notify(INotice body = null)
        {
            if (body != null && body.Name == Consts.PROXY_NOTICE_REFRESH_CASH_BACK_PAGE)
            {
                ResetPage();
                OnUpdateCashBackPlan();
                UpdatePositioning(mPositioningIndex);
            }
        }

        private void OnUpdateCashBackPlan()
        {
            Pooling<CoursePlanNotice>.From().SendGetCourseList(OnUpdateCoursePlan);
        }

        /// <summary>
        /// Reads the status from info, and the invite count and limit from the top level. -1 shows
        /// the buy button; 1 and 3 read the plan details, and only 1 also shows the next-reward
        /// prompt. Any other status leaves the header as it is. In every case the lesson list is
        /// then filled.
        /// </summary>
        private void OnUpdateCoursePlan(JSONObject obj)
        {
            var list = obj["list"];
            var info = obj["info"];
            // JSON numbers are read through their float value and truncated to int.
            var status = (int)info["status"].f;
            mInviteNum = (int)obj["count"].f;
            mInviteMaxNum = (int)obj["max_num"].f;
            switch (status)
            {
                case -1:
                    NotAttendPlan();
                    Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("未购买时打开0元学");
                    break;
                case 1:
                    UpdatePageInfo(ref info);
                    UnderPlan();
                    break;
                case 3:
                    UpdatePageInfo(ref info);
                    FinishPlan();
                    break;
            }
            UpdateCourseTakenLsit(ref list);
        }

        /// <summary>
        /// Stores the finished count and the counter and next-stage objects. It must run before
        /// UnderPlan or FinishPlan, because UpdateSurplusTime and UpdatePromptMessage read these
        /// fields.
        /// </summary>
        private void UpdatePageInfo(ref JSONObject obj)
        {
            m_InviteBtn.interactable = true;
            mPositioningIndex = (int)obj["finish_count"].f;
            mSurplusTimeJson = obj["counter"];
            mNextStageInfoJson = obj["next_info"];
            CloseBuyCourseBtn();
            UpdatePositioning(mPositioningIndex);
        }

        private void NotAttendPlan()
        {
            ShowBuyCourseBtn();
            m_CountDownObj.SetActive(false);
            m_InvitePromptText.text = Singletons<LocalsManager>.Instance.Language(NOT_ATTEND_INVITE, mLanguageFormatParam);
            m_InvitePromptText.gameObject.SetActive(true);
            m_InviteBtn.interactable = false;
        }

        private void UnderPlan()
        {
            ShowInvitePrompt();
            UpdateSurplusTime();
            UpdatePromptMessage();
        }

        private void FinishPlan()
        {
            ShowInvitePrompt();
            UpdateSurplusTime();
        }

        /// <summary>
        /// Below the limit, builds a rich-text line such as 3/10, with the count coloured #5ed477.
        /// At or above the limit, it shows the localized finished text instead.
        /// </summary>
        private void ShowInvitePrompt()
        {
            if (mInviteNum < mInviteMaxNum)
            {
                m_InviteNumText.text = "已邀请：<color=".Append("#5ed477", string.Format(">{0}</color>/{1}", mInviteNum.ToString(), mInviteMaxNum.ToString()));
                m_InviteNumText.gameObject.SetActive(true);
            }
            else
            {
                m_InvitePromptText.text = Singletons<LocalsManager>.Instance.Language(FINISH_INVITE, mLanguageFormatParam);
                m_InvitePromptText.gameObject.SetActive(true);
            }
        }

        private void ShowPromptMessage()
        {
            m_PromptMessage.SetActive(true);
        }

        private void ShowBuyCourseBtn()
        {
            m_BuyCourseBtn.gameObject.SetActive(true);
        }

        private void CloseBuyCourseBtn()
        {
            m_BuyCourseBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// A counter that is an empty JSON array is skipped, and the widgets keep their state.
        /// Otherwise the object is parsed into SurplusTimeInfo. A day count above 0 is shown as
        /// whole days. On the last day the hours, minutes and seconds become a live countdown.
        /// </summary>
        private void UpdateSurplusTime()
        {
            if(!mSurplusTimeJson.IsArray || mSurplusTimeJson.Count !=0 ) {
                mSurplusTime = JsonUtility.FromJson<SurplusTimeInfo>(mSurplusTimeJson.ToString());
                if (mSurplusTime.day > 0)
                {
                    m_SurplusTimeText.text = string.Format("{0}天", mSurplusTime.day);
                    m_CountDownText.gameObject.SetActive(false);
                    m_SurplusTimeText.gameObject.SetActive(true);
                }
                else
                {
                    m_CountDownText.gameObject.SetActive(true);
                    m_SurplusTimeText.gameObject.SetActive(false);
                    SetSurplusTimeSec();
                    if (!mCountDownRunning) UpdateCountDown();
                }
            }
        }

        private void SetSurplusTimeSec()
        {
            // For example, 2 h 5 min 9 s gives 7200 + 300 + 9 = 7509 seconds.
            mSurplusTimeSec = mSurplusTime.hour * 3600 + mSurplusTime.min * 60 + mSurplusTime.sec;
        }

        /// <summary>
        /// Decrements before displaying, so the first tick already shows one second less than the
        /// server value. When the count reaches 0, the chain stops and the text keeps its last
        /// value.
        /// </summary>
        private void UpdateCountDown()
        {
            mSurplusTimeSec--;
            if (mSurplusTimeSec > 0)
            {
                m_CountDownText.text = SecondToTime(mSurplusTimeSec);
                // Every call schedules the next one. While a chain is running, UpdateSurplusTime
                // only resets the count and does not start another chain.
                mCountDownRunning = true;
                UIUtils.TimerCount(1f, UpdateCountDown);
            }
            else
            {
                mCountDownRunning = false;
            }
        }

        /// <summary>
        /// For example, 3725 gives hour 1, min 2 and second 5, shown as 01:02:05. Hours are not
        /// wrapped at 24.
        /// </summary>
        public string SecondToTime(int s)
        {
            int hour = s / 3600;
            int min = (s - hour * 3600) / 60;
            int second = s - hour * 3600 - min * 60;

            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, second);
        }

        /// <summary>
        /// Shows the next stage's count and its reward, so a next_reward of 20 reads 返20元. Only
        /// UnderPlan calls this, so after ResetPage a finished plan keeps the prompt hidden.
        /// </summary>
        private void UpdatePromptMessage()
        {
            m_NextDayText.text = mNextStageInfoJson["next_count"].ToString();
            m_GainBonusText.text = string.Format("返{0}元", mNextStageInfoJson["next_reward"]);
            ShowPromptMessage();
        }

        /// <summary>
        /// Fills the cells only when the server list has exactly one entry per cell; otherwise the
        /// cells keep their old content. The scroll view is shown in either case. One LessonData is
        /// reused for every cell, so each branch must set every field that InitPage reads.
        /// </summary>
        private void UpdateCourseTakenLsit(ref JSONObject obj)
        {
            var len = CommonItems.Length;
            if (obj.list.Count == len)
            {
                var data = new LessonData();
                for (int i = 0; i < len; ++i)
                {
                    data.HasReceive = false;
                    var detail = obj[i]["detail"];
                    var rewardNum = obj[i]["reward_num"];
                    // Four cases. Detail with a positive reward uses sprite 5 with no name and
                    // marks the slot received. Detail alone uses word_type as the sprite index and
                    // w_name as the label. A reward without detail uses sprite 3 and the amount.
                    // Anything else uses sprite 0 with the slot's num.
                    if (detail != null && detail.Count != 0)
                    {
                        if(rewardNum != null && rewardNum.f > 0)
                        {
                            data.bgSprite = m_BgSprites[5];
                            data.lessonName = string.Empty;
                            data.IsReward = false;
                            data.HasReceive = true;
                        }
                        else
                        {
                            var type = (int)detail["word_type"].f;
                            // word_type is used directly as an index into m_BgSprites.
                            data.bgSprite = m_BgSprites[type];
                            data.lessonName = detail["w_name"].str;
                        }                       
                    }
                    else if(rewardNum != null && rewardNum.f > 0)
                    {
                        var num = (int)rewardNum.f;
                        data.bgSprite = m_BgSprites[3];
                        data.lessonName = string.Empty;
                        data.IsReward = true;
                        data.rewardNum = num;
                    }
                    else
                    {
                        data.bgSprite = m_BgSprites[0];
                        data.lessonName = (obj[i]["num"]).ToString();
                    }
                    CommonItems[i].InitPage(data);
                    // IsReward is cleared after each cell, as HasReceive is before it, so one
                    // entry's flags do not carry into the next cell.
                    data.IsReward = false;
                }
            }
            m_CourseScrollView.SetActive(true);
        }

        /// <summary>
        /// A user who is not logged in gets the login page. A logged-in user goes to parent unlock,
        /// and the store flow follows when that page closes.
        /// </summary>
        private void ClikeBuy()
        {
            if (LoginedStatuReceiver)
            {
                OpenParentUnlockPage();
            }
            else
            {
                ViewLoader.CheckUpdateAndOpenView("ui_login_page", UINames.LoginPage.ToString(), null, true, this);
            }
        }

        private void OpenParentUnlockPage()
        {
            // Hooks the store lookup to the parent-unlock page closing; GetActivityPrice removes
            // the hook on its first run, so it fires once.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER, GetActivityPrice);
            ViewLoader.CheckUpdateAndOpenView(new ParentUnlockArg() { HasNext = true }, "ui_parent_unlock_page", UINames.ParentUnlockPage.ToString(), this);
        }

        private void OpenInviteWebPage()
        {

            ViewLoader.CheckUpdateAndOpenView("ui_cash_back_share_page", "CashBackShareWidget", OnShareCourseOpen);

        }

        /// <summary>
        /// The marker is hidden while the share widget is open. ShareCallBack restores it through
        /// the parameterless UpdatePositioning overload.
        /// </summary>
        private void OnShareCourseOpen(INotice notice)
        {
            ClosePositioningIndex();
            var ui = UIService<UIManager>.Instance.GetView<CashBackShareWidget>(typeof(CashBackShareWidget).Name, false);
            if (ui != null)
            {
                var arg = new ShareWidghtArg() { ShareURL = Singletons<Services>.Instance.ActivityInventURL, Title = "和我家宝宝一起学英文吧，外教全英文教学。", Content = "注册即得1节价值20元的免费课时", ThumbData = mThumbData, ShareCallBack = UpdatePositioning };
                ui.Open(arg: arg);
            }
        }

        private void UpdatePositioning()
        {
            UpdatePositioning(mPositioningIndex);
        }

        private void ShowPositioningIndex()
        {
            m_PositioningT.gameObject.SetActive(true);
        }

        private void ClosePositioningIndex()
        {
            m_PositioningT.gameObject.SetActive(false);
        }

        private void GetActivityPrice(ref INotice param)
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER, GetActivityPrice);
            new StoreListNotice().SendGetStoreInfo("7", PrepareStoreItem);
        }

        private void PrepareStoreItem(JSONObject obj)
        {
            // An empty reply shows an error box, and confirming it closes this page.
            if (obj.Count <= 0)
            {
                UIUtils.OpenMessageBox("提示", "信息有误", null, () => { Close(); });
                return;
            }

            var itemInfo = StoreItem.GetStoreItem(obj, "赠送{0}课时\n{1}", "{0}课时");
            itemInfo.StoreDescr = "畅玩小O英语\n畅享定期更新，精彩不断的儿歌与绘本";
            OnClikeBuy(itemInfo);
        }

        private void OnClikeBuy(StoreItem itemInfo)
        {
            // When the pay page has loaded, ResetPage(INotice) posts the refresh notice through
            // the profile proxy. That notice returns to Notify and reloads the plan.
            ViewLoader.CheckUpdateAndOpenView(new StorePayUIArg() { SubmitItem = itemInfo, LoadedCallBack = ResetPage }, "ui_store_pay_page", UINames.ConfirmPayPage.ToString(), this);
        }

        private void ResetPage(INotice notice)
        {
            ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).Notify(Consts.PROXY_NOTICE_REFRESH_CASH_BACK_PAGE);
        }

        /// <summary>
        /// Puts the widgets back to the defaults that OnUpdateCoursePlan then reveals one by one.
        /// The countdown text stays hidden until UpdateSurplusTime chooses it.
        /// </summary>
        private void ResetPage()
        {
            mPositioningIndex = 0;
            m_CountDownObj.SetActive(true);
            m_BuyCourseBtn.gameObject.SetActive(false);
            m_PromptMessage.SetActive(false);
            m_CountDownText.gameObject.SetActive(false);
            m_InviteNumText.gameObject.SetActive(false);
            m_InvitePromptText.gameObject.SetActive(false);

        }

        private void ShowTopicViews()
        {
            // Sets the app state machine's next state to MAINEST, opens the main UI agent and
            // shows the topic views again, reversing what OnOpen hid.
            FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = ApplicationStateNames.MAINEST;
            var view = FinessECS.GetUIAgent<PartsUIAgent>(Consts.UI_PAGE_MAINEST, "UISystem");
            view.IsOpen = true;
            view.Vaild = true;
            MethodParmsExtensions.Var<bool>("SetTopicsVisible", true).VarEnd<INotice>("Notice");
        }

        private void ShowRulesPage()
        {
            ClosePositioningIndex();
            ViewLoader.CheckUpdateAndOpenView(new CashBackRulesUIArg(), "ui_cash_back_rules_page", UINames.CashBackRulesPage.ToString(), this);
        }
    }

    /// <summary>
    /// Carries the completion callback for a course-list request. SendGetCourseList returns the
    /// instance to the pool right after Call, so a caller must not use it afterwards. Purge drops
    /// the callback.
    /// </summary>
    public class CoursePlanNotice : Notice
    {
        public Action<JSONObject> onCompletion;

        public void SendGetCourseList(Action<JSONObject> completion)
        {
            onCompletion = completion;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAIN_COURSE_LIST_COMMAND, NetGainCourseListCommand.SUB_GET_COURCSE_LIST);
            Pooling<CoursePlanNotice>.To(this);
        }

        protected override void Purge()
        {
            base.Purge();
            onCompletion = null;
        }
    }
}

namespace Jalnera.Game
{
    /// <summary>
    /// Filled per cell by CashBackPage.UpdateCourseTakenLsit and read by
    /// CashBackCommonItem.InitPage; a single instance is reused for all cells.
    /// </summary>
    public class LessonData : ISlideData
    {
        public bool IsReward;
        public int rewardNum;
        public bool HasReceive;
        public string lessonName;
        public Sprite bgSprite;
        public int[] bg_index = new int[10];
        public string[] nums = new string[10];
    }
    /// <summary>
    /// JsonUtility fills this type from the counter object by field name, so the fields must keep
    /// the JSON keys day, hour, min and sec.
    /// </summary>
    public class SurplusTimeInfo {
        public int day;
        public int hour;
        public int min;
        public int sec;
    }
}
