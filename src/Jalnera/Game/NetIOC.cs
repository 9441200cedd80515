/*
 * Connects the game's networking to the IoC container. Start points the NetDistributer's
 * expiry-exempt action list at a fixed list of API paths and registers pooled notice types under
 * string aliases. Finish hooks token-check notices, adds a disconnect resolver and appoints many
 * handler methods; the shown callers reach these by method name and pass arguments as string-keyed
 * variables read with GetVar and cleared with ReleaseVars. Most appointed methods resolve a pooled
 * notice, fill it from the profile, mission proxy or NetLogin component, and hand it back through
 * the ref target. Failed requests are sorted by ret_code into a token reset, a refresh, a
 * not-found report or an error box, and ECS passes through OnExecute dispatch the login call the
 * NetLogin component asks for.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Events;

using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// One instance is the container, an ECS system (OnExecute, EntitasSystemName) and an observer
    /// (Notify); the same object is passed to FinessECS.Active and registered on the profile proxy.
    /// </summary>
    [ContainerInitPriority(1)]
    public class NetIOC : ContainerIOC, IEntitasSystem, IObserver
    {
        /// <summary>
        /// Error type that OnNetDisconnectResolver writes into every INetErrorNotice resolved under
        /// the NetDisconnect name.
        /// </summary>
        public const int NET_ERROR_DISCONNECT = 0;

        /// <summary>
        /// Number of GetNetNextGame replies still awaited; set to the mission proxy's AllLevelCount
        /// in OnGetGuestData and counted down in OnAllGameStepDataRecived.
        /// </summary>
        private int mLevelStepDataGet;
        /// <summary>
        /// Active listener: PromptNetDisconnect notifies it and TryFixNetError asks it to recover;
        /// SetNetErrorListener swaps it and ResetNetErrorListener may restore the default.
        /// </summary>
        private INetStateCallbacker mNetErrorListener;
        /// <summary>
        /// Fallback listener created in Start and reclaimed in Purge; ResetNetErrorListener points
        /// the active listener back at it.
        /// </summary>
        private INetStateCallbacker mDefaultNetErrorListener;
        /// <summary>
        /// Cache behind the lazy Profile property; nulled in Purge so the next read fetches the
        /// proxy again.
        /// </summary>
        private ProfileProxy mProfile;
        private PlayerLocalData mLocalData;
        /// <summary>
        /// ECS component named NetLogin. LoginNormal, LoginByAccessToken and the accountID fallback
        /// in GetChildInformationFromServer read it directly, so it has to be cached first;
        /// CheckNetLoginInfoComponent and LoginByComponentInfo look it up before using it.
        /// </summary>
        private NetLoginInfoComponent mNetLoginComponent;

        public NetIOC() : base()
        {
            // The order of this list matters: GetCodeForment turns a path's index into the client
            // error code shown to users, so inserting a path shifts the code of every later entry.
            // Start hands this same list to NetDistributer.ExpirelessActions.
            APICodes = new List<string>();
            // Index 0 maps to code 600, the same code an unlisted path gets.
            APICodes.Add("v1/auth/token");
            APICodes.Add("v1/common/code");
            APICodes.Add("v1/common/register");
            APICodes.Add("v1/common/resetPassword");
            APICodes.Add("v1/common/login");
            APICodes.Add("v1/child/getChildrens");
            APICodes.Add("v1/Version/getAppVersionIsUpdate");
            APICodes.Add("v1/Version/getResourceVersionList");
            APICodes.Add("v1/game/getTime");
            APICodes.Add("v1/game/setTime");
            APICodes.Add("v1/engame/newSave");
            // Index 11, so a failure on this path shows client code 611.
            APICodes.Add("v1/game/getNextStep");
        }

        /// <summary>
        /// Base cleanup runs first, then the default listener goes back to its pool, this instance
        /// leaves the profile proxy's observers and the cached references are dropped so they are
        /// looked up again on next use.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();

            Utils.Reclaim((IDispose)mDefaultNetErrorListener);
            // Goes through the lazy Profile getter, so if mProfile was never cached the proxy is
            // fetched here just to unregister.
            Profile?.UnRegister(this);
            mProfile = null;
            mLocalData = null;
            mNetLoginComponent = null;
        }

        // 启动会话
        public override void Start()
        {
            base.Start();

            // Both fields hold the same new listener until SetNetErrorListener replaces the active
            // one.
            mDefaultNetErrorListener = new NetStateCallbacker();
            mNetErrorListener = mDefaultNetErrorListener;
            // These actions wait for a new token instead of being dropped (NetDistributer.RequestWaiting).
            Singletons<NetDistributer>.Instance.ExpirelessActions = APICodes;

            // 服务器断开状态
            this.Register<NetErrorNotice, INetErrorNotice>(
                "NetErrorNotice", 
                Pooling<NetErrorNotice>.Instance);
            // 用户中心通知
            this.Register<NetNotice, IProfileNetNotice>(
                "NetNotice", 
                Pooling<NetNotice>.Instance);
            // 通知
            this.Register<NetNotice, IMessageCodeNotice>(
                "MessageCodeNotice", 
                Pooling<NetNotice>.Instance);
            // 资源版本
            this.Register<ResVersionGetNotice, IResVersionNetNotice>(
                "ResVersionNetNotice", 
                Pooling<ResVersionGetNotice>.Instance);

            // Each Register pairs a concrete notice type with an interface and a string alias, and
            // instances come from that type's pool; the same alias strings appear in the
            // CommandSender attributes and Resolve calls below.
            this.Register<NetResultNotice, INetResultNotice>(
                "NetResultNotice", 
                Pooling<NetResultNotice>.Instance);
            this.Register<NetSendNotice, INetSendNotice>(
                "NetSendNotice", 
                Pooling<NetSendNotice>.Instance);
            this.Register<NetGameNotice, INetGameNotice>(
                "NetGameNotice", 
                Pooling<NetGameNotice>.Instance);
            // INetGameNotice is registered twice, so what Resolve returns depends on the alias:
            // NetGameNotice for GetNetNextGame, NetEvaluationNotice for the evaluation and course
            // methods.
            this.Register<NetEvaluationNotice, INetGameNotice>(
                "NetEvaluationNotice", 
                Pooling<NetEvaluationNotice>.Instance);
            // ResultData is the IResultData type that ParseServerResult fills from raw response
            // bytes.
            this.Register<ResultData, IResultData>(
                "ResultData", 
                Pooling<ResultData>.Instance);
            // SavePlayedData resolves this type, and SaveGameResult casts the notice back to
            // PlayedDataNotice when storing it.
            this.Register<PlayedDataNotice, IPlayedData>(
                "PlayedDataNotice", 
                Pooling<PlayedDataNotice>.Instance);
        }

        /// <summary>
        /// Runs after base.Finish. It hooks OnHTTPRequestCertCheck, adds the NetDisconnect
        /// resolver, then appoints every handler; registration order inside each interface group is
        /// the order of these calls.
        /// </summary>
        public override void Finish()
        {
            base.Finish();

            // Hooks OnHTTPRequestCertCheck, whose two RegisterNotification attributes name the
            // token-check notices it answers.
            IOCManager.AddNotices(new NoticeDelegate(OnHTTPRequestCertCheck));
            // Every INetErrorNotice resolved under the name NetDisconnect passes through
            // OnNetDisconnectResolver; PromptNetDisconnect resolves with exactly that name, so its
            // notice arrives already marked as a disconnect.
            this.AddResolve<INetErrorNotice>(
                this,
                OnNetDisconnectResolver<INetErrorNotice>,
                "NetDisconnect",
                "",
                false);

            // Handlers on the INotice channel; SignOutWithoutUI, for example, reaches
            // GetGuestDataFromServer through Appoints by method name.
            this.SetAppoint<INotice>(
                this,
                GetGuestDataFromServer<INotice>,
                "",
                "",
                false);
            this.SetAppoint<INotice>(
                this,
                CheckNetRequestActionCode<INotice>,
                "",
                "",
                false);
            // 客户端本地检测 返回码
            this.SetAppoint<INotice>(
                this,
                CheckNetRequestRetCode<INotice>,
                "",
                "",
                false);
            this.SetAppoint<INotice>(
                this,
                PromptNetDisconnect<INotice>,
                "",
                "",
                false);
            // 获取子账号报告信息
            this.SetAppoint<INotice>(
                this,
                GetChildReportFromServer<INotice>,
                "",
                "",
                false);
            // 获取用户概览信息
            this.SetAppoint<INotice>(
                this,
                GetUserOverviewFromServer<INotice>,
                "",
                "",
                false);
            // 获取课程统计信息
            this.SetAppoint<INotice>(
                this,
                GetCourseStatuFromServer<INotice>,
                "",
                "",
                false);
            // 弹出服务器错误对话框
            this.SetAppoint<INotice>(
                this,
                PromptServerError<INotice>,
                "",
                "",
                false);
            // 设置网络错误监听
            this.SetAppoint<INotice>(
                this,
                SetNetErrorListener<INotice>,
                "",
                "",
                false);
            // 重置网络错误监听
            this.SetAppoint<INotice>(
                this,
                ResetNetErrorListener<INotice>,
                "",
                "",
                false);
            // 尝试修正网络错误
            this.SetAppoint<INotice>(
                this,
                TryFixNetError<INotice>,
                "",
                "",
                false);
            this.SetAppoint<INotice>(
                this,
                GetActivitesFromServer<INotice>,
                "",
                "",
                false);

            // 获取子账户所有卡片
            this.SetAppoint<INotice>(
                this,
                GetChildCard<INotice>,
                "",
                "",
                false);

            //弹窗提示刷新AccessToken
            this.SetAppoint<INotice>(
                this,
                NetTokenRefreshPromptActive<INotice>,
                "",
                "",
                false);

            // Logout path that clears user info and then requests guest data without showing UI.
            this.SetAppoint<INotice>(this, SignOutWithoutUI<INotice>, "", "", false);

            // 用户中心通知
            // 通过手机获取子账号信息
            this.SetAppoint<IProfileNetNotice>(
                this,
                GetChildInformationFromServer<IProfileNetNotice>,
                "",
                "",
                false);
            // RefreshNetToken and CreateNetToken both return the shared NetNotice; CreateNetToken
            // is the only appointment here given a name (NetNotice) in the third argument, all
            // others pass an empty string.
            this.SetAppoint<IProfileNetNotice>(
                this,
                RefreshNetToken<IProfileNetNotice>,
                "",
                "",
                false);
            this.SetAppoint<IProfileNetNotice>(
                this,
                CreateNetToken<IProfileNetNotice>,
                "NetNotice",
                "",
                false);
            // LoginNormal, LoginByAccessToken and GetChildInformationFromServer are the three
            // methods CheckNetLoginInfoComponent dispatches by nameof.
            this.SetAppoint<IProfileNetNotice>(
                this,
                LoginNormal<IProfileNetNotice>,
                "",
                "",
                false);
            this.SetAppoint<IProfileNetNotice>(
                this,
                LoginByAccessToken<IProfileNetNotice>,
                "",
                "",
                false);
            // The two IValueHolder<bool> handlers use the holder in opposite directions:
            // ShowNetAccessing reads the flag, GetNetTokenRefreshEventAcitve writes it.
            this.SetAppoint<IValueHolder<bool>>(
                this,
                ShowNetAccessing<IValueHolder<bool>>,
                "",
                "",
                false
                );

            this.SetAppoint<IValueHolder<bool>>(
                this,
                GetNetTokenRefreshEventAcitve<IValueHolder<bool>>,
                "",
                "",
                false
                );
            // 获取子账号下一课，该快捷调用仅设置课程ID即可，当发送给服务器
            this.SetAppoint<INetGameNotice>(
                this,
                GetNetNextGame<INetGameNotice>,
                "",
                "",
                false);
            // SaveEvluationResult, ReceiveCourse and IsGetPreCourse all return the pooled notice
            // registered as NetEvaluationNotice.
            this.SetAppoint<INetGameNotice>(
                this,
                SaveEvluationResult<INetGameNotice>,
                "",
                "",
                false);
            // 体验课活动信息
            this.SetAppoint<INetGameNotice>(
                this,
                GetExperienceCourseInfo<INetGameNotice>,
                "",
                "",
                false);
            // 领取课程
            this.SetAppoint<INetGameNotice>(
                this,
                ReceiveCourse<INetGameNotice>,
                "",
                "",
                false);
            // 该课程是否可领取
            this.SetAppoint<INetGameNotice>(
                this,
                IsGetPreCourse<INetGameNotice>,
                "",
                "",
                false);
            // 解析服务器结果，并得到服务器的结果
            this.SetAppoint<IResultData>(
                this,
                ParseServerResult<IResultData>,
                "",
                "",
                false);
            // 设置网络结果
            this.SetAppoint<INetResultNotice>(
                this,
                SetNetResult<INetResultNotice>,
                "",
                "",
                false);
            // 检查版本请求
            this.SetAppoint<IResVersionNetNotice>(
                this,
                CheckVersionRequest<IResVersionNetNotice>,
                "",
                "",
                false);
            // Builds the MessageCodeNotice used to request a verification code.
            this.SetAppoint<IMessageCodeNotice>(
                this,
                SendMessageCodeForLogin<IMessageCodeNotice>,
                "",
                "",
                false);
            // SavePlayedData builds a fresh PlayedDataNotice from the round's scores;
            // SaveGameResult adds ids and group data to the notice it is given and stores it in
            // the played-data proxy.
            this.SetAppoint<IPlayedData>(
                this,
                SavePlayedData<IPlayedData>,
                "",
                "",
                false);
            this.SetAppoint<IPlayedData>(
                this,
                SaveGameResult<IPlayedData>,
                "",
                "",
                false);
            // GetIsVipPlayer, SetLoginSuccess and GetActivityList have empty bodies, so the target
            // comes back exactly as the caller passed it.
            this.SetAppoint<IPlayedData>(
                this,
                GetIsVipPlayer<IPlayedData>,
                "",
                "",
                false);
            this.SetAppoint<IPlayedData>(
                this,
                SetLoginSuccess<IPlayedData>,
                "",
                "",
                false);
            this.SetAppoint<IPlayedData>(
                this,
                GetActivityList<IPlayedData>,
                "",
                "",
                false);
            // Lets callers start a login with an explicit NetLoginInfo instead of waiting for the
            // component to be flagged.
            this.SetAppoint<INotice>(this, LoginByComponentInfo<INotice>, "", "", false);

            // Comes after every appointment, so the methods CheckNetLoginInfoComponent calls by
            // name are already in place when this system is activated in the ECS.
            FinessECS.Active(this);
        }

        /// <summary>
        /// Reads the NetLoginInfo passed under its own name, caches the NetLogin component if
        /// needed, and asks it to log in with that info; the target is not touched.
        /// </summary>
        private void LoginByComponentInfo<I>(ref I target)
        {
            string methodName = "LoginByComponentInfo";
            // null is the fallback when no info was passed.
            NetLoginInfo info = methodName.GetVar<NetLoginInfo>(null);
            methodName.ReleaseVars();
            if (mNetLoginComponent == null)
            {
                mNetLoginComponent = FinessECS.SearchComponent<NetLoginInfoComponent>("NetLogin");
            }
            mNetLoginComponent.LoginByNormal(ref info);
        }

        /// <summary>
        /// Dispatches the logout-without-UI notice and registers this as an observer of the profile
        /// proxy, whose notices reach Notify. If the PlayerLocalData singleton is null it stops
        /// there; otherwise it clears user info through the profile's clear callback and then
        /// requests guest data, whose reply ends up in OnGetGuestData.
        /// </summary>
        private void SignOutWithoutUI<I>(ref I target)
        {
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGOUT_WITHOUT_UI, false);
            Profile.Register(this);
            PlayerLocalData localData = Singletons<PlayerLocalData>.Instance;
            ProfileProxy profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            if (localData == null)
            {
                return;
            }
            localData.CleanUserInfos(profile.OnClearDataInfo);
            IOCExtensions.Appoints<INotice>("GetGuestDataFromServer", "Notice", null);
        }

        /// <summary>
        /// Counts replies to the per-level GetNetNextGame requests made in OnGetGuestData. Example:
        /// with AllLevelCount 3 the third reply takes the counter from 1 to 0 and the course and
        /// sign-in request goes out; any later reply also finds it at or below zero, resets it to 0
        /// and sends the request again.
        /// </summary>
        [RegisterNotification(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, true, Include_Target_Type_For_Receiver.INCLUDE_NOTICE, false)]
        private void OnAllGameStepDataRecived(ref INotice param)
        {
            mLevelStepDataGet--;
            if (mLevelStepDataGet <= 0)
            {
                mLevelStepDataGet = 0;
                "RequestMainestCourseAndLearnSignInData".VarEnd<INotice>("Notice", null, false);
            }
        }

        // 是否获取前课
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_EVALUATING, NetEvaluatingCommand.SUB_IS_GET_PRE_COURSE, 4, "NetEvaluationNotice", false, IsCheckRevert = true)]
        private void IsGetPreCourse<I>(ref I target)
        {
            // Returns the pooled evaluation notice without setting any field; ReceiveCourse below
            // does the same.
            INetGameNotice notice = IOCExtensions.Resolve<INetGameNotice>("NetEvaluationNotice", "");
            target = (I)notice;
        }

        // 领取课程
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_EVALUATING, NetEvaluatingCommand.SUB_RECEIVE_COURSE, 4, "NetEvaluationNotice", false, IsCheckRevert = true)]
        private void ReceiveCourse<I>(ref I target)
        {
            INetGameNotice notice = IOCExtensions.Resolve<INetGameNotice>("NetEvaluationNotice", "");
            target = (I)notice;
        }

        /// <summary>
        /// Empty body: whatever the CommandSender attribute drives, the target is left as passed.
        /// </summary>
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GET_ACTIVITY_LIST_COMMAND, NetActivityCommand.SUB_GET_ACTIVITY_LIST, 4, "Notice", false, IsCheckRevert = true)]
        private void GetActivityList<I>(ref I target)
        {
        }
        // 获取宝贝的vip状态
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PAY, NetPayCommand.SUB_IS_VIP_PLAYER, 4, "Notice", false, IsCheckRevert = true)]
        private void GetIsVipPlayer<I>(ref I target)
        {
        }
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_SET_LOGIN_SUCCESS, 4, "Notice", false, IsCheckRevert = true)]
        private void SetLoginSuccess<I>(ref I target)
        {
        }

        // 获取当前参加的活动列表
        private void GetActivitesFromServer<I>(ref I target)
        {
        }

        /// <summary>
        /// Acts only when the active listener reports status 501, the same number
        /// OnNetDisconnectResolver gives disconnect notices as their name; with no listener or any
        /// other status nothing happens.
        /// </summary>
        private void TryFixNetError<I>(ref I target)
        {
            if (mNetErrorListener != null && mNetErrorListener.NetStatu == 501)
            {
                mNetErrorListener.TryFixNetError();
            }
        }

        /// <summary>
        /// Stamps each NetDisconnect notice with NET_ERROR_DISCONNECT and renames it 501, so
        /// listeners can tell a disconnect apart from other errors.
        /// </summary>
        private void OnNetDisconnectResolver<I>(ref I target)
        {
            INetErrorNotice notice = target as INetErrorNotice;
            notice.ErrorNoticeType = NET_ERROR_DISCONNECT;
            (notice as INotice).SetNoticeName(501);
        }

        /// <summary>
        /// Restores the default listener only if the listener passed in is the active one. Example:
        /// set A, then set B, then reset with A leaves B active, so a page that unregisters late
        /// cannot remove a newer listener.
        /// </summary>
        private void ResetNetErrorListener<I>(ref I target)
        {
            INetStateCallbacker listener = "ResetNetErrorListener".GetVar(default(INetStateCallbacker));
            "ResetNetErrorListener".ReleaseVars();

            if (listener == mNetErrorListener)
            {
                mNetErrorListener = mDefaultNetErrorListener;
            }
        }

        /// <summary>
        /// Replaces the active listener with no check, null included; with null,
        /// PromptNetDisconnect's null-conditional Notify does nothing and TryFixNetError skips.
        /// </summary>
        private void SetNetErrorListener<I>(ref I target)
        {
            INetStateCallbacker listener = "SetNetErrorListener".GetVar(default(INetStateCallbacker));
            "SetNetErrorListener".ReleaseVars();
            mNetErrorListener = listener;
        }

        /// <summary>
        /// Hides the loading widget and opens a message box with the content and confirm text;
        /// pressing confirm runs OnErrorConfirm.
        /// </summary>
        private void PromptServerError<I>(ref I target)
        {
            string methodName = "PromptServerError";
            // Title, content and confirm are read from the same key, one GetVar call each, in that
            // order.
            string title = methodName.GetVar(default(string));
            string content = methodName.GetVar(default(string));
            string confirm = methodName.GetVar(default(string));
            methodName.ReleaseVars();

            UnityAction onConfirm = OnErrorConfirm;
            NormalLoadingWidget.Loaded();
            UIUtils.OpenMessageBox(this, content, confirm, onConfirm, null, false);
        }

        /// <summary>
        /// Only if the MainestPage view exists: sends SetTopicsVisible with true, makes the page
        /// visible and calls SetLast on it.
        /// </summary>
        private void OnErrorConfirm()
        {
            var view = UIService<UIManager>.Instance.GetView<UIPage>("MainestPage", false);
            if (view)
            {
                "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice", null, false);
                view.IsVisable = true;
                view.SetLast();
            }
        }

        // ----
        // 存储游戏纪录
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_SAVE_GAME_RECORED, 4, "PlayedDataNotice", false, IsCheckRevert = true)]
        private void SaveGameResult<I>(ref I target)
        {
            // Fills ids, level, stage list and game relate id onto the notice the caller passed,
            // usually the one SavePlayedData built, then stores it in the played-data proxy and
            // returns it. The proxy receives it through an as-cast to PlayedDataNotice, which
            // yields null for any other IPlayedData type.
            IPlayedData notice = target as IPlayedData;
            ProxyEnMissions mProxyMission = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            notice.ChildID = Profile.ChildID;
            notice.UserID = Profile.UserId;
            notice.Level = mProxyMission.Level;
            notice.StageIDs = mProxyMission.StageIDs;
            notice.GameRelateId = mProxyMission.EnGameRelateId;
            SetGameGroupData(ref notice, ref mProxyMission);
            ApplicationExtensions.GetDataProxy<PlayedDataProxy>(Consts.PROXY_PLAYEDDATA).SavePlayedData(notice as PlayedDataNotice);
            target = (I)notice;
        }

        /// <summary>
        /// A grouped mission takes its game and stage from index 1 of the mission arrays, a single
        /// one from index 0, so grouped missions need at least two entries in GameIDs and StageIDs.
        /// GroupID and GameType are copied either way.
        /// </summary>
        private void SetGameGroupData(ref IPlayedData notice, ref ProxyEnMissions mProxyMission)
        {
            if (mProxyMission.GetGameIsGroup())
            {
                notice.GameID = mProxyMission.GameIDs[1];
                notice.StageID = mProxyMission.StageIDs[1];
            }
            else
            {
                notice.GameID = mProxyMission.GameIDs[0];
                notice.StageID = mProxyMission.StageIDs[0];
            }

            notice.GroupID = mProxyMission.GroupID;
            notice.GameType = mProxyMission.GameType;
        }

        // 存储游戏得分
        [CommandSender(Consts.CONTROLLER_GAME_DATA, Consts.COMMAND_GAME_DATA, GameDataCommand.SUB_SAVE_PLAYED_DATA, 4, "PlayedDataNotice", false)]
        private void SavePlayedData<I>(ref I target)
        {
            // Copies the GamePlayedDataParam passed under this name into a freshly resolved
            // PlayedDataNotice, ignoring any incoming target, then adds the word and stage lists
            // from the mission proxy. Its attribute uses the game-data controller and no
            // IsCheckRevert, unlike the net commands around it.
            string methodName = "SavePlayedData";
            GamePlayedDataParam dataParam = methodName.GetVar<GamePlayedDataParam>(default(GamePlayedDataParam));
            methodName.ReleaseVars();

            IPlayedData notice = IOCExtensions.Resolve<IPlayedData>("PlayedDataNotice", "");
            notice.StartTime = dataParam.timeStartStamp;
            notice.UsedTime = dataParam.usedTime;
            notice.RightCount = dataParam.dataCorrect;
            notice.ErrorCount = dataParam.dataMistake;
            notice.Star = dataParam.star;
            notice.Score = dataParam.score;

            ProxyEnMissions mProxyMission = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            notice.IsGroup = mProxyMission.GetGameIsGroup();
            FillWordDatas(ref mProxyMission, ref notice);
            FillSubjectsDatas(ref mProxyMission, ref notice);
            target = (I)notice;
        }

        /// <summary>
        /// Creates one WordData per word id string, each carrying the whole round's time and right
        /// and wrong counts rather than per-word figures. Every id must parse as an int, or
        /// int.Parse throws FormatException.
        /// </summary>
        private void FillWordDatas(ref ProxyEnMissions proxy, ref IPlayedData notice)
        {
            WordData wordData;
            List<WordData> wordDatas = new List<WordData>();
            int wordsCount = proxy.Words.Length;
            for (int i = 0; i < wordsCount; i++)
            {
                wordData = new WordData();
                wordData.en_word_id = int.Parse(proxy.Words[i]);
                // Multiplied by 1000, e.g. UsedTime 12.5 gives time_length 12500.
                wordData.time_length = notice.UsedTime * 1000f;
                wordData.op_right_num = notice.RightCount;
                wordData.op_wrong_num = notice.ErrorCount;
                wordDatas.Add(wordData);
            }

            notice.WordList = wordDatas;
        }

        /// <summary>
        /// Creates one SubjectData per stage id: stage_subject_id comes from StageSubjectIDs at the
        /// same index, en_word_id is always Words[0], and miss_count is the round's total error
        /// count. StageSubjectIDs needs at least as many entries as StageIDs, and Words at least
        /// one.
        /// </summary>
        private void FillSubjectsDatas(ref ProxyEnMissions proxy, ref IPlayedData notice)
        {
            SubjectData subject;
            List<SubjectData> subjectDatas = new List<SubjectData>();
            int gamesCount = proxy.StageIDs.Length;
            string idForWord;
            string idForSubject;
            for (int i = 0; i < gamesCount; i++)
            {
                // Example: StageIDs of length 2 with Words "7" and "9" yields two entries, both
                // with en_word_id 7.
                idForWord = proxy.Words[0];
                idForSubject = proxy.StageSubjectIDs[i];
                subject = new SubjectData();
                subject.en_word_id = int.Parse(idForWord);
                subject.stage_subject_id = int.Parse(idForSubject);
                subject.miss_count = notice.ErrorCount;
                subjectDatas.Add(subject);
            }

            notice.SubList = subjectDatas;
        }

        // 在线评测测试
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_EVALUATING, NetEvaluatingCommand.SUB_SAVE_EVALUATING_DATA, 4, "NetEvaluationNotice", false, IsCheckRevert = true)]
        private void SaveEvluationResult<I>(ref I target)
        {
            // Writes the text passed under this name into TextResult; the resolved evaluation
            // notice has to implement ITextValue for the cast to succeed.
            INetGameNotice notice = IOCExtensions.Resolve<INetGameNotice>("NetEvaluationNotice", "");
            (notice as ITextValue).TextResult = "SaveEvluationResult".GetVar(default(string));
            "SaveEvluationResult".ReleaseVars();
            target = (I)notice;
        }

        // 获取用户统计
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_GET_USER_OVERVIEW, 4, "Notice", false, IsCheckRevert = true)]
        private void GetUserOverviewFromServer<I>(ref I target)
        {
            // Only shows the loading widget and leaves the target as passed;
            // NormalLoadingWidget.Loaded hides it again, as PromptServerError does.
            NormalLoadingWidget.Loading();
        }
        
        // 获取课程统计
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_GET_COURSE_STATUS, 4, "Notice", false, IsCheckRevert = true)]
        private void GetCourseStatuFromServer<I>(ref I target)
        {
            NormalLoadingWidget.Loading();
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_MSG_CODE, 4, "MessageCodeNotice", false, IsCheckRevert = true)]
        private void SendMessageCodeForLogin<I>(ref I target)
        {
            // Resolves the pooled MessageCodeNotice and fills the phone number and message type
            // passed under this name.
            IMessageCodeNotice notice = this.Resolve<IMessageCodeNotice>("MessageCodeNotice", "");
            string cellPhone = "SendMessageCodeForLogin".GetVar(default(string));
            // LOGIN_REGISTER is used when the caller passes no type.
            MSGType msgType = "SendMessageCodeForLogin".GetVar(MSGType.LOGIN_REGISTER);
            "SendMessageCodeForLogin".ReleaseVars();
            notice.CellPhone = cellPhone;
            notice.ViewMSGType = msgType;
            target = (I)notice;
        }

        // 获取游客数据
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_GET_GUEST, 4, "Notice", false, IsCheckRevert = true)]
        private void GetGuestDataFromServer<I>(ref I target)
        {
        }   

        // 获取体验课活动数据
        [CommandSender(Consts.CONTROLLER_NET, 2144, 0, 4, "Notice", false, IsCheckRevert = true)]
        private void GetExperienceCourseInfo<I>(ref I target)
        {
        }

        // 用户报告
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PARENT_COMMAND, NetLessonsCommand.SUB_GET_CHILD_LESSON_PRCESS, 4, "Notice", false, IsCheckRevert = true)]
        private void GetChildReportFromServer<I>(ref I target)
        {
        }

        /// <summary>
        /// Ignores a target that is not IResultData. Otherwise decodes the bytes with
        /// Encoding.Default, parses them as JSON and takes retCode from ret_code; a body that
        /// parses to a NULL-type object gets retCode 540 and no further reading.
        /// </summary>
        private void ParseServerResult<I>(ref I target)
        {
            IResultData resultData = target as IResultData;
            if (resultData == null)
            {
                return;
            }
            resultData.dataContent = Encoding.Default.GetString(resultData.Bytes);
            resultData.ResultJSON = JSONObject.Create(resultData.dataContent);
            if (resultData.ResultJSON.type == JSONObject.Type.NULL)
            {
                resultData.retCode = 540;
                return;
            }
            // ret_code's n value is truncated to int, e.g. 200.0 becomes 200.
            resultData.retCode = (int)resultData.ResultJSON["ret_code"].n;
        }
        #region REVERT_RESULT_START

        /// <summary>
        /// Resolves under NetDisconnect so OnNetDisconnectResolver has already marked the notice,
        /// then notifies the active listener only if it implements IObserver.
        /// </summary>
        private void PromptNetDisconnect<I>(ref I target)
        {
            INetErrorNotice notice = this.Resolve<INetErrorNotice>("NetErrorNotice", "NetDisconnect");
            (mNetErrorListener as IObserver)?.Notify(notice);
        }

        /// <summary>
        /// No flag passed counts as false, so the notice is marked failed.
        /// </summary>
        private void CheckResultSuccess(ref string methodName, ref INetResultNotice notice)
        {
            bool isSuccess = methodName.GetVar(false);
            if (isSuccess)
            {
                notice.NetSuccess();
            }
            else
            {
                notice.NetFailed();
            }
        }

        private void FillGameResultValueToNotice(ref string methodName, ref INetResultNotice notice)
        {
            GameServerResult netResult = methodName.GetVar(default(GameServerResult));
            notice.SetNetResult(netResult);
        }

        /// <summary>
        /// int.MaxValue means no follow-up id was passed; only with a real id is the result notice
        /// renamed to it and sent on.
        /// </summary>
        private void SetNameToNetResetNoticeAndSend(ref string methodName, ref INetResultNotice netResultNotice)
        {
            int afterID = methodName.GetVar(int.MaxValue);
            if (afterID != int.MaxValue)
            {
                Singletons<Tester>.Instance.Log(-1, "log: Send notice after get server result, notice name is " + afterID.ToString());
                (netResultNotice as INotice).SetNoticeName(afterID);
                NoticeManagerExtensions.Send(netResultNotice, int.MaxValue, false);
            }
        }

        /// <summary>
        /// With the revert flag set the notice is stored back into the container under its alias;
        /// without it nothing is stored.
        /// </summary>
        private void RevertNotice(ref string methodName, ref string alias, ref INetResultNotice netResultNotice)
        {
            bool isRevert = methodName.GetVar(false);
            if (isRevert)
            {
                IOCExtensions.Store<INetResultNotice>(alias, netResultNotice);
            }
        }

        /// <summary>
        /// Uses the passed notice or resolves one under NetResultNotice, then reads the values
        /// under SetNetResult through successive GetVar calls in this order: task id, success flag,
        /// game result, follow-up notice id, revert flag.
        /// </summary>
        public void SetNetResult<I>(ref I target)
        {
            string alias = "NetResultNotice";
            string methodName = "SetNetResult";
            INetResultNotice netResultNotice = target as INetResultNotice;
            if (netResultNotice == null)
            {
                netResultNotice = IOCExtensions.Resolve<INetResultNotice>(alias, "");
            }
            int netId = methodName.GetVar(int.MaxValue);
            netResultNotice.ResetNetTaskID(netId);
            CheckResultSuccess(ref methodName, ref netResultNotice);
            FillGameResultValueToNotice(ref methodName, ref netResultNotice);
            SetNameToNetResetNoticeAndSend(ref methodName, ref netResultNotice);
            RevertNotice(ref methodName, ref alias, ref netResultNotice);
            // Released only after every helper has read from the same key.
            methodName.ReleaseVars();
        }
        #endregion

        #region NET_ACCESS_PROMPT_START
        /// <summary>
        /// true opens LoginLogoWidget through the UISystem parts agent and marks the agent valid;
        /// false sends NOTICE_LOGINLOGO_END instead.
        /// </summary>
        private void ShowNetAccessing<I>(ref I target)
        {
            var isAccessing = (target as IValueHolder<bool>).GetValue();
            if (isAccessing)
            {
                IUIAgent ui = FinessECS.GetUIAgent<PartsUIAgent>("UISystem");
                ui.UIEventArg = UIArg.CreateArg("LoginLogoWidget", Consts.GetUIABName("ui_login_logo_widget", true));
                ui.IsOpen = true;
                (ui as IVaildabel).Vaild = true;
            }
            else
            {
                Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_LOGINLOGO_END);
            }
        }
        #endregion

        /// <summary>
        /// Does nothing unless both IsActive and IsChanged are set; this class never resets either
        /// flag.
        /// </summary>
        public void OnExecute(ref IEntitasSystem system, int time)
        {
            if (IsActive && IsChanged)
            {
                CheckNetLoginInfoComponent();
            }
        }

        /// <summary>
        /// Handles one login request per flag: dispatches the call matching loginType, then clears
        /// Vaild, so nothing more happens until the component is flagged again. An unknown type is
        /// cleared without dispatching. A null search result is retried on the next pass.
        /// </summary>
        private void CheckNetLoginInfoComponent()
        {
            if (mNetLoginComponent == null)
            {
                mNetLoginComponent = FinessECS.SearchComponent<NetLoginInfoComponent>("NetLogin");
            }
            if (mNetLoginComponent != null && mNetLoginComponent.Vaild)
            {
                switch(mNetLoginComponent.loginType)
                {
                    case (int)LoginInfoType.LIT_NORMAL:
                    {
                        nameof(LoginNormal).VarEnd<IProfileNetNotice>("NetNotice", null, false);
                        break;
                    }
                    case (int)LoginInfoType.LIT_ACCESSTOKEN:
                    {
                        nameof(LoginByAccessToken).VarEnd<IProfileNetNotice>("NetNotice", null, false);
                        break;
                    }
                    case (int)LoginInfoType.LIT_USERINFO:
                    {
                        nameof(GetChildInformationFromServer).VarEnd<IProfileNetNotice>("NetNotice", null, false);
                        break;
                    }
                    default: break;
                }
                // Cleared after the case too, so each login type is dispatched once per flag.
                mNetLoginComponent.Vaild = false;
            }
        }

        /// <summary>
        /// Name under which this system is known to the ECS.
        /// </summary>
        public string EntitasSystemName
        {
            get
            {
                return "NetSystem";
            }
        }

        // 检查状态码
        // -- start

        private List<string> APICodes
        {
            get;
        }

        /// <summary>
        /// Client error code is 600 plus the path's index in APICodes. Example: "v1/common/login"
        /// at index 4 gives "604"; a path not in the list keeps "600".
        /// </summary>
        private string GetCodeForment(string code)
        {
            // 默认值
            int index = 600;
            int foundIndex = APICodes.IndexOf(code);
            if (foundIndex >= 0)
            {
                index += foundIndex;
            }
            return index.ToString();
        }

        // 检查网络请求
        private void CheckNetRequestActionCode<I>(ref I target)
        {
            // Sorts a failed request by ret_code in its error body: 402 shows the invalid-token
            // box that resets and quits, 403 asks NetDistributer to refresh the token for that
            // action, 404 reports a missing action, and anything else, including a body without
            // ret_code (-1), shows an unknown-server-error box with the client code.
            string methodName = "CheckNetRequestActionCode";
            string code = methodName.GetVar(default(string));
            RequesetErrorInfo error = methodName.GetVar(default(RequesetErrorInfo));
            methodName.ReleaseVars();
            // The body is parsed before the empty check; an empty body is then given ret_code 404
            // through AddField.
            JSONObject result = JSONObject.Create(error.errorContent);
            if (error.errorContent.IsNullOrEmpty())
            {
                result.AddField("ret_code", 404);
            }
            // Read from f and truncated to int.
            int retCode = result.HasField("ret_code") ? (int)result["ret_code"].f : -1;
            switch (retCode)
            {
                case 402:
                {
                    ShowTokenInvalidAndReloadApplication();
                    break;
                }
                case 403:
                {
                    Singletons<NetDistributer>.Instance.WillRefreshToken(code);
                    break;
                }
                case 404:
                {
                    Singletons<NetDistributer>.Instance.NetActionNotFound();
                    break;
                }
                default:
                {
                    string resultCode = GetCodeForment(code);
                    string errorDecs = error.errorDecs;
                    ShouldShowUnknumServerError(ref resultCode, ref errorDecs);
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the localized invalid_token text; confirming clears the token and local data and
        /// quits.
        /// </summary>
        private void ShowTokenInvalidAndReloadApplication()
        {
            string content = "invalid_token".ToLocalsLanguage();
            TryOpenExceptionMsgBox(content, string.Empty, OnReloadApplication);
        }

        /// <summary>
        /// Token and all local player info are cleared before quitting, so the next launch starts
        /// logged out; Application.Quit does nothing in the Unity editor.
        /// </summary>
        private void OnReloadApplication()
        {
            Singletons<NetDistributer>.Instance.ResetToken();
            Singletons<PlayerLocalData>.Instance.CleanAllInfos();
            Application.Quit();
        }

        /// <summary>
        /// Shows the error box unless errorDecs starts with "400"; an empty errorDecs is treated as
        /// "0" and so shows it. Example: code "605" yields the localized unknown_server_error text,
        /// a line break, e_code_in_client, then "605". A non-empty errorDecs needs at least three
        /// characters for Substring.
        /// </summary>
        private void ShouldShowUnknumServerError(ref string code, ref string errorDecs)
        {
            string prefix = errorDecs.IsNullOrEmpty() ? "0" : errorDecs.Substring(0, 3);
            if (prefix != 400.ToString())
            {
                string tip = "e_code_in_client".ToLocalsLanguage();
                tip = "unknown_server_error".ToLocalsLanguage() + "\n\r" + tip + code;
                TryOpenExceptionMsgBox(tip, string.Empty);
            }
        }

        /// <summary>
        /// Opens the box through UIUtils, then CheckNeedOpenMsgBoxByDefault opens a fallback box
        /// from Resources if no MessageBox view is found.
        /// </summary>
        private void TryOpenExceptionMsgBox(string content, string title = "",
    UnityAction onConfirm = null, UnityAction onCancel = null)
        {
            UIUtils.OpenMessageBox(this, content, onConfirm, onCancel, false);
            CheckNeedOpenMsgBoxByDefault(ref content, title, onConfirm, onCancel);
        }

        private void CheckNeedOpenMsgBoxByDefault(ref string content, string title = "",
            UnityAction onConfirm = null, UnityAction onCancel = null)
        {
            // Casting to UnityEngine.Object makes the null test use Unity's overloaded equality,
            // so a destroyed view counts as absent, as does a view that is not a Unity object.
            IView view = UIService<UIManager>.Instance.GetView<IView>("MessageBox", false);
            bool hasDialog = (view as UnityEngine.Object) != null;
            if (!hasDialog)
            {
                // Instantiates the MessageBox prefab under the UI root, then sends the message
                // data in a pooled notice; closing the box restores the previous mask.
                GameObject commonMsg = Resources.Load<GameObject>("UI/ui_message_box/MessageBox");
                UnityEngine.Object.Instantiate<GameObject>(commonMsg, UIService<UIManager>.Instance.UIRootTransform);
                MessageArg arg = MessageArg.CreateMessage(content, title, onConfirm, onCancel);
                arg.onMessageBoxClose += UIService<UIManager>.Instance.SetMask2Previous;
                CommonValueNotice<MessageArg> notice = Pooling<CommonValueNotice<MessageArg>>.From();
                notice.Value = arg;
                NoticeManagerExtensions.Send(notice, Consts.NOTICE_OPEN_MSG_BOX_BY_DEFAULT, false);
                // The notice returns to its pool right after Send, so receivers should copy the
                // MessageArg instead of keeping the notice.
                Pooling<CommonValueNotice<MessageArg>>.To(notice);
            }
        }
        // 检查网络请求
        private void CheckNetRequestRetCode<I>(ref I target)
        {
            // Only ret code 403 clears the stored access token and the NetDistributer token and
            // reports true through the holder; any other code, or none passed (0), reports false.
            // CheckNetRequestActionCode, by contrast, answers a 403 body with a refresh request.
            const string methodName = "CheckNetRequestRetCode";
            var retValueHolder = target as IValueHolder<bool>;
            bool ret = false;
            int retCode = methodName.GetVar(0);
            methodName.ReleaseVars();

            if (retCode == 403)
            {
                Singletons<Tester>.Instance.Log(-1, "error: 证书错误，Failed");
                LocalData.PlayerInfo.access_token = string.Empty;
                Singletons<NetDistributer>.Instance.SetToken(string.Empty);
                ret = true;
            }
            retValueHolder.SetValue(ret);
        }
        // -- end
        #region API_NET_FUNTION_START
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_GET_GAME_NEXT_STEP, 4, "NetGameNotice", false, IsCheckRevert = true)]
        private void GetNetNextGame<I>(ref I target)
        {
            // Leaves target unchanged when no profile proxy exists. Otherwise fills the
            // NetGameNotice with the child id, the sync flag and an optional step; OnGetGuestData
            // passes step i+1 and sets the sync flag only for step 1.
            if (Profile == null)
            {
                return;
            }
            const string funName = "GetNetNextGame";
            int defaultValue = -1;
            int stepID = funName.GetVar<int>(defaultValue);
            bool shouldSyncToCurrent = funName.GetVar<bool>(false);
            funName.ReleaseVars();

            INetGameNotice notice = this.Resolve<INetGameNotice>("NetGameNotice", "");
            (notice as IChildIDValue).ChildID = Profile.ChildID;
            notice.ShouldSyncToCurrent = shouldSyncToCurrent;
            // -1 means no step was passed; then Level is not written. Example: stepID 3 on a
            // notice implementing ILevelValue sets Level 3.
            if (stepID != defaultValue && notice as ILevelValue != null)
            {
                (notice as ILevelValue).Level = stepID;
            }
            target = (I)notice;
        }
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_GET_CHILD_CARD, 4, "Notice", false, IsCheckRevert = true)]
        private void GetChildCard<I>(ref I target)
        {
            // Only releases any values passed under its name; the target is left as passed.
            string funName = "GetChildCard";
            funName.ReleaseVars();
        }

        #endregion
        [RegisterNotification(CoreConsts.FNOTICE_WILL_CHECK_HTTP_REQUEST_TOKEN_IN_DEVICE,
            false, Include_Target_Type_For_Receiver.INCLUDE_NOTICE, false)]
        [RegisterNotification(CoreConsts.FNOTICE_CHECK_HTTP_REQUEST_TOKEN_IN_DEVICE,
            false, Include_Target_Type_For_Receiver.INCLUDE_NOTICE, false)]
        private void OnHTTPRequestCertCheck(ref INotice param)
        {
            // Answers two token queries through the notice's bool holder: the WILL_CHECK notice
            // always gets true, the CHECK notice gets true when no token is available.
            int noticeName = param.Name;
            switch (noticeName)
            {
                case CoreConsts.FNOTICE_CHECK_HTTP_REQUEST_TOKEN_IN_DEVICE:
                {
                    // Uses the profile's token when the proxy exists, the locally stored token
                    // otherwise; an empty one is cleared everywhere before answering.
                    string tokenValue2 = Profile != null ? Profile.AccessToken : LocalData.NetToken;
                    CheckTokenNeedClearInDevice(ref tokenValue2);
                    bool value2 = string.IsNullOrEmpty(tokenValue2);
                    (param as IValueHolder<bool>).SetValue(value2);
                }
                break;
                case CoreConsts.FNOTICE_WILL_CHECK_HTTP_REQUEST_TOKEN_IN_DEVICE:
                {
                    (param as IValueHolder<bool>).SetValue(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Only acts on an empty token: clears it at its source (the profile, or the local player
        /// info plus NetDistributer) and marks the player logged out; a non-empty token changes
        /// nothing.
        /// </summary>
        private void CheckTokenNeedClearInDevice(ref string tokenValue)
        {
            if (string.IsNullOrEmpty(tokenValue))
            {
                if (Profile != null)
                {
                    Profile.AccessToken = string.Empty;
                }
                else
                {
                    LocalData.PlayerInfo.access_token = string.Empty;
                    Singletons<NetDistributer>.Instance.SetToken(string.Empty);
                }
                Debug.Log("It is set logined to false (CheckTokenNeedClearInDevice)");
                LocalData.IsLogined = false;
            }
        }
        #region API_NET_REQUEST_INTERFACE_START
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_VERSION, NetAppVersionCommand.SUB_CHECK_APP_VERSION, 4, "ResVersionNetNotice", false, IsCheckRevert = true)]
        private void CheckVersionRequest<I>(ref I target)
        {
            // Completion is the Action passed under this name, or null when none was passed.
            IResVersionNetNotice notice = IOCExtensions.Resolve<IResVersionNetNotice>("ResVersionNetNotice", "");
            string methodFunc = "CheckVersionRequest";
            notice.Completion = methodFunc.GetVar(default(Action));
            methodFunc.ReleaseVars();
            target = (I)notice;
        }
        #endregion
        #region 用户获取相关

        // 通过手机获取子账号信息
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_CHILD, NetChildCommand.SUB_GET_CHILD_INFORMATION, 4, "NetNotice", false, IsCheckRevert = true)]
        private void GetChildInformationFromServer<I>(ref I target)
        {
            // Resets the child data on the shared NetNotice and sets client_user_id to the passed
            // user id, falling back to the NetLogin component's accountID when none or an empty
            // one is passed.
            string funcName = "GetChildInformationFromServer";
            var userId = funcName.GetVar<string>(null);
            funcName.ReleaseVars();

            IProfileNetNotice notice = this.Resolve<IProfileNetNotice>("NetNotice", "");
            notice.ResetChildDataInfo();
            notice.ChildInfo.client_user_id = userId.IsNullOrEmpty() ? mNetLoginComponent.accountID : userId;
            target = (I)notice;
        }

        // 更新NetToken
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_TOKEN, 1, 4, "NetNotice", false, IsCheckRevert = true)]
        private void RefreshNetToken<I>(ref I target)
        {
            // Its sub-command is the literal 1, where CreateNetToken uses SUB_ACCESS_TOKEN; both
            // return the same NetNotice.
            IProfileNetNotice notice = this.Resolve<IProfileNetNotice>("NetNotice", "");
            target = (I)notice;
        }

        // 生成NetToken
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_TOKEN, NetTokenCommand.SUB_ACCESS_TOKEN, 4, "NetNotice", false, IsCheckRevert = true)]
        private void CreateNetToken<I>(ref I target)
        {
            IProfileNetNotice notice = this.Resolve<IProfileNetNotice>("NetNotice", "");
            target = (I)notice;
        }

        // 自动登录
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_LOGIN, 4, "NetNotice", false, IsCheckRevert = true)]
        private void LoginNormal<I>(ref I target)
        {
            // Copies message code, phone and WeChat code from the NetLogin component; reached from
            // CheckNetLoginInfoComponent, which caches the component before dispatching.
            IProfileNetNotice notice = this.Resolve<IProfileNetNotice>("NetNotice", "");
            notice.MessageCode = mNetLoginComponent.msgCode;
            notice.CellPhone = mNetLoginComponent.cellPhone;
            notice.WeChatCode = mNetLoginComponent.wechatCode;
            target = (I)notice;
        }

        // 自动登录
        // 使用Token 进行登录
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_LOGIN_ACCESSTOKEN, 4, "NetNotice", false, IsCheckRevert = true)]
        private void LoginByAccessToken<I>(ref I target)
        {
            // Sends the phone number with the component's stored access token as the certificate.
            IProfileNetNotice notice = this.Resolve<IProfileNetNotice>("NetNotice", "");
            notice.CellPhone = mNetLoginComponent.cellPhone;
            notice.Cert = mNetLoginComponent.accessToken;
            target = (I)notice;
        }
        #endregion

        #region TOKEN_INVALIDE_PROMPT_START
        /// <summary>
        /// Latches the flag to true; the setter is private and only this method writes it, so
        /// GetNetTokenRefreshEventAcitve reports true from then on.
        /// </summary>
        private void NetTokenRefreshPromptActive<I>(ref I target)
        {
            ShouldPromptTokenRefresh = true;
            Debug.Log("NetTokenRefreshPromptActive 1");
            "UIPromptGetTokentActive".VarEnd<INotice>("Notice", null, false);
        }

        public bool ShouldPromptTokenRefresh
        {
            get;
            private set;
        }

        private void GetNetTokenRefreshEventAcitve<I>(ref I target)
        {
            (target as IValueHolder<bool>).SetValue(ShouldPromptTokenRefresh);
        }
        #endregion

        #region 通知接收
        /// <summary>
        /// A null body maps to int.MaxValue and matches no case; only the guest-info proxy notice
        /// is handled.
        /// </summary>
        public void Notify(INotice body = null)
        {
            int noticeName = body != null ? body.Name : int.MaxValue;
            switch (noticeName)
            {
                case Consts.PROXY_NOTICE_GET_GUEST_INFO:
                {
                    OnGetGuestData(ref body);
                }
                break;
            }
        }
        /// <summary>
        /// Runs only when the result carries GuestDataInfo. Resets the user overview, closes the
        /// parent centre page if open, requests lesson data and one next-step per level, marks the
        /// player logged out, then triggers VIP, cash-back, quit-login, activity and header-image
        /// updates.
        /// </summary>
        private void OnGetGuestData(ref INotice param)
        {
            if ((param as NetResultNotice).GetNetResult<GuestDataInfo>() != null)
            {
                ProfileProxy profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).UserOverview.UpdateData(
                        ref profile,
                        404);
                ParentCenterPage page = UIService<UIManager>.Instance.GetView<ParentCenterPage>();
                if (page != null)
                {
                    page.CloseCenter();
                }
                IOCExtensions.Appoints<INetGameNotice>("GetLessonCourseDataFromServer", "", null);

                // The counting handler is added before the counter is set and the requests go out,
                // so every reply is counted; with AllLevelCount 0 no request is sent and nothing
                // counts down.
                IOCExtensions.AddNotices(new NoticeDelegate(OnAllGameStepDataRecived));

                ProxyEnMissions mProxyMissionEN = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                mLevelStepDataGet = mProxyMissionEN.AllLevelCount;
                // Example: AllLevelCount 4 sends steps 1 to 4, step 1 with the sync flag true.
                for (int i = 0; i < mLevelStepDataGet; i++)
                {
                    int stepID = i + 1;
                    "GetNetNextGame".Var(stepID).Var(stepID == 1).VarEnd<INetGameNotice>("NetGameNotice", null, false);
                }

                if (profile != null)
                {
                    ApplicationExtensions.Notify(profile, Consts.PROXY_NOTICE_GET_IS_VIP_PLAYER);
                }
                if (profile != null)
                {
                    ApplicationExtensions.Notify(profile, Consts.PROXY_NOTICE_REFRESH_CASH_BACK_PAGE);
                }
                
                // 打破登录状态
                Debug.Log("It is set logined to false (GetGuestData)");
                // Guest data means no signed-in user, so the logged-in state is cleared before the
                // quit-login notice goes out.
                Singletons<PlayerLocalData>.Instance.IsLogined = false;
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_QUIT_LOGIN, false);
                Singletons<CashBackProcess>.Instance.ResestInviteeInfo();
                "GetActivityList".VarEnd<INotice>("Notice", null, false);
                // The headerImage binder gets headerDefault when HeadUrl is empty and headerSet
                // otherwise.
                ApplicationExtensions.ChangeDataByBinderName(profile, "headerImage", profile.HeadUrl.IsNullOrEmpty() ? "headerDefault" : "headerSet");
            }
        }
        #endregion
        #region PROPERTY_DEFINE_START

        /// <summary>
        /// Fetched on first read and cached; if the lookup returns null the next read tries again.
        /// </summary>
        private ProfileProxy Profile
        {
            get
            {
                if (mProfile == null)
                {
                    mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                }
                return mProfile;
            }
        }
        /// <summary>
        /// Caches the PlayerLocalData singleton on first read.
        /// </summary>
        private PlayerLocalData LocalData
        {
            get
            {
                if (mLocalData == null)
                {
                    mLocalData = Singletons<PlayerLocalData>.Instance;
                }
                return mLocalData;
            }
        }

        /// <summary>
        /// Set from outside; OnExecute acts only while this and IsChanged are both true.
        /// </summary>
        public bool IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// Set from outside; nothing in this class clears it, so once set OnExecute checks the
        /// component on every call while active.
        /// </summary>
        public bool IsChanged
        {
            get;
            set;
        }
        #endregion
    }
}
