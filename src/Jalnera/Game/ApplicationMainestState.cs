using Jalnera.AppointerIOC.Attributes;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.SDK;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// 首页状态机的主状态 - 响应主界面的打开请求
    /// </summary>
    public class ApplicationMainestState : FState, IGuidableState, ITransableWaitLoadingState, IObserver, IPreCourseCheckable
    {
        #region 常量
        public const float FLUSH_TOPIC_DELAY = 0.3f;
        public const float QUIT_DATA_FRESH_DELAY = 1.5f;
        public const float LOGIN_SUCCESS_DATA_DELAY = 0.2f;
        #endregion

        #region 成员变量
        private bool mIsEvaluated;
        private bool mIsDataChecked;
        private bool mIsQuitLogin;

        /// <summary>
        /// UI 代理器
        /// </summary>
        private IUIAgent mUIAgent;

        /// <summary>
        /// 状态库
        /// </summary>
        private IState[] mSubStates;

        /// <summary>
        /// 网络层数据观察器
        /// </summary>
        private INetStateCustomized mNetStatu;

        /// <summary>
        /// 显示拼读课游戏topic的帧定时器
        /// </summary>
        private FramesTimer mShowTopicTimer;

        /// <summary>
        /// 退出登录刷新数据的帧定时器
        /// </summary>
        private FramesTimer mQuitDataFreshTimer;

        /// <summary>
        /// 用户个人信息的数据代理器
        /// </summary>
        private ProfileProxy mProfile;

        private ProxyEnMissions mProxyEnMissions;
        private PlayerLocalData mLocalData;

        /// <summary>
        /// 全局状态机上下文
        /// </summary>
        private AppFSMComponent mAppFSMComp;
        private SimpleLoaderResItem[] mStateResList;

        /// <summary>
        /// 弹跳页退出状态
        /// </summary>
        private string mExitProcessName = "hideMainest";

        /// <summary>
        /// 显示的UI名字列表
        /// </summary>
        private List<string> mPageNameList = new List<string>();

        /// <summary>
        /// 预课检查
        /// </summary>
        private PreCourseChecker mPreCourseChecker;
        #endregion

        #region 初始化/反初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public ApplicationMainestState() : base(ApplicationStateNames.MAINEST)
        {
            IsDeinitLater = true;
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_AFTER_LOGIN_SUCCEED, OnLoginFinishFlushEvaData);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_QUIT_LOGIN, OnQuitLogin);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_SET_MAINEST_EXIT_PRCESS_NAME, OnSetMainestExitProcessName);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_UPDATE_SHOP, OnShopPageRefresh);
            mPreCourseChecker = new PreCourseChecker(this);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // UI部分
            IOCExtensions.RemoveNotices(OnEvaluated);
            IOCExtensions.RemoveNotices(OnPrepareOpenGuide);
            IOCExtensions.RemoveNotices(OnChangeSubStateDefault);
            IOCExtensions.RemoveNotices(OnEvalutResultClose);
            IOCExtensions.RemoveNotices(AddOpenPageName);
            IOCExtensions.RemoveNotices(DeleteOpenPageName);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_UPDATE_SHOP, OnShopPageRefresh);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_SET_MAINEST_EXIT_PRCESS_NAME, OnSetMainestExitProcessName);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_LOGIN_SUCCEED, OnLoginFinishFlushEvaData);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_QUIT_LOGIN, OnQuitLogin);
            NoticeManagerExtensions.RemoveNotice(Jalnera.Framework.CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_BEGIN, OnCommonAssetLoadBegin);
            NoticeManagerExtensions.RemoveNotice(Jalnera.Framework.CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_END, OnCommonAssetLoaded);

            Utils.Reclaim(mQuitDataFreshTimer);
            Utils.Reclaim(mShowTopicTimer);
            Utils.Reclaim(ref mStateResList, true);
            Utils.Reclaim(mNetStatu);
            mNetStatu = null;
            mProfile = null;
            mLocalData = null;
        }
        #endregion

        #region 退出登录数据更新
        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="param"></param>
        private void OnQuitLogin(ref INotice param)
        {
            mIsQuitLogin = true;
            // 监听一次,监听主界面状态更新
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_AFTER_LOGIN_SUCCEED, OnLoginFinishFlushEvaData);
            UpdateMainestQuitLoginData();
        }

        /// <summary>
        /// 加载数据并添加过程页面呈现
        /// </summary>
        private void UpdateMainestQuitLoginData()
        {
            NormalLoadingWidget.Loading();
            mQuitDataFreshTimer = new FramesTimer(QUIT_DATA_FRESH_DELAY, 1);
            mQuitDataFreshTimer.Start(OnQuitLoginFlushData);
        }
        #endregion

        #region 登录成功的数据更新
        /// <summary>
        /// 登录成功后刷新数据
        /// </summary>
        /// <param name="param"></param>
        private void OnLoginFinishFlushEvaData(ref INotice param)
        {
            // 取消监听
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_LOGIN_SUCCEED, OnLoginFinishFlushEvaData);
            mIsQuitLogin = false;
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_FLUSH_MAINEST_EVA_PAGE, false);

            // 继续刷新数据
            FramesTimer timer = new FramesTimer(LOGIN_SUCCESS_DATA_DELAY, 1);
            timer.Start(UpdateMainestLoginSuccessData);
        }

        /// <summary>
        /// 更新登录成功的首页数据
        /// </summary>
        private void UpdateMainestLoginSuccessData()
        {
            if (ProxyEnMissions.AutoLogin)
            {
                ProxyEnMissions.AutoLogin = false;
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "[首页状态]：登录刷数据。");
                "RequestMainestCourseAndLearnSignInData".VarEnd<INotice>("Notice", null, false);
            }
            
            // 开始显示游戏topic
            if(ProxyEnMissions.IsInEvaState)
            {
                mShowTopicTimer = new FramesTimer(FLUSH_TOPIC_DELAY, 1);
                mShowTopicTimer.Start(OnShowmTopicTimerFinish);
                ProxyEnMissions.IsInEvaState = false;
            }
        }

        /// <summary>
        /// 退出登录刷新数据
        /// </summary>
        private void OnQuitLoginFlushData()
        {
            NormalLoadingWidget.Loaded();
            Singletons<GameUpdater>.Instance.CallLater(LaterToFlushQuitData);
        }

        /// <summary>
        /// 退出登录上帧刷数据
        /// </summary>
        /// <param name="frame"></param>
        private void LaterToFlushQuitData(int frame)
        {
            Singletons<Tester>.Instance.Log(-1, "[首页状态]：退出登录刷数据。");
            "RequestMainestCourseAndLearnSignInData".VarEnd<INotice>("Notice", null, false);
        }
        #endregion

        #region 通用资源的加载/显示
        /// <summary>
        /// 通过资源管理器加载时显示状态框
        /// </summary>
        /// <param name="param"></param>
        private void OnCommonAssetLoadBegin(ref INotice param)
        {
            NormalLoadingWidget.Loading();
        }

        /// <summary>
        /// 通过资源管理器加载完成时关闭状态框
        /// </summary>
        /// <param name="param"></param>
        private void OnCommonAssetLoaded(ref INotice param)
        {
            NormalLoadingWidget.Loaded();
        }
        #endregion

        #region 拼读课Topic
        /// <summary>
        /// 显示拼读课游戏入口的定时器完成响应
        /// </summary>
        private void OnShowmTopicTimerFinish()
        {
            ShowTopic();
        }
        #endregion

        #region 基础响应
        /// <summary>
        /// 确保字段都不为空
        /// </summary>
        private void EnsureNotEmpty()
        {
            if (mLocalData == null)
            {
                mLocalData = Singletons<PlayerLocalData>.Instance;
            }

            if (mProfile == null)
            {
                mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }

            if(mAppFSMComp == null)
            {
                mAppFSMComp = FinessECS.SearchComponent<AppFSMComponent>("appFSM");
                NoticeManagerExtensions.AddNotice(Jalnera.Framework.CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_BEGIN, OnCommonAssetLoadBegin);
                NoticeManagerExtensions.AddNotice(Jalnera.Framework.CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_END, OnCommonAssetLoaded);
            }
        }

        /// <summary>
        /// 评测完成
        /// </summary>
        /// <param name="notice">通知</param>
        [RegisterNotification(Consts.NOTICE_EVALUATED, true, AppointFrameType.Trinity, false)]
        void OnEvaluated(ref INotice notice)
        {
            mIsEvaluated = mProfile.IsEvaluated;
            CheckEvaluated();
            ChangeSubState((int)MainestSubState.ShowEvaluationResult, null);
            CheckAndGetChildCard();
            // 内部的加载已结束
            IsWaitingLoading = false;
        }

        /// <summary>
        /// 商店刷新
        /// </summary>
        /// <param name="param">参数</param>
        private void OnShopPageRefresh(ref INotice param)
        {
            Singletons<Tester>.Instance.Log(-1, "warning: [首页状态]：商店刷新 ，首页刷新课时。");
            "RequestMainestNavWindownData".VarEnd<INotice>("Notice", null, false);
        }

        /// <summary>
        /// 获取孩子卡片
        /// </summary>
        private void CheckAndGetChildCard()
        {
            if (Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                "GetChildCard".VarEnd<INotice>("Notice", null, false);
            }
        }
        #endregion

        #region 视区检查
        /// <summary>
        /// 检查视区
        /// </summary>
        private void CheckView(int time)
        {
            mIsEvaluated = mProfile.IsEvaluated;
            if (!mIsDataChecked)
            {
                ProxyEnMissions.Register(this);
                mIsDataChecked = true;
                CheckAndGetChildCard();

                "InitLessonContainer".Var<ClickLevelItem>(null).Var(false).VarEnd<INotice>("Notice", null, false);
                Singletons<Tester>.Instance.Log(-1, "[首页状态]：CheckView刷新首页数据。");
                "RequestMainestCourseAndLearnSignInData".VarEnd<INotice>("Notice", null, false);
            }

            // 内部的加载已结束
            IsWaitingLoading = false;
            // 通知主页打开
            IOCExtensions.Appoints<INotice>("ShowMainestNavWindows", "Notice", null);
        }
        #endregion

        #region 关注的状态的响应
        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            System.GC.Collect();
#if DEBUG && G_LOG
            // 为方便调试设置卡牌数据
            this.SetTempWordCard();
#endif

            //加载通知列表, 初始化父类
            IOCExtensions.AddNotices(OnEvaluated);

            // 加载数据
            EnsureNotEmpty();

            GetChildLevel();
            Preload();
        }

        /// <summary>
        /// 预加载数据
        /// </summary>
        private void Preload()
        {
            // 加载课程和评测数据
            SimpleLoader loader = new SimpleLoader()
            {
                IsAutoRelease = true
            };
            loader.OnLoaded += OnPreloadComplete;
            loader.AddConfigUpdate("en_guide_conf/en_guide_conf.ab", Consts.SplitToResVersionName("en_guide_conf/en_guide_conf.ab", false));
            loader.AddABUpdate(Consts.GetUIABName("ui_evaluating_page"), Consts.TailWithDotAB("ui_evaluating_page"));
            loader.AddABUpdate(Consts.GetUIABName("ui_lessons_card"), Consts.TailWithDotAB("ui_lessons_card"));
            loader.StartLoad();
            if(loader.Assets == null)
            {
                OnPreloadComplete(null);
                return;
            }
            IsWaitingLoading = true;
        }
        private bool _mHasSetWordCard;
        private void SetTempWordCard()
        {
            if(_mHasSetWordCard)
            {
                return;
            }

            _mHasSetWordCard = true;
            var valueList = new List<string>(new string[] { "100", "102", "103", "109", "115", "116", "117", "118", "119", "120", "121", "122",
                "123", "124", "126", "128", "129", "130", "132", "136", "138", "139", "142", "155", "158", "160", "161", "166", "170", "175",
                "101", "110", "140", "143", "149", "150", "179", "198", "225", "169"});
            var proxy = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            proxy.SetWordCardIdList(valueList);
        }

        /// <summary>
        /// 出入口资源加载完成
        /// </summary>
        /// <param name="obj">参数</param>
        private void OnPreloadComplete(SimpleLoader obj)
        {
            Singletons<GameUpdater>.Instance.CallLater(CheckView);
        }

        /// <summary>
        /// 获取孩子评测等级
        /// </summary>
        private void GetChildLevel()
        {
            if (mProfile == null)
                mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            // 请求孩子的评测等级
            string childID = mProfile.ChildID;
            Singletons<Tester>.Instance.Log(-1, "log: [首页状态]：childID :" + childID);
            "GetEvaluationLevel".Var(childID).VarEnd<INetGameNotice>("NetEvaluationNotice", null, false);

            //游戏信息刷新
            var proxyModules = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            if (proxyModules.ReportLevelStuding != -1)
            {
                "GetNetNextGame".Var(proxyModules.ReportLevelStuding).Var(true).VarEnd<INetGameNotice>("NetGameNotice", null, false);
                proxyModules.ReportLevelStuding = -1;
            }
        }

        /// <summary>
        /// 设置主界面的退出状态
        /// </summary>
        /// <param name="param"></param>
        private void OnSetMainestExitProcessName(ref INotice param)
        {
            mExitProcessName = (param as IValueHolder<string>).GetValue();
        }

        public override void DeinitState()
        {
            base.DeinitState();
            mIsDataChecked = false;
        }

        /// <summary>
        /// 是否需要呈现评测等级效果
        /// </summary>
        /// <returns>需要则返回true,否则返回false</returns>
        private bool IsNeedShowEvaluationResult()
        {
            return SubState != null && SubState.StateName == (int)MainestSubState.ShowEvaluationResult;
        }

        /// <summary>
        /// 是否是未评测的用户
        /// </summary>
        /// <returns>无评测时返回true,有评测时返回fals</returns>
        private bool IsNoEvaluatedUser()
        {
            return mIsEvaluated == false;
        }
        #endregion

        #region UI展示

        /// <summary>
        /// 添加显示的页面名字
        /// </summary>
        /// <param name="notice">打开UI的消息</param>
        [RegisterNotification(Consts.NOTICE_UI_OPENING, "GetStringNotice", true, AppointFrameType.Trinity)]
        private void AddOpenPageName(ref INotice notice)
        {
            IValueHolder<string> msg = notice as IValueHolder<string>;
            string pageName = (msg != null) ? msg.GetValue() : string.Empty;
            if (!mPageNameList.Contains(pageName) && pageName != "TopicEntrancesWidget")
            {
                mPageNameList.Add(pageName);
            }
        }

        /// <summary>
        /// 删除关闭的页面名字
        /// </summary>
        /// <param name="notice">关闭UI的消息</param>
        [RegisterNotification(Consts.NOTICE_UI_CLOSED, "GetStringNotice", true, AppointFrameType.Trinity)]
        private void DeleteOpenPageName(ref INotice notice)
        {
            IValueHolder<string> msg = notice as IValueHolder<string>;
            string pageName = (msg != null) ? msg.GetValue() : string.Empty;
            if (mPageNameList.Contains(pageName))
            {
                mPageNameList.Remove(pageName);
            }
            if (mPreCourseChecker.IsDataReady() && ShouldUpdatePreCouse())
            {
                StatrFreeCourseGuide();
            }
        }

        /// <summary>
        /// 显示新手预课引导
        /// </summary>
        private void StatrFreeCourseGuide()
        {
            mProfile.IsGetPreCourse = true;
            "ReceiveCourse".VarEnd<INetGameNotice>("NetGameNotice", null, false);
            OnChangeSubStateEvaluate((int)GuideNotice.GUIDE_FREE_COURSE);

            //TalkingData 统计: 领取免费课时
            Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnReward(1, "免费课时");
        }

        /// <summary>
        /// 是否满足新手预课领取
        /// </summary>
        /// <returns></returns>
        public bool ShouldUpdatePreCouse()
        {
            if (mProfile.IsEvaluatedResultShowed && Singletons<PlayerLocalData>.Instance.IsLogined 
                && (!mProfile.IsGetPreCourse) && mPageNameList.Count == 1 && mPageNameList[0] == Consts.UI_PAGE_MAINEST)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 对外的呈现引导范围接口
        /// </summary>
        /// <param name="param">引导通知</param>
        [RegisterNotification(Consts.NOTICE_PREPARE_OPEN_GUIDE, false, AppointFrameType.Trinity, false)]
        private void OnPrepareOpenGuide(ref INotice param)
        {
            GuideNotice msg = param as GuideNotice;
            OnChangeSubStateEvaluate(msg.GuideType);
        }

        /// <summary>
        /// 打开引导的评测状态
        /// </summary>
        /// <param name="value">默认进入的状态</param>
        public void OnChangeSubStateEvaluate(int value)
        {
            CheckNeedEvalutingParam ps = new CheckNeedEvalutingParam();
            ps.TypeId = value;
            // 主界面自己的子状态不变的情况下切换想要的状态
            ChangeSubState((int)MainestSubState.ShowEvaluationResult, ps);
        }

        /// <summary>
        /// 对外的打开默认状态响应
        /// </summary>
        /// <param name="notice">参数</param>
        [RegisterNotification(Consts.NOTICE_CHANGE_SUB_STATE_DEFAULT, false, AppointFrameType.Trinity, false)]
        private void OnChangeSubStateDefault(ref INotice notice)
        {
            ChangeSubState((int)MainestSubState.None, null);
        }

        /// <summary>
        /// 对外的弹出选择框响应
        /// </summary>
        /// <param name="param">参数</param>
        [RegisterNotification(Consts.NOTICE_SHOW_EVALUT_RESULT, false, AppointFrameType.Trinity, false)]
        private void OnEvalutResultClose(ref INotice param)
        {
            CheckNeedEvalutingParam ps = new CheckNeedEvalutingParam();
            ps.TypeId = -2;
            // 主界面自己的子状态不变的情况下切换想要的状态
            ChangeSubState((int)MainestSubState.ShowEvaluationResult, ps);
        }

        /// <summary>
        /// 是否需要引导
        /// </summary>
        /// <returns>需要则返回true,不需要则返回false</returns>
        public bool CanGuide()
        {
            return true;
        }

        /// <summary>
        /// 显示当前的状态画面
        /// </summary>
        public void ShowStateContent()
        {
            if (mUIAgent == null)
            {
                Jalnera.AppointerIOC.IOC.IOCManager.AddNotices(OnPrepareOpenGuide);
                Jalnera.AppointerIOC.IOC.IOCManager.AddNotices(OnChangeSubStateDefault);
                Jalnera.AppointerIOC.IOC.IOCManager.AddNotices(OnEvalutResultClose);
                Jalnera.AppointerIOC.IOC.IOCManager.AddNotices(AddOpenPageName);
                Jalnera.AppointerIOC.IOC.IOCManager.AddNotices(DeleteOpenPageName);
                mUIAgent = FinessECS.GetUIAgent<PartsUIAgent>(Consts.UI_PAGE_MAINEST, AppName.AppName_UI_UISystem);
                mUIAgent.ABName = Consts.GetUIABName("ui_mainest_page");
            }

            mUIAgent.OnUIOpenCallback = this.OnMainestUIOpen;
            mUIAgent.IsOpen = true;
            mUIAgent.Vaild = true;
        }

        private void OnMainestUIOpen(INotice obj)
        {
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_PROCESS_VIEW_WELCOME, false);
            if (mNetStatu == null)
            {
                mNetStatu = new NetStatuMainest();
                IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", true, "GetSetBoolNotice", "");
            }
            else
            {
                mNetStatu.ResetNetErrorListener();
            }
            CheckEvaluated();
        }

        /// <summary>
        /// 检查评测
        /// </summary>
        private void CheckEvaluated()
        {
            CheckEvaluatingState();
        }
        /// <summary>
        /// 跳转状态机中间状态
        /// </summary>
        /// <param name="notice">通知</param>
        public void OnTransitionMid(ref INotice notice)
        {
            CheckQuitLogin();
            IValueHolder<int> value;
            if ((value = notice as IValueHolder<int>) != null)
            {
                int state = value.GetValue();
                if (state >= ApplicationStateNames.MAINEST && state <= ApplicationStateNames.PICTURE_BOOK)
                {
                    ShowMainestWidgets();
                }
                return;
            }
        }

        /// <summary>
        /// 检查退出登录
        /// </summary>
        private void CheckQuitLogin()
        {
            if(mIsQuitLogin)
            {
                mIsQuitLogin = false;
                NormalLoadingWidget.Loading();
            }
        }

        /// <summary>
        /// 显示界面元素
        /// </summary>
        private void ShowMainestWidgets()
        {
            DirectShowMenuAndSubAreas();
            ShowTopic();
        }
        
        /// <summary>
        /// 显示拼读课游戏topic
        /// </summary>
        private void ShowTopic()
        {
            "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice", null, false);
        }

        /// <summary>
        /// 显示主菜单
        /// </summary>
        private void DirectShowMenuAndSubAreas()
        {
            "EnterViewProcess".Var("mainest").Var("directShowMenuBtns").VarEnd<INotice>("Notice", null, false);
        }

        /// <summary>
        /// 跳转状态机末状态
        /// </summary>
        /// <param name="notice">通知</param>
        public void OnTransitionOver(ref INotice notice)
        {

        }

        /// <summary>
        /// 检查评测按钮
        /// </summary>
        private void CheckEvaluatingState()
        {
            if (IsEvaluatingButtonVisiableDefault())
            {
                if (IsNeedShowEvaluationResult())
                {
                    (SubState as CheckNeedEvalutingState).InitState(null);
                }
                else if (!mLocalData.PlayerInfo.is_evaluating_prompted)
                {
                    ChangeSubState((int)MainestSubState.ShowEvaluationResult, null);
                }
                mIsEvaluated = mProfile.IsEvaluated;
            }
            else if(IsNeedShowEvaluationResult())
            {
                (SubState as CheckNeedEvalutingState).InitState(null);
            }
        }

        /// <summary>
        /// 是否呈现评测按钮
        /// </summary>
        /// <returns></returns>
        private bool IsEvaluatingButtonVisiableDefault()
        {
            return IsNoEvaluatedUser();
        }
        #endregion

        #region 实现IObserver接口
        /// <summary>
        /// 通知回调
        /// </summary>
        /// <param name="body">参数</param>
        public void Notify(INotice body = null)
        {
            int notifyID = body != null ? body.Name : int.MaxValue;
            switch (notifyID)
            {
                case Consts.NOTICE_UPDATE_CHILD_INFO:
                    mProfile.ChangeDataByBinderName(ProfileProxy.BINDER_NAME_HEAD_IMAGE, mProfile.HeadUrl.IsNullOrEmpty() ? ProfileProxy.BINDER_NAME_HEAD_DEFAULT:ProfileProxy.BINDER_NAME_HEAD_SET);
                    break;
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 获取状态下包含的子状态信息
        /// </summary>
        public override IState[] SubStateInfos
        {
            get 
            {
                if(mSubStates == null)
                {
                    mSubStates = new IState[]
                    {
                        new FState((int)MainestSubState.None),
						new CheckNeedEvalutingState()
                    };
                }
                return mSubStates;
            }
        }

        private ProxyEnMissions ProxyEnMissions
        {
            get
            {
                if(mProxyEnMissions == null)
                {
                    mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                }
                return mProxyEnMissions;
            }
        }

        public bool IsWaitingLoading { get; set; }
        #endregion
    }
}
