/*
 * Runs the game's start screen. Opening the page dispatches the page-open notice, closes or loads
 * the version widget, and plays the title effect, which then shows the loading progress bar. A
 * login-state notice either enables the start button or schedules an automatic start. Starting
 * sends one next-game request per level after a two-second timer and counts the replies in a
 * shared counter; at zero, the topic entrance and then the user overview UI open, the state
 * machine is pointed at the main state, and the game-start notice plays the exit effect and
 * releases this page. UIEffectGroup maps string keys to serialized effect components; its Init
 * must run before StartEffect or Clean.
 */
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Data;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏的开始页
    /// </summary>
    public class GameStartPage : GameUIPage, IPointerDownHandler
    {
        /// <summary>
        /// 登录成功的通知常量值定义
        /// </summary>
        public const string LOGIN_SUCCESS = "loginSuccess";
        /// <summary>
        /// 显示登陆UI成功的通知常量值定义
        /// </summary>
        public const string SHOW_LOGIN = "loginShowed";
        /// <summary>
        /// 显示主界面成功的通知常量值定义
        /// </summary>
        public const string SHOW_MAINEST = "mainestShowed";
        /// <summary>
        /// Faded back to full opacity on QuitLogin, and its transform is sent with
        /// SetIgnoreOnGameStart when the page exits.
        /// </summary>
        [SerializeField]
        private Image m_BgImage;
        [SerializeField]
        private Button m_StartButton;
        /// <summary>
        /// Must contain the keys "showTitles", "showStartButton" and "exitView", because
        /// StartEffect looks effects up by these names.
        /// </summary>
        [SerializeField]
        private UIEffectGroup m_UIEffects;
        /// <summary>
        /// When true, the button gets a click handler in Init and is enabled after login. When
        /// false, a timer calls the start routine instead.
        /// </summary>
        [SerializeField]
        private bool m_ApplyStartGameByBtn;
        /// <summary>
        /// 退出View过程的特效时间，避免特效的Completed回调比特效还要先调用
        /// </summary>
        [SerializeField, Range(0.15f, 5)]
        private float m_ExitViewEffectDelayTime = 0.2f;

        /// <summary>
        /// Ensures that reopening the page adds the ChangeGameStartPage subscription only once;
        /// Purge removes it.
        /// </summary>
        private bool mIsInit = false;
        /// <summary>
        /// Set on the first start and never cleared in this class, so later clicks only play the
        /// ripple and the sound.
        /// </summary>
        private bool mIsGameStart;
        private IView mChildInfoWidget;
        private ProxyEnMissions missionProxy;

        /// <summary>
        /// 需要从服务器获取的步骤数
        /// </summary>
        private int mLevelStepDataGet;

        /// <summary>
        /// Kept in a field so the callback can remove its own listener after the level count
        /// arrives.
        /// </summary>
        private DataBinder mLevelConfigDataBinder;

        protected override void Init()
        {
            base.Init();
            m_UIEffects.Init();
            // Pairs with the RemoveNotices call for QuitLogin in Purge.
            IOCManager.AddNotices(QuitLogin);
            if (m_ApplyStartGameByBtn)
            {
                new Applications.UI.UIButtonEvents(m_StartButton, OnStartBtnClick);
            }
            FinessECS.SystemChanged("UISystem");
        }

        /// <summary>
        /// 退出后的重新登录
        /// </summary>
        /// <param name="param"></param>
        [RegisterNotification(NoticeName.QuitLogin, "Notice", true, 4)]
        private void QuitLogin(ref INotice param)
        {
            // Clears the shared login flag before the login page is reopened, so other code sees
            // the player as logged out.
            PlayerLocalData players = Singletons<PlayerLocalData>.Instance;
            players.IsLogined = false;
            //还原mask到黑色
            Debug.Log("It is set logined to false (QuitLogin)");
            ///开始也先打开该页
            TweenUtils.FadeTo(m_BgImage, 1, 0.2f, EaseType.Linear);
            // Closes the child info widget and disables the button, so the start button cannot be
            // used while the login page is showing.
            HideStartButton();
            ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
        }

        protected override void Purge()
        {
            base.Purge();
            m_UIEffects.Clean();
            m_StartButton.gameObject.RemoveAllUI();
            m_StartButton.gameObject.RemoveAllUI();
            // Removes both subscriptions; the ChangeGameStartPage one exists only if OnOpen has
            // run at least once.
            IOCManager.RemoveNotices(NoticeName.QuitLogin, QuitLogin);
            IOCManager.RemoveNotices(NoticeName.ChangeGameStartPage, OnChangeGameStartPage);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (!mIsInit)
            {
                mIsInit = true;
                IOCManager.AddNotices(OnChangeGameStartPage);
            }
            //开始页已打开：开始检查资源版本（PreloadCommand）
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_START_PAGE_OPEN);
            /// <summary>
            /// 设置版本号，在启动页消失后才会显示
            /// </summary>
            UIArg uiArg = arg as UIArg;
            // A first string parameter of "Start" closes any open version widget; any other
            // argument, or none, loads the widget and opens it through OnOpenVersionWidget.
            if (uiArg != null && uiArg.UIStringParms != null &&
                string.Compare(uiArg.UIStringParms[0], "Start", StringComparison.Ordinal) == 0)
            {
                IView view = mUIMgr.GetView<IView>("VersionWidget", false);
                if (view != null)
                {
                    view.Close(null);
                }
            }
            else ViewLoader.CheckUpdateAndOpenView("ui_version_widget", "VersionWidget", OnOpenVersionWidget, false, null);
            
            if (m_UIEffects != null)
            {
                // ShowProgressWidget is passed as the completion handler, so the progress bar
                // appears only after the title effect finishes.
                m_UIEffects.StartEffect("showTitles", ShowProgressWidget);
            }
        }

        private void OnOpenVersionWidget(INotice notice)
        {
            mUIMgr.OpenUI(this, UIArg.CreateArg("VersionWidget", Consts.GetUIABName("ui_version_widget", true)));
        }

        public void ShowProgressWidget()
        {
            // Subscribed here and removed in ShowStartButton, so it reacts to one completion per
            // showing of the progress bar.
            NoticeManagerExtensions.AddNotice(NoticeName.GAMESTART_COMPLETED, ShowStartButton);
            //显示进度条
            NoticeManagerExtensions.Dispatch(NoticeName.SHOW_LOADING_PROGRESS_BAR, false);
        }

        private void ShowStartButton(ref INotice param)
        {
            NoticeManagerExtensions.RemoveNotice(NoticeName.GAMESTART_COMPLETED, ShowStartButton);
            if (m_ApplyStartGameByBtn)
            {
                ///开始Btn做上下运动
                m_UIEffects.StartEffect("showStartButton");
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Closes the version widget together with this page, so it does not stay on screen
            // without the page.
            VersionWidget versionWidget = mUIMgr.GetView<VersionWidget>("VersionWidget", false);
            if (versionWidget != null)
            {
                versionWidget.Close(null);
            }
        }

        public override UIShowMode PanelShowMode { get => UIShowMode.HideOther; }

        public override UIMaskMode MaskLucenyType { get => UIMaskMode.ImPenetrable; }

        private void OnStartBtnClick()
        {
            // The button is disabled first, so the ripple and click sound still play for repeated
            // clicks, but the start routine runs only while mIsGameStart is false.
            m_StartButton.interactable = false;
            WaterWaveEffect.Instance.StartWaterWave(Input.mousePosition);
            MethodParmsExtensions.Var("PlayAudio", "ui_click_water").VarEnd<ISoundNotice>("SoundNotice");

            if (mIsGameStart)
            {
                return;
            }
            GameStartAndGetGameNextStep();
        }

        private void UserOverviewUIOpened(INotice notice)
        {
            ShowTopicUI("UserOverviewWidget", "ui_topic_entrance_widget", TransToMainest, true);
        }

        private void ShowTopicUI(string UIName, string UINameKey, UnityEngine.Events.UnityAction<INotice> onUIOpen, bool isOpen = false)
        {
            ViewLoader.CheckUpdateAndOpenView(UINameKey, UIName, onUIOpen, isOpen, null);
        }

        private void GameStartAndGetGameNextStep()
        {
            mIsGameStart = true;
            MethodParmsExtensions.Var("PlayAudio", "ui_click").VarEnd<ISoundNotice>("SoundNotice");
            UITimer timer = new UITimer();
            // Waits two seconds before the level count is read and the requests are sent.
            timer.SetTime(2, GetGameNextStep);
            timer.StartTextShow();
        }

        private void TransToMainest(INotice obj)
        {
            AppFSMComponent component = FinessECS.FindComponent<AppFSMComponent>("appFSM");
            // Only records the next state; the move happens elsewhere, while this page waits for
            // GAME_START to run OnExitView.
            component.TransferToNextState = ApplicationStateNames.MAINEST;
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_ENTER_GAME); // a logged-in child's play time is fetched (PreloadCommand)
            NoticeManagerExtensions.AddNotice(NoticeName.GAME_START, OnExitView);
        }

        private void OnExitView(ref INotice param)
        {
            // Unsubscribes first, so the exit sequence runs once even if GAME_START is dispatched
            // again.
            NoticeManagerExtensions.RemoveNotice(NoticeName.GAME_START, OnExitView);

            ///关闭时屏蔽btn，避免点击GameStartPage区域导致的进主界面场景“AppFSMComponent”设置mire组件始终为true
            CommonValueNotice<Transform> parentComNotice = new CommonValueNotice<Transform>();
            // The notice carries the background's transform and is disposed right after it is
            // sent.
            parentComNotice.SetValue(m_BgImage.transform);
            parentComNotice.Send(NoticeName.SetIgnoreOnGameStart, false);
            parentComNotice.Dispose();

            // The exit effect's completion goes to ExitViewEffectComplete, and the progress bar is
            // hidden immediately.
            m_UIEffects.StartEffect("exitView", ExitViewEffectComplete);
            NoticeManagerExtensions.Dispatch(NoticeName.HIDE_LOADING_PROGRESS_BAR, false);
        }

        /// <summary>
        /// 退出GameStartPage界面特效完成
        /// </summary>
        private void ExitViewEffectComplete()
        {
            // Waits m_ExitViewEffectDelayTime seconds (0.15 to 5, default 0.2). It then flags the
            // page's agent to be released and to unload the page's bundle; if no agent is found,
            // nothing is changed.
            FramesTimer timer = new FramesTimer(m_ExitViewEffectDelayTime, 1, false);
            timer.Start(() =>
            {
                var agent = FinessECS.GetUIAgent<Applications.UI.PartsUIAgent>("GameStartPage", new string[] { "UISystem" });
                if (agent != null)
                {
                    agent.WillRelease = true;
                    agent.ABUnloads = new List<string>() { Consts.GetUIABName("ui_game_start_page", true) };
                    agent.Vaild = true;
                }
            });
        }

        private void GetGameNextStep()
        {
            // When the "LessonLevelsSetting" client config is already loaded, the level count
            // comes from the mission proxy. Otherwise the count arrives later as a string through
            // the binder named "lessonSettingInited".
            if (Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting") != null)
            {
                ///总步骤数
                missionProxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                mLevelStepDataGet = missionProxy.AllLevelCount;
                SendGetNextStepRequest();
                return;
            }
            mLevelConfigDataBinder = new DataBinder
            {
                DataBinderName = "lessonSettingInited"
            };
            mLevelConfigDataBinder.NotifyEvent.AddListener(OnLessonSettingInitedInited);
        }
        /// <summary>
        /// 从服务器上取到的配置文件值 
        /// </summary>
        /// <param name="levelMaxValue">关卡总数</param>
        private void OnLessonSettingInitedInited(string levelMaxValue)
        {
            mLevelConfigDataBinder.NotifyEvent.RemoveListener(OnLessonSettingInitedInited);
            // The value must be a decimal integer string; int.Parse throws on anything else.
            mLevelStepDataGet = int.Parse(levelMaxValue);

            SendGetNextStepRequest();
        }


        private void SendGetNextStepRequest()
        {
            // With zero levels, a single request is sent with the profile's evaluation level and
            // no reply counting is set up.
            if (mLevelStepDataGet == 0)
            {
                MethodParmsExtensions.Var("GetNetNextGame", mProfileProxy.EvaluationLevel).Var(true).VarEnd<INetGameNotice>("NetGameNotice");
                return;
            }
            // Subscribes before the loop, so replies to the first requests are counted.
            IOCExtensions.AddNotices(OnAllGameStepDataRecived);

            for (int i = 0; i < mLevelStepDataGet; i++)
            {
                // Level ids start at 1. For example, with three levels and a recommended level of
                // 2, requests go out for ids 1, 2 and 3, and the relearn flag is true only for 2.
                int realId = i + 1;
                //进行下一步才判断需要设置重新学习等等选项
                int currentLearned = 1;
                // The level learnt, as the last course status gave it (kept in the player's local
                // data: the status itself comes after the main page asks for it); with no overview
                // data, or a level of zero or below, level 1 is treated as the current one.
                LearndLessonData learndLesson = missionProxy != null ? missionProxy.LearnOverviewData : null;
                if (learndLesson != null && learndLesson.GetRecommendLevel() > 0)
                {
                    currentLearned = learndLesson.GetRecommendLevel();
                }
                bool mayRelearn = realId == currentLearned;
                MethodParmsExtensions.Var("GetNetNextGame", realId).Var(mayRelearn).VarEnd<INetGameNotice>("NetGameNotice");
            }
        }

        [RegisterNotification(NoticeName.AllGameStepDataRECIVED, false, 4, false)]
        private void OnAllGameStepDataRecived(ref INotice param)
        {
            // Each reply lowers the counter by one. With three pending, the third reply brings it
            // to zero, clamps it there and continues to AfterServerDataGet.
            mLevelStepDataGet--;
            if (mLevelStepDataGet <= 0)
            {
                mLevelStepDataGet = 0;
                AfterServerDataGet();
            }
        }

        //主题选择界面
        private void AfterServerDataGet()
        {
            // Unsubscribing stops late or extra replies from lowering the counter again.
            IOCExtensions.RemoveNotices(OnAllGameStepDataRecived);

            // Opens TopicEntrancesWidget without the open flag. Its callback opens
            // UserOverviewWidget with the same bundle key and the flag set, and that callback is
            // TransToMainest.
            ShowTopicUI("TopicEntrancesWidget", "ui_topic_entrance_widget", UserOverviewUIOpened);
        }

        /// <summary>隐藏开始按钮</summary>
        public void HideStartButton()
        {
            // The child info widget is looked up once and then cached; it is closed only if it
            // exists.
            if (mChildInfoWidget == null)
            {
                mChildInfoWidget = mUIMgr.GetView<ChildInfoWidget>("ChildInfoWidget", false);
                if (mChildInfoWidget != null)
                {
                    mChildInfoWidget.Close(this);
                }
            }
            else mChildInfoWidget.Close(this);
            m_StartButton.interactable = false;
        }

        [RegisterNotification(NoticeName.ChangeGameStartPage, "GetStringNotice", true, 4)]
        private void OnChangeGameStartPage(ref INotice notice)
        {
            // A notice that does not hold a string, or a null value, becomes an empty string and
            // matches no case.
            string type = (notice as IValueHolder<string>)?.GetValue() ?? string.Empty;
            switch (type)
            {
                // The login UI being shown needs no change on this page.
                case SHOW_LOGIN:
                    break;
                case LOGIN_SUCCESS:
                case SHOW_MAINEST:
                    if (m_StartButton != null && m_ApplyStartGameByBtn)
                    {
                        ///将开始界面的按钮赋予生气
                        m_StartButton.interactable = true;
                    }
                    else
                    {
                        // Used when the button is missing or not in use: after half a second the
                        // click handler runs, which starts the game.
                        FramesTimer timer = new FramesTimer(0.5f, 1, false);
                        timer.Start(OnStartBtnClick, null);
                    }
                    // Both login success and the main page being shown remove the UI mask.
                    UIService<UIManager>.Instance.CancelMask();
                    break;
            }
        }

        //用于战胜网络的开始问题
        public void OnPointerDown(PointerEventData eventData)
        {
            // Any press on this page dispatches "TryFixNetError" with an empty string and no
            // callback.
            IOCExtensions.Appoints<INotice>("TryFixNetError", "", null);
        }
    }

    #region 特效收集器及特效容器
    /// <summary>
    /// 特效管理类
    /// </summary>
    [Serializable]
    public class UIEffectInfoBinder : InfoBinder
    {
        /// <summary>
        /// The component started and given completion handlers by UIEffectGroup.StartEffect.
        /// </summary>
        public Applications.UI.UIEffectComponent effect;
    }

    [Serializable]
    public class UIEffectGroup
    {
        /// <summary>
        /// 启动页界面特效列表
        /// </summary>
        [SerializeField]
        private List<UIEffectInfoBinder> m_UIEffects;
        /// <summary>
        /// 特效Key和特效值
        /// </summary>
        public InfosMapper<string, UIEffectInfoBinder> Effects { get; private set; }

        /// <summary>特效收集器</summary>
        public void Init()
        {
            // The mapper is created only once; later calls to Init fill the same mapper again from
            // the serialized list.
            if (Effects == null)
                Effects = new InfosMapper<string, UIEffectInfoBinder>();
            Effects.Init(m_UIEffects);
        }

        public void Clean()
        {
            // Effects exists only after Init has run.
            Effects.Dispose();
        }

        public void StartEffect(string effectKey, UnityAction completeHandler = null)
        {
            // Looks up the binder for the key and adds the handler before starting the effect, so
            // the handler is already attached when the effect completes.
            var effect = Effects.GetInfo(effectKey).effect;
            if (completeHandler != null)
            {
                effect.AddCompletionEvent(completeHandler);
            }
            effect.StartEffect();
        }
    }
    #endregion
}
