/*
 * Pop-up shop page that asks the server for the store list and builds one purchase item per entry.
 * It also fills an advertising carousel, a countdown for timed offers and a falling "online users"
 * counter. OnOpen records which page opened the shop, opens the parent unlock page and loads the
 * items. The same reload runs when the update-shop or login-succeeded notices arrive. OnClose uses
 * the recorded sender flags to decide topic visibility and which other pages to notify, and only
 * then clears the flags.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class ShopPage : UIPage
    {
        [SerializeField]
        private ShopItemBase[] m_ItemTemplates;
        [SerializeField]
        private RectTransform m_ItemView;
        [SerializeField]
        private Button m_BtnClassDetail;
        [SerializeField]
        private Sprite[] m_AdvertisePics;
        [SerializeField]
        private CarouselComponent m_AdvertisePlay;
        [SerializeField]
        private GameObject m_TimeObj;
        [SerializeField]
        private TimeCounter m_TimeCounter;
        [SerializeField]
        private Sprite[] m_Headers;
        [SerializeField]
        private Text m_UserCount;
        [SerializeField]
        private GameObject m_UserObj;
        [SerializeField]
        private Button m_Linshi;

        /// <summary>
        /// Shown user count, kept in PlayerPrefs so it carries over between sessions, and lowered
        /// by one on each series change.
        /// </summary>
        private int mUserCount;
        private float mTimeCount;//倒计时总时间
        private float mTimeOffset;//开始倒计时时偏移的时间

        /// <summary>
        /// Set in CheckSender from the type of the object that opened the page, read by the close
        /// logic, and cleared in ResetSender.
        /// </summary>
        private bool isFromLessonsContainer;
        private bool isFromParentCenter;
        private bool isFromSuggestBuyPage;
        private bool isFromCashBackPage;

        /// <summary>
        /// Makes the full open sequence run once per visit; OnClose clears it.
        /// </summary>
        private bool mIsComein;//是否进入过Shop页面
        private bool mIsInit;//视图是否初始化过
        private bool mIsStartTimer;//是否开始倒计时
        private bool mIsFromNewActivity = false;

        private ProxyEnMissions mEnProxy;
        public bool IsOpen { get; private set; }
        public bool IsFirstPay { get; set; }
        private ISeriesPlayer mSeriesPlayer;
        private List<ShopItemInfo> mItemInfoList;
        private List<ShopItemBase> mListBuyItemList;
        protected override void Init()
        {
            base.Init();

            // On first run a random count from 450 to 488 is picked (the integer Range excludes
            // 489) and saved; later runs reuse the saved value.
            if (PlayerPrefs.HasKey("UserCount"))
            {
                mUserCount = PlayerPrefs.GetInt("UserCount");
            }
            else
            {
                mUserCount = UnityEngine.Random.Range(450, 489);
                PlayerPrefs.SetInt("UserCount",mUserCount);
                PlayerPrefs.Save();
            }


            mSeriesPlayer = GetComponentInChildren<SeriesPlayer>(true);
            if (mSeriesPlayer != null)
            {
                ISeriesData[] headers;
                // Each header sprite becomes one series entry, and the entries are shuffled before
                // the player gets them. ChangeCount is hooked to the player's change event so the
                // user count drops as the series advances.
                headers = new SeriesData[m_Headers.Length];
                ISeriesData[] array = headers;
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = new SeriesData
                    {
                        Header = m_Headers[i]
                    };
                }


                DisorderArr<ISeriesData>(array);
                mSeriesPlayer.Init(array);
                (mSeriesPlayer as SeriesPlayer).onChange += ChangeCount;
            }
            // The header sprites are no longer referenced by the page after being copied into the
            // series entries.
            m_Headers = null;
            mEnProxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            mItemInfoList = new List<ShopItemInfo>();
            mListBuyItemList = new List<ShopItemBase>();
            m_BtnClassDetail.onClick.AddListener(OpenClassDetail);
            // Both a shop update and a successful login rebuild the item list, so items reflect
            // the login state after the login page closes.
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_UPDATE_SHOP, UpdateShopItems);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_LOGIN_SUCCEED, UpdateShopItems);
        }
        /// <summary>
        /// Swaps each position with a random later one, since the int Range upper bound is
        /// exclusive and rnd falls in [i+1, count-1]. As a result no element stays at its own
        /// index. Arrays of length 0 or 1 are left as they are.
        /// </summary>
        private void DisorderArr<T>(T[] arr) //随机打乱未知类型一维数组
        {
            if (arr == null)
            {
                return;
            }
            for (int i = 0, count = arr.Length; i < (count - 1); i++)
            {
                int rnd = UnityEngine.Random.Range((i + 1), count);
                T temp = arr[i];
                arr[i] = arr[rnd];
                arr[rnd] = temp;
            }
        }
        /// <summary>
        /// Shows the current value and then decrements it, so the display stops at 54: the call
        /// that shows 54 stores 53, and every later call returns early.
        /// </summary>
        void ChangeCount()
        {
            if (mUserCount < 54)
            {
                return;
            }
            m_UserCount.text = (mUserCount--).ToString();
        }
        private void Update()
        {
            // mIsStartTimer is set in GetShopItemsInfo once a positive countdown exists, and it is
            // cleared by ShowTime when the countdown runs out.
            if (mIsStartTimer)
            {
                ShowTime(Time.time);
            }
        }
        void ShowTime(float t)
        {
            // mTimeCount is the seconds remaining at the moment mTimeOffset was captured, so
            // subtracting the time elapsed since then gives the current remainder. Example: 3600
            // remaining captured at Time.time 10 gives 3600 - 70 + 10 = 3540 at Time.time 70.
            int leftTime = (int)(mTimeCount - t + mTimeOffset);
            // Once the remainder goes negative, the countdown is hidden and per-frame updates
            // stop. The text is still written once more with that value.
            if (leftTime < 0)
            {
                m_TimeObj.gameObject.SetActive(false);
                mIsStartTimer = false;
            }
            m_TimeCounter.ToString(leftTime);
        }
        [Serializable]
        class TimeCounter
        {
            [SerializeField]
            Text DayContent;
            [SerializeField]
            Text HourContent;
            [SerializeField]
            Text MiniteContent;
            [SerializeField]
            Text SecondContent;
            /// <summary>
            /// Splits a second count into zero-padded day, hour, minute and second fields, each
            /// followed by a small-size unit label. Example: 90061 gives 01, 01, 01, 01.
            /// </summary>
            public void ToString(float seconds)
            {
                DayContent.text = string.Format("{0}<size=18>天</size>", ((int)(seconds / 3600 / 24)).ToString("00"));
                HourContent.text = string.Format("{0}<size=18>时</size>", ((int)(seconds / 3600 % 24)).ToString("00"));
                MiniteContent.text = string.Format("{0}<size=18>分</size>", ((int)(seconds / 60) % 60).ToString("00"));
                SecondContent.text = string.Format("{0}<size=18>秒</size>", ((int)(seconds % 60)).ToString("00"));
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Topics are hidden and the sender recorded on every open, even when the rest of the
            // sequence is skipped because the page was already entered.
            HideTopic();
            CheckSender(sender);
            if (mIsComein)
                return;
            mIsComein = true;
            IsOpen = true;
            // The class-detail button is only offered to logged-in players.
            m_BtnClassDetail.gameObject.SetActive(Singletons<PlayerLocalData>.Instance.IsLogined);
            OpenParentUnlockPage();
            INotice n = null;
            // Passes a null notice so the same handler can serve both direct calls and
            // NoticeManager callbacks.
            UpdateShopItems(ref n);
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            IsOpen = false;
            Singletons<UIRootBusiness>.Instance.SetMaskAlpha(false);
            // These steps read the isFrom flags, so they must run before ResetSender clears them.
            ShouldCheckTopic();
            NotifyCloseOnPicbookPage();
            NotifyCloseOnLessonsPage();
            mIsComein = false;
            if (IsFirstPay)
            {
                IsFirstPay = false;
            }
            ResetSender();
        }

        public void UpdateShopItems(ref INotice notice)
        {
            // Old item objects are destroyed after a 0.1 s delay and the list is emptied before
            // the new request, so stale entries are not mixed with the server response. The
            // response arrives in GetShopItemsInfo.
            if (mItemInfoList.Count > 0)
            {
                mItemInfoList.Clear();
            }
            if (mListBuyItemList.Count > 0)
            {
                for (int i = 0; i < mListBuyItemList.Count; i++)
                {
                    if (mListBuyItemList[i] != null)
                    {
                        Destroy(mListBuyItemList[i].gameObject, 0.1f);
                    }
                }
                mListBuyItemList.Clear();
            }
            StoreListNotice storeListNotice = new StoreListNotice();
            storeListNotice.SendGetStoreList("3", GetShopItemsInfo);
        }
        private void NotifyCloseOnPicbookPage()
        {
            // The close notice for the picture-book unlock goes out only when the shop came from
            // SuggestBuyPage and the picture-book page reports IsLoginedButPageOpen.
            bool isLoginedButPageOpen = false;
            PicbookSelectPage picbookSelectPage = UIService<UIManager>.Instance.GetView<PicbookSelectPage>();
            if (picbookSelectPage != null)
            {
                isLoginedButPageOpen = picbookSelectPage.IsLoginedButPageOpen;
            }
            if (isFromSuggestBuyPage && isLoginedButPageOpen)
            {
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_CLOSE_PICTURE_BOOK_UNLOCK, false);
            }
        }
        private void NotifyCloseOnLessonsPage()
        {
            bool isLoginedButPageOpen = false;
            LessonsPage lessonsPage = UIService<UIManager>.Instance.GetView<LessonsPage>();
            // Sliding on the lessons page is re-enabled whenever that page exists, whatever page
            // opened the shop.
            lessonsPage?.AllowSlider();
            if (lessonsPage != null)
            {
                isLoginedButPageOpen = lessonsPage.IsLoginedButPageOpen;
            }
            if (isFromLessonsContainer && isLoginedButPageOpen)
            {
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_CLOSE_LESSONS_PAGE, false);
            }
        }
        private void ShouldCheckTopic()
        {
            bool specialVisable = false;
            // The special case applies only when the shop came from the lessons container and the
            // lessons page is missing or closed; in that case topics are shown. Otherwise topics
            // stay hidden when the player is not on the main flow or came from any tracked sender,
            // and are shown in all other cases.
            if (!CheckSpecialTopic(ref specialVisable))
            {
            
                if (mEnProxy.IsNotFromMainest || isFromLessonsContainer || isFromSuggestBuyPage || isFromCashBackPage || isFromParentCenter)
                {
                    HideTopic();
                }
                else
                {
                    ShowTopic();
                }
            }
            else
            {
                ShouldCheckSpecialTopic(specialVisable);
            }
            // The flag is consumed here, so the children-song back-menu button opens only once per
            // request.
            if (mEnProxy.IsOpenChildSongBackMenuBtn)
            {
                mEnProxy.IsOpenChildSongBackMenuBtn = false;
                ViewLoader.CheckUpdateAndOpenView("ui_children_song", "ChildrenSongBackMenuBtn", null, true);
            }
        }
        /// <summary>
        /// The returned value and specialVisable are always equal, so the caller passes true to
        /// ShouldCheckSpecialTopic whenever this returns true.
        /// </summary>
        private bool CheckSpecialTopic(ref bool specialVisable)
        {
            bool visable = false;
            LessonsPage lessonsPage = UIService<UIManager>.Instance.GetView<LessonsPage>();
            if (!(lessonsPage != null ? lessonsPage.IsOpen : false))
            {
                if (isFromLessonsContainer)
                {
                    visable = true;
                }
            }
            specialVisable = visable;
            return visable;
        }
        private void HideTopic()
        {
            // Sends SetTopicsVisible with false through the method-parameter helper; ShowTopic and
            // ShouldCheckSpecialTopic send the same call with true or the given flag.
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", false), "Notice", null, false);
        }
        private void ShowTopic()
        {
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", true), "Notice", null, false);
        }
        private void ShouldCheckSpecialTopic(bool specialVisable)
        {
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", specialVisable), "Notice", null, false);
        }
        private void OpenParentUnlockPage()
        {
            // ClosePage is registered before the unlock page opens so that closing the unlock page
            // can also close the shop.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER, ClosePage);
            ParentUnlockArg arg = new ParentUnlockArg();
            // If the page's first child is inactive, the unlock page is given a callback that
            // activates it once the target opens.
            if (!transform.GetChild(0).gameObject.activeSelf)
            {
                arg.onOpenTarget = ()=> {
                    transform.GetChild(0).gameObject.SetActive(true);
                };
            }
            ViewLoader.CheckUpdateAndOpenView(arg, "ui_parent_unlock_page", "ParentUnlockPage", this);
        }
        private void ClosePage(ref INotice notice)
        {
            // The handler removes itself, so each OpenParentUnlockPage call gets at most one close
            // response. The shop is closed only if it is still open.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER, ClosePage);
            if (IsOpen)
                BeforePageClose();
        }
        private void CheckSender(object sender)
        {
            // Only one flag can be true, since each tests a different sender type; a null or other
            // sender leaves all four false.
            isFromLessonsContainer = sender is LessonsContainer;
            isFromSuggestBuyPage = sender is SuggestBuyPage;
            isFromParentCenter = sender is ParentSetting;
            isFromCashBackPage = sender is CashBackPage;
        }
        private void ResetSender()
        {
            if (isFromLessonsContainer)
            {
                isFromLessonsContainer = false;
            }
            if (isFromSuggestBuyPage)
            {
                isFromSuggestBuyPage = false;
            }
            if (isFromParentCenter)
            {
                isFromParentCenter = false;
            }
            if (isFromCashBackPage)
            {
                isFromCashBackPage = false;
            }
        }
        private void OpenClassDetail()
        {
            UIHourDetailedArg arg = new UIHourDetailedArg();
            UIService<UIManager>.Instance.OpenUI(this, arg);
        }

        void GetShopItemsInfo(JSONObject obj)
        {
            // An empty list only shows a tip and leaves the carousel and timer as they were.
            if (obj.Count == 0)
            {
                UIUtils.ShowTip("暂无商品信息", 1f, 0.7f);
                return;
            }
            for (int i = 0; i < obj.Count; i++)
            {
                mItemInfoList.Add(GameServerResult.CreateFromObject<ShopItemInfo>(obj[i]));
            }
            List<AdvertiseData> adDatas = new List<AdvertiseData>();
            // The carousel always starts with the activity banner at picture index 0, which opens
            // the cash-back rules and hides the timer and user-count objects.
            adDatas.Add(new AdvertiseData()
            {
                PicIndex = 0,
                Picture = m_AdvertisePics[0],
                ClickCallback = OpenActivity,
                TimeCounterCallback = () =>
                {
                    m_TimeObj.SetActive(false);
                    m_UserObj.SetActive(false);
                }
            });
            bool isRight = true;//商品是否符合规定
            bool isHasLinshiActivity = false;
            // Types 3, 30 and 40 use the first template with title and per-course price. Types 50,
            // 60 and 70 use the second template with lesson counts. Types 40, 30, 50, 60 and 70
            // map to carousel pictures 1 to 5, while type 3 keeps -1 and gets no carousel entry.
            for (int i = 0; i < mItemInfoList.Count; i++)
            {
                bool hasTimer = false;
                bool hasUserCount = false;//商店内在线用户数量
                ShopItemBase shopItemBase = null;
                int actId = mItemInfoList[i].activity_type;
                int advertisePicIndex = -1;
                switch (actId)
                {
                    case 3:
                    case 30:
                    case 40:
                        if (actId == 40) advertisePicIndex = 1;
                        else if (actId == 30) advertisePicIndex = 2;

                        shopItemBase = Instantiate(m_ItemTemplates[0]);
                        shopItemBase.Init();
                        shopItemBase.Title = mItemInfoList[i].n_cn;

                        shopItemBase.Price = float.Parse(mItemInfoList[i].promote_rmb_price).ToString();
                        shopItemBase.AveragePrice = float.Parse(mItemInfoList[i].per_course_price).ToString();
                        break;
                    case 50:
                    case 60:
                    case 70:
                        if (actId == 50) advertisePicIndex = 3;
                        else if (actId == 60) advertisePicIndex = 4;
                        else
                        {
                            // Type 70 turns on the user count and removes the first carousel
                            // entry. Because later entries are appended, that entry is the
                            // activity banner when this is the first type-70 item.
                            advertisePicIndex = 5;
                            hasUserCount = true;
                            isHasLinshiActivity = true;
                            adDatas.RemoveAt(0);
                        }

                        shopItemBase = Instantiate(m_ItemTemplates[1]);
                        shopItemBase.Init();
                        shopItemBase.GiveLessonCount = mItemInfoList[i].give_lessons;
                        shopItemBase.LessonCount = mItemInfoList[i].get_num;

                        shopItemBase.Price = float.Parse(mItemInfoList[i].promote_rmb_price).ToString();
                        break;
                    default:
                        isRight = false;
                        break;
                }
                string storeDescr = actId == 70 ? "首发期加赠10课时，限量抢购" : "畅玩小O英语\n畅享定期更新，精彩不断的儿歌与绘本";
                // isRight is never set back to true, so the first unknown activity type stops the
                // whole build. Items already created stay in the list and parent, but the carousel
                // and timer are not updated.
                if (!isRight)
                {
                    UIUtils.ShowTip("暂无商品信息", 1f, 2f);
                    Debug.Log("product info:" + obj.ToString());
                    return;
                }
                //starttime 表示限时的商品已开始，有倒计时结束时间
                if (!string.IsNullOrEmpty(mItemInfoList[i].start_time) && advertisePicIndex != 5)
                {
                    hasTimer = true;
                    DateTime n = DateTime.UtcNow;
                    DateTime dt = new DateTime(1970, 1, 1);
                    TimeSpan ts = n - dt;
                    mTimeCount = (float)(double.Parse(mItemInfoList[i].end_time) - ts.TotalSeconds);
                    mTimeOffset = Time.time;
                }
                shopItemBase.Parent = m_ItemView;
                shopItemBase.OriginPrice = float.Parse(mItemInfoList[i].rmb_price).ToString();
                shopItemBase.Description = "立即购买";

                // Each item gets its own pooled pay argument, which its pay callback captures.
                StorePayUIArg arg = Pooling<StorePayUIArg>.From();
                arg.SubmitItem = new StoreItem
                {
                    StoreDescr = storeDescr,
                    StoreId = mItemInfoList[i].store_id,
                    SaleNum = mItemInfoList[i].sale_num,
                    Num = int.Parse(mItemInfoList[i].get_num),
                    ActivityId = mItemInfoList[i].activity_type,
                    OriginalPrice = float.Parse(mItemInfoList[i].promote_rmb_price),
                    Price = float.Parse(mItemInfoList[i].rmb_price)
                };
                UnityAction shopItemPayCallback = () =>
                {
                    // A guest is sent to the login page and mIsFromNewActivity is set. The rebuild
                    // after the login notice can then warn if no type-70 offer is left.
                    if (!Singletons<PlayerLocalData>.Instance.IsLogined)
                    {
                        mIsFromNewActivity = true;
                        ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
                        return;
                    }
                    ViewLoader.CheckUpdateAndOpenView(arg, "ui_store_pay_page", "ConfirmPayPage", this);
                };

                // The separate button is rebound to the type-70 item's purchase, replacing any
                // earlier listener.
                if (actId == 70 && m_Linshi != null)
                {
                    m_Linshi.onClick.RemoveAllListeners();
                    m_Linshi.onClick.AddListener(shopItemPayCallback);
                }

                // Captures this item's hasTimer and hasUserCount, so the carousel shows the
                // countdown and user count only while this item's picture is displayed.
                UnityAction timerCounterCallback = () =>
                {
                    if (hasTimer)
                    {
                        m_TimeObj.SetActive(true);
                    }
                    else
                    {
                        m_TimeObj.SetActive(false);
                    }
                    if (hasUserCount)
                    {
                        m_UserObj.SetActive(true);
                    }
                    else
                    {
                        m_UserObj.SetActive(false);
                    }
                };
                shopItemBase.ClickCallback = shopItemPayCallback;
                mListBuyItemList.Add(shopItemBase);

                if (advertisePicIndex > 0)
                {
                    // Only the first item for each picture index creates a carousel entry, and
                    // index -1 never does.
                    if (adDatas.Find(item => item.PicIndex == advertisePicIndex) == null)
                    {
                        adDatas.Add(new AdvertiseData()
                        {
                            Picture = m_AdvertisePics[advertisePicIndex],
                            ClickCallback = shopItemPayCallback,
                            PicIndex = advertisePicIndex,
                            TimeCounterCallback = timerCounterCallback
                        });
                    }
                }
            }
            if (mItemInfoList.Find(t => t.activity_type == 70) != null)
            {
                // The series player, and with it the falling user count, only plays while a
                // type-70 offer is listed.
                mSeriesPlayer.Play();
            }
            else
            {
                mSeriesPlayer.Stop();
            }

            if (mTimeCount > 0 && !mIsStartTimer)
            {
                mIsStartTimer = true;
            }
            // The carousel is built on the first successful load and only refreshed with new data
            // afterwards.
            if (!mIsInit)
            {
                m_AdvertisePlay.InitCarouselItemCollections(adDatas.ToArray());
                m_AdvertisePlay.SetMaskVisable(false);
            }
            else
            {
                m_AdvertisePlay.RefreshCarouselItemData(adDatas.ToArray());
                m_AdvertisePlay.SetMaskVisable(false);
            }
            if (!mIsInit)
            {
                mIsInit = true;

            }
            // The countdown object starts hidden; the carousel's per-item callbacks show it for
            // timed items.
            m_TimeObj.SetActive(false);

            // After a login started from a purchase, an alert says the activity has ended when no
            // type-70 item was in the new list. The flag is then cleared either way.
            if (mIsFromNewActivity && Singletons<PlayerLocalData>.Instance.IsLogined && !isHasLinshiActivity)
            {
                UIUtils.OpenAlert("", "该活动已参与或已结束,请关注其他优惠活动");
            }
            mIsFromNewActivity = false;
        }

        void OpenActivity()
        {
            ViewLoader.CheckUpdateAndOpenView(new CashBackRulesUIArg(), "ui_cash_back_rules_page", "CashBackRulesPage", this);
        }

        protected override void Purge()
        {
            base.Purge();
            // The user count is saved again so the decremented value carries over to the next
            // session.
            PlayerPrefs.SetInt("UserCount", mUserCount);
            PlayerPrefs.Save();
        }

        public override UIShowMode PanelShowMode
        {
            get
            {
                // The page is shown as a pop-up over other views.
                return UIShowMode.PopUp;
            }
        }

    }
}
