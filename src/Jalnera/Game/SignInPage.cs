/*
 * Drives the daily sign-in popup: a carousel of daily cards, a sign-in progress line and a
 * ShareLearning card. Init builds 30 days of card data from SignInPageConfig, creates the slide
 * units, hooks the carousel events and moves every animated element to its start position. When
 * ParentSetting opens the page it only loads the sign-in history; any other opener first posts a
 * sign-in. The server callbacks either open the share card with the new day's stats or load the
 * records, update the line and play the entry animation. BeforePageClose, which a finished share
 * also triggers, chooses between dismissing only the share card, returning to the main view, or
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class SignInPage : UIPage
    {
        //总数
        [SerializeField]
        private int m_Count = 5;
        /// <summary>
        /// 共计天数
        /// </summary>
        [SerializeField]
        private int m_TotalSigns = 16;
        //缩放曲线
        [SerializeField]
        private AnimationCurve m_Curve;
        /// <summary>
        /// Curve shaping the slide-in of StartEffect.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_ItemCurve;
        /// <summary>
        /// Curve shaping the slide-out of EndEffect.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_ItemEndCurve;
        /// <summary>
        /// 背景图片
        /// </summary>
        [SerializeField]
        private Image m_BgImg;
        //可滑动的视窗
        [SerializeField]
        private SlideView1 m_ScrollView;
        //模板
        [SerializeField]
        private SlideUnit m_Template;
        /// <summary>
        /// 签到条
        /// </summary>
        [SerializeField]
        private SignLine m_Signline;
        /// <summary>
        /// 分享学习成果界面
        /// </summary>
        [SerializeField]
        private ShareLearning m_Share;
        /// <summary>
        /// 签到卡片
        /// </summary>
        [SerializeField]
        private GameObject m_SignCards;
        /// <summary>
        /// Sign-line background, moved between Y -106.5 (start and exit) and 106.5 (shown).
        /// </summary>
        [SerializeField]
        private RectTransform m_SignLineBg;
        /// <summary>
        /// Close button. InitPos(false) and StartEffect(false) leave it where it is, so it can stay
        /// on screen while the share card is open.
        /// </summary>
        [SerializeField]
        private RectTransform m_CloseRect;
        /// <summary>
        /// Title, moved between Y -776 (start and exit) and -49 (shown).
        /// </summary>
        [SerializeField]
        private RectTransform m_TitleRect;
        /// <summary>
        /// Viewport of the carousel; InitView sizes its width to match the screen's aspect ratio.
        /// </summary>
        [SerializeField]
        private RectTransform m_ViewRect;
        //数据
        private SignInData[] mDatas;
        //Sildeitem集合
        private ISlideUnit[] mItems;
        //自身
        private RectTransform mRect;
        //签到记录
        private SignItem[] mRecords;
        //配置表
        private SignInPageConfig mConfig;
        /// <summary>
        /// 首次签到
        /// </summary>
        private bool mIsFirstSignIn = true;
        /// <summary>
        /// 是否从家长设置打开界面
        /// </summary>
        private bool mIsFromParesetting;
        /// <summary>
        /// 是否自动跳转
        /// </summary>
        private bool mIsAuto;
        //初始化
        protected override void Init()
        {
            base.Init();
            mRect = this.transform as RectTransform;
            // The config must exist before m_Share.Init and InitView read it.
            mConfig = new SignInPageConfig();
            m_Share.Init(mConfig);
            InitView();
            // InitView creates the slide units that InitPos then positions, so the order of these
            // calls matters.
            InitPos();
            // A completed share runs the same close logic as the close button.
            m_Share.onShareOver += BeforePageClose;
        }

        private void InitPos(bool isContainCloseBtn = true)
        {
            Vector2 pos = Vector2.zero;
            // Every carousel item starts at Y -650, the same Y that EndEffect sends them to.
            for (int i = 0; i < m_ScrollView.ItemCount; i++)
            {
                pos = m_ScrollView.Left<PicItem>(i).Position2D;
                pos.y = -650;
                m_ScrollView.Left<PicItem>(i).Position2D = pos;
            }
            m_SignLineBg.anchoredPosition = new Vector2(0, -106.5f);
            pos = m_TitleRect.anchoredPosition;
            pos.y = -776;
            m_TitleRect.anchoredPosition = pos;
            // false keeps the close button where it is, for example at the shown Y that
            // SignInCallback gives it.
            if (isContainCloseBtn)
            {
                pos = m_CloseRect.anchoredPosition;
                pos.y = -776;
                m_CloseRect.anchoredPosition = pos;
            }
        }

        //关闭前
        protected override void BeforePageClose()
        {
            // Opened from ParentSetting, a close first dismisses an open share card and replays
            // the entry animation without the close button; a second close hides the page, resets
            // positions, clears the flag and makes the background transparent again.
            if (mIsFromParesetting)
            {
                if (m_Share.IsVisable)
                {
                    m_Share.Close();
                    InitPos(false);
                    StartEffect(false);
                    m_SignCards.SetActive(true);
                    m_ScrollView.IsForbiddenSlide = false;
                }
                else
                {
                    Close();
                    InitPos();
                    mIsFromParesetting = false;
                    Color color = Color.white;
                    color.a = 0;
                    m_BgImg.color = color;
                }
            }
            else
            {
                // The flag is cleared only when a sign-in request fails, so after a successful
                // sign-in the share card is shown at once and closing it leaves for the main view
                // immediately, with no exit animation.
                if (mIsFirstSignIn)
                {
                    m_Share.Close();
                    m_SignCards.SetActive(true);
                    m_ScrollView.IsForbiddenSlide = false;
                    InitPos();
                    OnEnterMainest();
                    Close();
                }
                else
                {
                    // From the history view, closing an open share card returns to the cards.
                    // Otherwise the exit animation plays and the main view is entered after a
                    // timer.
                    if (m_Share.IsVisable)
                    {
                        m_Share.Close();
                        InitPos(false);
                        StartEffect(false);
                        m_SignCards.SetActive(true);
                        m_ScrollView.IsForbiddenSlide = false;
                    }
                    else
                    {
                        // EndEffect closes the page through the base handler after 0.33 s; the
                        // timer separately calls OnEnterMainest.
                        EndEffect();
                        FramesTimer timer = new FramesTimer(0.2f, 1);
                        timer.Start(OnEnterMainest, null, 1f);
                    }
                }
            }
        }

        /// <summary>
        /// Posts two notices: EnterViewProcess with "mainest" and "hideMainestToUp", then
        /// SetTopicsVisible with true. Every path that leaves sign-in for the main view calls this.
        /// </summary>
        private void OnEnterMainest()
        {
            MethodParmsExtensions.VarEnd<INotice>(
                MethodParmsExtensions.Var<string>(MethodParmsExtensions.Var<string>("EnterViewProcess", "mainest"), "hideMainestToUp"),
                "Notice", (INotice)null, false);
            MethodParmsExtensions.VarEnd<INotice>(
                MethodParmsExtensions.Var<bool>("SetTopicsVisible", true),
                "Notice", (INotice)null, false);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Scales the cards once on open, because ScaleItems otherwise runs only while the view
            // slides.
            ScaleItems(mItems);
            // Only a ParentSetting opener skips the sign-in request, loads the history, marks the
            // page and fades the background in over 0.33 s.
            if (sender is ParentSetting)
            {
                GetRecordFromServer();
                mIsFromParesetting = true;
                TweenUtils.FadeTo(m_BgImg, 1, 0.33f, EaseType.Linear);
            }
            else
            {
                SignIn();
            }
        }

        /// <summary>
        /// Slides the cards, sign line, title and optionally the close button toward their shown Y
        /// over 0.33 s. Slots 0 and 4 wait 0.15 s, slots 1 and 3 wait 0.05 s and slot 2 starts at
        /// once, so the cards rise from the middle outward. It reads slots 0 to 4, so the view
        /// needs at least five items.
        /// </summary>
        private void StartEffect(bool isContainCloseBtn = true)
        {
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(0).RectTrans, m_ItemCurve, 0, 0.33f, EaseType.Linear).SetDelay(0.15f);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(1).RectTrans, m_ItemCurve, 0, 0.33f, EaseType.Linear).SetDelay(0.05f);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(2).RectTrans, m_ItemCurve, 0, 0.33f, EaseType.Linear);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(3).RectTrans, m_ItemCurve, 0, 0.33f, EaseType.Linear).SetDelay(0.05f);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(4).RectTrans, m_ItemCurve, 0, 0.33f, EaseType.Linear).SetDelay(0.15f);
            TweenUtils.AnchoredYFromCurve(m_SignLineBg, m_ItemCurve, 106.5f, 0.33f, EaseType.Linear);
            TweenUtils.AnchoredYFromCurve(m_TitleRect, m_ItemCurve, -49, 0.33f, EaseType.Linear);
            if (isContainCloseBtn)
            {
                TweenUtils.AnchoredYFromCurve(m_CloseRect, m_ItemCurve, -45.6f, 0.33f, EaseType.Linear);
            }
        }

        /// <summary>
        /// Mirror of StartEffect with the same staggered delays, moving everything back to its
        /// InitPos start Y (the close button goes to -778).
        /// </summary>
        private void EndEffect()
        {
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(0).RectTrans, m_ItemEndCurve, -650, 0.33f, EaseType.Linear).SetDelay(0.15f);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(1).RectTrans, m_ItemEndCurve, -650, 0.33f, EaseType.Linear).SetDelay(0.05f);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(2).RectTrans, m_ItemEndCurve, -650, 0.33f, EaseType.Linear);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(3).RectTrans, m_ItemEndCurve, -650, 0.33f, EaseType.Linear).SetDelay(0.05f);
            TweenUtils.AnchoredYFromCurve(m_ScrollView.Left<PicItem>(4).RectTrans, m_ItemEndCurve, -650, 0.33f, EaseType.Linear).SetDelay(0.15f);
            TweenUtils.AnchoredYFromCurve(m_SignLineBg, m_ItemEndCurve, -106.5f, 0.33f, EaseType.Linear);
            TweenUtils.AnchoredYFromCurve(m_TitleRect, m_ItemEndCurve, -776, 0.33f, EaseType.Linear);
            TweenUtils.AnchoredYFromCurve(m_CloseRect, m_ItemEndCurve, -778, 0.33f, EaseType.Linear);
            // Calls base.BeforePageClose rather than this override, so the exit does not run the
            // branching above again.
            UIUtils.TimerCount(0.33f, base.BeforePageClose);
        }

        #region 签到处理
        /// <summary>
        /// 签到
        /// </summary>
        private void SignIn()
        {
            // The pooled notice serves only this synchronous send and is returned right after it.
            NoticeSignIn notice = Pooling<NoticeSignIn>.From();
            ProfileProxy profile = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>((int)ProxyType.ProxyProfie);
            ProxyEnMissions missionProxy = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>((int)ProxyType.ProxyEnMissions);
            // Registered before sending so the result is caught; SignInCallback unregisters it.
            Singletons<NoticeManager>.Instance.Register((int)SceneNoticeBase.PreSignInResult, SignInCallback);
            int count = missionProxy.LearnOverviewData.LessonLearnd;
            // The second-to-last argument is a random int in 40..59; Random.Range with ints
            // excludes the upper bound.
            // The reward is the configured stars of the day being signed (the day after the loaded records).
            int day = Mathf.Min(mRecords == null ? 0 : mRecords.Length, mConfig.TotalDay - 1);
            notice.SignInCourse(profile.UserId, profile.ChildID, count.ToString(), Random.Range(40, 60).ToString(), GetMottoId(), mConfig[day].StarCount);
            Pooling<NoticeSignIn>.To(notice);
            // The loading widget stays until a callback runs CloseLoading.
            NormalLoadingWidget.Loading();
        }

        /// <summary>
        /// Draws an integer id from 1 to 299 and redraws until no loaded record has the same
        /// MottoId. Without records the first draw is kept. The float only ever holds whole
        /// numbers, so ToString gives plain digits such as "42".
        /// </summary>
        private string GetMottoId()
        {
            float randomValue = Random.Range(1, 300);
            while (true)
            {
                bool isSame = false;
                if (mRecords == null)
                {
                    return randomValue.ToString();
                }
                for (int i = 0; i < mRecords.Length; i++)
                {
                    if (mRecords[i].MottoId == randomValue)
                    {
                        isSame = true;
                        break;
                    }
                }
                if (!isSame)
                {
                    break;
                }
                else
                {
                    randomValue = Random.Range(1, 300);
                }
            }
            return randomValue.ToString();
        }

        private void SignInCallback(ref INotice param)
        {
            // Unregisters first, so this handler runs for a single result whatever its task id.
            Singletons<NoticeManager>.Instance.Unregister((int)SceneNoticeBase.PreSignInResult, SignInCallback);
            var cbNotice = param as NetResultNotice;
            if (cbNotice.NetTaskID == (int)NetTaskInfo.SIGNIN)
            {
                if (cbNotice.IsNetSuccess)
                {
                    CloseLoading();
                    SignInResult result = cbNotice.GetNetResult<SignInResult>();
                    // Resets the cards and title without animation and puts the close button at
                    // its shown Y of -45.6 directly, because the entry effect does not play on
                    // this path.
                    InitPos(false);
                    Vector2 pos = m_CloseRect.anchoredPosition;
                    pos.y = -45.6f;
                    m_CloseRect.anchoredPosition = pos;
                    // sign_count is 1-based, so a count of 4 picks mDatas[3].
                    SignInData current = mDatas[result.sign_detail.sign_count - 1];
                    m_Share.Open(true, current.Picture, current.Slogan, result.sign_detail.sign_count, result.sign_detail.per_count, result.sign_detail.time_length);
                }
                else
                {
                    // Clearing the flag sends later closes through the animated path instead of
                    // leaving immediately.
                    mIsFirstSignIn = false;
                    float code = cbNotice.GetNetResult<GameServerResult>().ret_code;
                    // For 5003 and 5004 the history is loaded instead. For 5005, the lesson is not
                    // finished and the page returns to the main view. Other codes also load
                    // the history.
                    if (5003f.Equals(code) || 5004f.Equals(code))
                    {
                        GetRecordFromServer();
                    }
                    else if (5005f.Equals(code))
                    {
                        CloseLoading();
                        UIUtils.OpenMessageBox("提示", "你还没有完成课程哦!", () =>
                       {
                           OnEnterMainest();
                           Close();
                       }, null);
                    }
                    else
                    {
                        GetRecordFromServer();
                    }
                }
            }
        }
        #endregion

        #region 获取签到记录
        /// <summary>
        /// 从服务器获取签到记录
        /// </summary>
        private void GetRecordFromServer()
        {
            // Same pooled send-and-return pattern as SignIn.
            NoticeSignIn notice = Pooling<NoticeSignIn>.From();
            ProfileProxy profile = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>((int)ProxyType.ProxyProfie);
            Singletons<NoticeManager>.Instance.Register((int)SceneNoticeBase.PreSignInResult, GetRecords);
            notice.GetRecord(profile.UserId, profile.ChildID);
            Pooling<NoticeSignIn>.To(notice);
            // A 2 s fallback: if no record result has cleared mIsAuto by then, AutoSign shows the
            // page with zero signed days.
            TweenUtils.Timer(2f, AutoSign);
            mIsAuto = true;
        }
        #region 当获取service records 频繁超时时
        /// <summary>
        /// Fallback run by the timer. It does nothing once GetRecords has handled a response;
        /// otherwise it shows an empty line and the entry animation.
        /// </summary>
        private void AutoSign()
        {
            if (mIsAuto)
            {
                CloseLoading();
                m_Signline.SignInTotalDays = 0;
                m_Signline.UpdatePointState(0);
                // Unregistered so a late response cannot replay the entry animation.
                Singletons<NoticeManager>.Instance.Unregister((int)SceneNoticeBase.PreSignInResult, GetRecords);
                SortItem();
                StartEffect();
            }
        }
        #endregion
        private void CloseLoading()
        {
            var loading = UIService<UIManager>.Instance.GetView<NormalLoadingWidget>();
            // Casting to UnityEngine.Object uses Unity's overloaded null check, which also treats
            // a destroyed widget as null.
            if ((Object)loading != null)
            {
                loading.Close();
            }
        }
        /// <summary>
        /// 获取签到记录返回
        /// </summary>
        /// <param name="param"></param>
        private void GetRecords(ref INotice param)
        {
            // Clearing mIsAuto cancels the AutoSign fallback.
            mIsAuto = false;
            CloseLoading();
            Singletons<NoticeManager>.Instance.Unregister((int)SceneNoticeBase.PreSignInResult, GetRecords);
            var cbNotice = param as NetResultNotice;
            // Results for other tasks are ignored, but the handler is already unregistered.
            if (cbNotice.NetTaskID == (int)NetTaskInfo.GETRECORD)
            {
                if (cbNotice.IsNetSuccess)
                {
                    // On success the number of records becomes the signed-day count on the line;
                    // null or empty records, like a failed request, give 0.
                    mRecords = cbNotice.GetNetResult<SignInRecord>().RecordItems;
                    if (mRecords == null || mRecords.Length == 0)
                    {
                        m_Signline.SignInTotalDays = 0;
                        m_Signline.UpdatePointState(0);
                    }
                    else
                    {
                        m_Signline.SignInTotalDays = mRecords.Length;
                        m_Signline.UpdatePointState(m_Signline.SignInTotalDays);
                    }
                    SortItem();
                    StartEffect();
                }
                else
                {
                    m_Signline.SignInTotalDays = 0;
                    m_Signline.UpdatePointState(0);
                    SortItem();
                    StartEffect();
                }
            }
        }
        #endregion

        #region UI
        /// <summary>
        /// InitSignData must come first because CreateSlideUnitItem reads mDatas. The slider then
        /// takes the units and the data, and the scroll events keep scale, content and draw order
        /// up to date.
        /// </summary>
        private void InitView()
        {
            InitSignData();
            CreateSlideUnitItem();
            // Gives the viewport the screen's aspect ratio in canvas units. For example, reference
            // height 1334 on a 1080x1920 screen gives 1334 / 1920 × 1080 ≈ 750.4.
            m_ViewRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, UIService<UIManager>.Instance.CanvasResolution.y / Screen.height * Screen.width);
            m_ScrollView.onSliding += ScaleItems;
            m_ScrollView.InitSlider(ref mItems, mDatas, false);
            m_ScrollView.onUnitChange += UpdateState;
            m_ScrollView.onStop += SortItem;
            m_Signline.Init(mConfig.AllDetails);
        }

        /// <summary>
        /// Instantiates m_Count units from the template and fills them from the first m_Count days,
        /// so m_Count cannot exceed the 30 entries of mDatas.
        /// </summary>
        private void CreateSlideUnitItem()
        {
            mItems = new ISlideUnit[m_Count];
            for (int i = 0; i < m_Count; i++)
            {
                var item = Instantiate(m_Template) as PicItem;
                item.Init();
                item.PicSprite = mDatas[i].Picture;
                item.Day = mDatas[i].Day;
                item.name = i.ToString();
                // item is declared inside the loop, so each lambda keeps its own unit and reads
                // its Day at click time. After UpdateState reuses a unit, a tap opens the day that
                // unit now shows.
                item.onClick += () => OpenShareLearning(item.Day);
                mItems[i] = item;
            }
        }

        /// <summary>
        /// Builds one entry per config day for indices 0 to 29. It loads the card sprite by name
        /// from Resources and joins the English and Chinese slogans with a newline.
        /// </summary>
        private void InitSignData()
        {
            mDatas = new SignInData[30];
            for (int i = 0; i < mDatas.Length; i++)
            {
                mDatas[i] = new SignInData()
                {
                    Picture = Resources.Load<Sprite>("UI/ui_common_assets/signin_cards/".Append(mConfig[i].CardName)),
                    Day = mConfig[i].Day,
                    Slogan = mConfig[i].SloganEnglish.Append("\n").Append(mConfig[i].SloganChinese)
                };
            }
        }

        /// <summary>
        /// 打开分享界面
        /// </summary>
        /// <param name="day">Day.</param>
        private void OpenShareLearning(int day)
        {
            // Locks the carousel and hides the cards while the share card is open; BeforePageClose
            // undoes both.
            m_ScrollView.IsForbiddenSlide = true;
            m_SignCards.SetActive(false);
            // Days are 1-based, so day 1 reads mDatas[0].
            SignInData data = mDatas[day - 1];
            int recordCount = mRecords == null ? 0 : mRecords.Length;
            // A day beyond the loaded history shows zeros and is never current. With 5 records,
            // day 7 shows zeros; day 5 is current and shows record [4]; day 3 shows record [2].
            // Both signed cases show 5 total days.
            if (recordCount < day)
            {
                m_Share.Open(day == recordCount, data.Picture, data.Slogan, 0, 0, 0);
            }
            else
            {
                m_Share.Open(day == recordCount, data.Picture, data.Slogan, recordCount,
                    mRecords[day - 1].PerCount, mRecords[day - 1].TimeLength);
            }
        }

        /// <summary>
        /// 更改item状态
        /// </summary>
        /// <param name="arg0">Arg0.</param>
        /// <param name="arg1">Arg1.</param>
        private void UpdateState(ISlideUnit arg0, ISlideData arg1)
        {
            // Called when the carousel reuses a unit for another day. The unit gets that day's
            // picture and number, and the line highlights the day now in centre slot 2.
            PicItem unit = arg0 as PicItem;
            SignInData data = arg1 as SignInData;
            unit.PicSprite = data.Picture;
            unit.Day = data.Day;
            m_Signline.UpdatePointState(m_ScrollView.Left<PicItem>(2).Day);
            SortItem();
        }

        /// <summary>
        /// 排序
        /// </summary>
        private void SortItem()
        {
            // Each call raises an item to the top, so the final draw order from bottom to top is
            // slots 0, 1, 4, 3, 2, with the centre card drawn over all others.
            m_ScrollView.Left<PicItem>(0).RectTrans.SetAsLastSibling();
            m_ScrollView.Left<PicItem>(1).RectTrans.SetAsLastSibling();
            m_ScrollView.Left<PicItem>(4).RectTrans.SetAsLastSibling();
            m_ScrollView.Left<PicItem>(3).RectTrans.SetAsLastSibling();
            m_ScrollView.Left<PicItem>(2).RectTrans.SetAsLastSibling();
            for (int i = 0; i < m_ScrollView.ItemCount; i++)
            {
                PicItem item = m_ScrollView.Left<PicItem>(i);
                // Only the centre slot 2 is shown in colour.
                if (i != 2)
                {
                    item.IsGray = true;
                }
                else
                {
                    item.IsGray = false;
                }
            }
        }

        /// <summary>
        /// 缩放Items
        /// </summary>
        private void ScaleItems(ISlideUnit[] items)
        {
            // Maps each unit's x to 0 to 1 across the page width, with x = 0 giving 0.5 and x =
            // -width/2 giving 0. The result is clamped and evaluated on m_Curve for a uniform
            // scale, so the curve sets how cards shrink away from the centre.
            var width = mRect.rect.width;
            PicItem unit = null;
            for (int i = 0; i < items.Length; i++)
            {
                unit = items[i] as PicItem;
                var normalizedX = Mathf.Clamp01((width / 2 + unit.Position2D.x) / width);
                if (normalizedX >= 0 && normalizedX <= 1)
                {
                    unit.ItemScale = m_Curve.Evaluate(normalizedX) * Vector3.one;
                }
            }
        }
        #endregion

        /// <summary>
        /// Shown as a pop-up over the current view.
        /// </summary>
        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.PopUp;
            }
        }
    }
}
