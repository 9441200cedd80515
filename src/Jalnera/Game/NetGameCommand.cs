/*
 * Turns game-side requests into server calls and applies the replies to the shared data proxies.
 * Execute picks an endpoint by param.SubCommand, fills POST fields on mNetCommandSender from the
 * profile proxy and the incoming notice, registers reply handlers and sends the request. Each
 * handler then updates ProxyEnMissions, PlayedDataProxy, ProxyModulesData or local storage and
 * dispatches notices. Saving a game builds a JSON record from a PlayedDataNotice; a successful
 * save feeds the reply to the shared next-step executer and compares the save day with the stored
 * course-consumption day. Consume-course replies are handled in ParseNetResut, not by a handler
 * registered in Execute.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;


namespace Jalnera.Game
{
    public class NetGameCommand : NetCommand
    {
        /// <summary>
        /// Passed to PlayedDataProxy.SetSendServer on every normal save result and on reward or
        /// praise close; the only write in this class is the reset to 0 in RewardSendServer.
        /// </summary>
        int rewardCount = 0;      //奖励数量
        /// <summary>
        /// Together with mMissionWordsBeforeSave, this records the mission level and word ids at
        /// the moment a save is sent. OnSendSaveGameDataSuccess passes both to
        /// UpdateCourseAfterGetNextStepData after the executer has applied the reply.
        /// </summary>
        int mLevelBeforeSave = 0;
        string[] mMissionWordsBeforeSave;
        /// <summary>
        /// Notice of the last save request, kept from Execute and handed to SetGameRecord as its
        /// parameter.
        /// </summary>
        PlayedDataNotice playedDataNotice;
        PlayedDataProxy mPlayedDataProxy;   //玩游戏获取数据模型
        ProxyEnMissions mProxyEnMissoions = null;   //单词开发者数据模型
        /// <summary>
        /// Sub-command ids switched on in Execute. SUB_CONSUME_COURSE is also matched in
        /// ParseNetResut against the task id read from the reply, so the ids must stay distinct.
        /// </summary>
        public const int SUB_SAVE_GAME_RECORED = 0;            //保存游戏
        public const int SUB_GET_GAME_NEXT_STEP = 1;           //单词游戏获取信息
        public const int SUB_GET_ENGLISH_NEXT_STEP = 2;        //英语游戏
        public const int SUB_GET_CHILD_COURSE_PROGRESS = 3;     //获取课程进度
        public const int SUB_GET_SIGN_IN_RECORED = 4;            //获取签到记录
        public const int SUB_CONSUME_COURSE = 5;                 //消耗课时
        public const int SUB_SELECT_REPORT_LESSON = 6;           //重玩游戏
        public const int SUB_GET_INVITEE_INFO = 8;
        public const int SUB_INVITEE_COURSE_PROCESS = 9;
        public const int SUB_GET_RONDOM_CARD = 10;                //获取随机单词卡
        public const int SUB_GET_COURSE_DETAILS = 11;                        //获取课程详情 星星、评级
        public const int SUB_GET_CHILD_CARD = 12;                 //获取游戏内单词卡
        public const int SUB_GET_GONG_GAO = 13;                    // 公告

        /// <summary>
        /// Caller's completion from the CashBackProcessNotice of the latest SUB_GET_INVITEE_INFO
        /// request. GetInviteeInfoSuccess hands it the raw reply JSON.
        /// </summary>
        Action<JSONObject> GetInviteeInfoCompletion;
        CashBackProcessNotice mCashBackProcessNotice;
        /// <summary>
        /// Created by the first SUB_GET_GAME_NEXT_STEP and reused afterwards. The save-success and
        /// report-lesson-success handlers cast it back to GetNextStepCommandExecuter and feed
        /// replies into it, so one such request must already have run.
        /// </summary>
        IGetNextStepCommandExecuter mGetNextStepCommandExecuter;
        PlayerLocalData mLocalData;
        ProfileProxy profileProxy;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
            // Subscribes so the proxies are looked up as soon as game data is ready, not only on
            // the first Execute.
            mNoticeManager.Register(Consts.NOTICE_GAME_DATA_INITED, OnGameDataInited);
        }

        public override void DeinitCommand()
        {
            base.DeinitCommand();
            // Drops the reward and praise handlers together with the init handler, so no notice
            // reaches this command after deinit.
            mNoticeManager.Unregister(Consts.NOTICE_CLOSE_REWARD_WINDOW, RewardSendServer);    //  奖励发送服务器
            mNoticeManager.Unregister(Consts.NOTICE_CLOSE_REWARD_WINDOW, PraiseSendServer);     //  鼓励发送服务器
            mNoticeManager.Unregister(Consts.NOTICE_GAME_DATA_INITED, OnGameDataInited);

        }
        void OnGameDataInited(ref INotice param)
        {
            // One-shot: the handler removes itself before running, so later inited notices do not
            // repeat the lookup.
            mNoticeManager.Unregister(Consts.NOTICE_GAME_DATA_INITED, OnGameDataInited);
            NotEmptyCheck();
        }

        /// <summary>
        /// Fills each cached reference only while it is null, so an already set proxy is never
        /// replaced. Execute, OnGameDataInited and OnSendSaveGameDataSuccess all call it before
        /// using these fields.
        /// </summary>
        private void NotEmptyCheck()
        {
            if (mLocalData == null)
            {
                mLocalData = Singletons<PlayerLocalData>.Instance;
            }

            if (mProxyEnMissoions == null)
            {
                mProxyEnMissoions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            }

            if (mPlayedDataProxy == null)
            {
                mPlayedDataProxy = ApplicationExtensions.GetDataProxy<PlayedDataProxy>(Consts.PROXY_PLAYEDDATA);
            }
        }
        #region override commond

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            NotEmptyCheck();
            // Unlike the references cached in NotEmptyCheck, the profile proxy is fetched again on
            // every Execute, so ChildID and UserId come from the current lookup.
            profileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            // mCurrentSub is passed to CheckAndSendRequest in each branch and identifies which
            // request is being sent.
            mCurrentSub = param.SubCommand;
            switch (mCurrentSub)
            {
                case SUB_SAVE_GAME_RECORED://保存游戏数据
                    // param must be a PlayedDataNotice. Its record is sent as the string form of a
                    // JSON array under record_params.
                    playedDataNotice = param as PlayedDataNotice;
                    mNetCommandSender.AddFieldPOST("record_params", SetGameRecord(playedDataNotice).ToString());
                    // Snapshot taken before sending and read back in OnSendSaveGameDataSuccess.
                    mLevelBeforeSave = mProxyEnMissoions.Level;
                    mMissionWordsBeforeSave = mProxyEnMissoions.WordIDs;
                    // Report (replay) games use their own endpoint, and a successful save chains
                    // straight into a SUB_SELECT_REPORT_LESSON request. Normal saves are handled
                    // by OnSendSaveGameDataSuccess and OnSaveGameDataFailed.
                    if (mProxyEnMissoions.IsReportGame)
                    {
                        mNetCommandSender.Action = "v1/engame/saveReportGame";
                        mNetCommandSender.ResetNetResponder(OnSaveReportGameSuccess, OnSaveReportGameFailed);
                    }
                    else
                    {
                        mNetCommandSender.Action = "v1/engame/newSave";
                        mNetCommandSender.ResetNetResponder(OnSendSaveGameDataSuccess, OnSaveGameDataFailed);
                    }
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_GAME_NEXT_STEP://获取下一步单词游戏数据
                    // The executer receives mProxyEnMissoions by ref at creation and is kept for
                    // the life of the command.
                    if (mGetNextStepCommandExecuter == null)
                    {
                        mGetNextStepCommandExecuter = new GetNextStepCommandExecuter(ref mProxyEnMissoions);
                    }
                    // param must implement both ILevelValue and INetGameNotice. The level is
                    // copied onto the executer before it sends using the sender's GET parameters.
                    int level = (param as ILevelValue).Level;
                    (mGetNextStepCommandExecuter as ILevelValue).Level = level;
                    INetGameNotice instance = param as INetGameNotice;
                    mGetNextStepCommandExecuter.SendNetRequest(mNetCommandSender.GETParams, ref instance);
                    break;
                case SUB_GET_CHILD_COURSE_PROGRESS:
                    ILevelValue childCourseProgressCMD = param as ILevelValue;
                   
                    // With no child id the branch returns before Action is set, so nothing is sent
                    // and OnGetChildCourseProgressSuccess does not run.
                    if (profileProxy.ChildID == null) return;
                    mNetCommandSender.Action = "v1/engame/getChildCourseProgress";
                    mNetCommandSender.AddFieldPOST("child_id", profileProxy.ChildID);
                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    mNetCommandSender.AddFieldPOST("level", childCourseProgressCMD.Level);
                    // Only a success handler is registered for this request.
                    mNetCommandSender.ResetNetResponder(OnGetChildCourseProgressSuccess);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_SIGN_IN_RECORED:
                    // Sends only the child and user ids; this branch sets no response handler.
                    mNetCommandSender.Action = "v1/Course/signInRecord";
                    mNetCommandSender.AddFieldPOST("child_id", profileProxy.ChildID);
                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_CONSUME_COURSE:
                    // The course ids are joined with ";" into one POST field. The reply is handled
                    // in ParseNetResut, which routes it to OnConsumeCourseSuccess.
                    string course_ids = (param as ICourseData).CourseIDs.ToStringBy(";");
                    Debug.Log("[消耗课时] 课程 ID: "+ course_ids);
                    mNetCommandSender.Action = "v1/Course/consumeCourse";
                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    mNetCommandSender.AddFieldPOST("course_ids", course_ids);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_SELECT_REPORT_LESSON:
                    ReportNotice repoetNotic = param as ReportNotice;
                    mNetCommandSender.Action = "v1/engame/selectReportWord";
                    mNetCommandSender.AddFieldPOST("child_id", profileProxy.ChildID);
                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    mNetCommandSender.AddFieldPOST("word_id", repoetNotic.wordId);
                    mNetCommandSender.AddFieldPOST("level", repoetNotic.level);
                    // The current mission level is stored as ReportLevelStuding before the request
                    // goes out, so it reflects the level at the moment the replay was chosen.
                    ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).ReportLevelStuding = mProxyEnMissoions.Level; 
                    mNetCommandSender.ResetNetResponder(OnSelectReportLessonSuccess, OnSelectReportLessonFailed);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_INVITEE_INFO:
                    // The completion is kept in a field because the reply arrives later in
                    // GetInviteeInfoSuccess. A second request made before that reply replaces it.
                    mCashBackProcessNotice = param as CashBackProcessNotice;
                    GetInviteeInfoCompletion = mCashBackProcessNotice.action;
                    mNetCommandSender.Action = "v1/Inviteuser/getInviteUserInfo";
                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    mNetCommandSender.ResetNetResponder(GetInviteeInfoSuccess);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_INVITEE_COURSE_PROCESS:
                    mCashBackProcessNotice = param as CashBackProcessNotice;
                    // courseNum is sent as text. The reply only produces a log in
                    // SendCouseProsessSuccess.
                    mNetCommandSender.AddFieldPOST("course_count", mCashBackProcessNotice.courseNum.ToString());
                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    mNetCommandSender.Action = "v1/Inviteuser/InvitedFinishCourse";
                    mNetCommandSender.ResetNetResponder(SendCouseProsessSuccess);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_RONDOM_CARD:
                    // Value is sent as en_group_id.
                    CommonValueNotice<int> rondomCardNotice = param as CommonValueNotice<int>;
                    mNetCommandSender.AddFieldPOST("child_id", profileProxy.ChildID);
                    mNetCommandSender.AddFieldPOST("en_group_id", rondomCardNotice.Value);
                    mNetCommandSender.Action = "v1/enchildbags/RandomCard";
                    mNetCommandSender.ResetNetResponder(OnGetRondomCardSuccess);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_COURSE_DETAILS:
                    // Value is a word id here. The reply's star and rank are sent out as a
                    // lesson-info notice.
                    CommonValueNotice<int> wordIdNotis = param as CommonValueNotice<int>;
                    mNetCommandSender.AddFieldPOST("child_id", profileProxy.ChildID);
                    mNetCommandSender.AddFieldPOST("word_id", wordIdNotis.Value);
                    mNetCommandSender.Action = "v1/parents/courseDetails";
                    mNetCommandSender.ResetNetResponder(OnGetCourseDetailsSuccess);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_CHILD_CARD:
                    mNetCommandSender.AddFieldPOST("child_id", profileProxy.ChildID);
                    mNetCommandSender.Action = "v1/engame/getChildHomeList";
                    mNetCommandSender.ResetNetResponder(OnGetChildCardSuccess);
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);
                    break;
                case SUB_GET_GONG_GAO:

                    // The close callback is replaced only when param carries an Action; otherwise
                    // the previously stored one stays and is still invoked.
                    var onGetGongGaoCompleteNotice = param as CommonValueNotice<Action>;

                    if (onGetGongGaoCompleteNotice != null)
                    {
                        _mCallBackOnCloseGongGao = onGetGongGaoCompleteNotice.Value;
                    }

                    // child_id is always the literal "0" for this request.
                    mNetCommandSender.AddFieldPOST("child_id", "0");
                    mNetCommandSender.Action = "v1/common/getNotice";
                    // The failure path also invokes the close callback, so the caller continues
                    // whether or not the announcement was fetched.
                    mNetCommandSender.ResetNetResponder(OnGetGongGaoSuccess, (JSONObject obj) => 
                    {
                        Debug.Log("公告信息获取失败!");
                        _mCallBackOnCloseGongGao?.Invoke();
                    });
                    mNetCommandSender.CheckAndSendRequest(mCurrentSub);

                    break;
            }
        }
        #endregion

        /// <summary>
        /// 不允许消耗课时
        /// </summary>
        private void DontAllowConsumeCourse()
        {
            // Runs when the server reports status false: it dispatches the failed notice, opens
            // the learn-over window and ends the loading widget.
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_CONSUME_COURSE_FAILED, false);
            Debug.Log("今日已经消耗过课时,明日再试!");
            UIUtils.OpenLearnOverWindow(null, this);
            NormalLoadingWidget.Loaded();
        }
        /// <summary>
        /// 消耗课时成功
        /// </summary>
        /// <param name="obj"></param>
        private void OnConsumeCourseSuccess(JSONObject obj)
        {
            // Three outcomes. A missing status counts as success without storing a date; status
            // true stores the day of consumption for the child; status false goes to
            // DontAllowConsumeCourse.
            var status = obj["status"];
            if (status != null)
            {
                if (status.b)
                {
                    Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnUse("课时",1);

                    string serverTime;
                    // consume_time from the reply is preferred. Otherwise sub-command 0 of the
                    // game-timer command is sent, and whatever it leaves in notic.timeStamp is
                    // used instead.
                    var temp = obj["consume_time"];
                    if (temp != null)
                    {
                        serverTime = temp.str;
                    }
                    else
                    {
                        GameTimeNotice notic = Pooling<GameTimeNotice>.From();
                        notic.SetSubCommand(0);
                        mNoticeManager.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, notic);
                        serverTime = notic.timeStamp;
                    }

                    // With no timestamp the method returns early, so neither the date is stored
                    // nor the success notice is dispatched.
                    if (string.IsNullOrEmpty(serverTime))
                    {
                        Debug.Log("消耗课时成功 ！");
                        return;
                    }
                    string mDateTimeStr = GetDateTimeStr(serverTime);
                    // The day string is stored under one key per child; for example, child id 7
                    // gives "CONSUME_COURSE_PER_7". OnSendSaveGameDataSuccess reads the same key.
                    mLocalData.UpdateLocalData("CONSUME_COURSE_PER_" + profileProxy.ChildID, mDateTimeStr);
                    Debug.Log("消耗课时成功 ！" + mDateTimeStr);
                    NoticeManagerExtensions.Dispatch(Consts.NOTICE_CONSUME_COURSE_SUCCESS, false);
                }
                else
                {
                    Debug.Log("消耗课时失败 ！");
                    DontAllowConsumeCourse();
                }
            }
            else
            {
                Debug.Log("消耗课时成功 ！");
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_CONSUME_COURSE_SUCCESS, false);
            }
           
        }
   
        /// <summary>
        /// Turns a timestamp into a day string by sending sub-command 3 of the game-timer command
        /// and reading notic.datatime back. ToShortDateString drops the time of day and follows the
        /// current culture, so two timestamps on the same day give equal strings.
        /// </summary>
        string GetDateTimeStr(string timeStamp)
        {
            GameTimeNotice notic = Pooling<GameTimeNotice>.From();
            notic.timeStamp = timeStamp;
            notic.SetSubCommand(3);
            mNoticeManager.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, notic);
            return notic.datatime.ToShortDateString();
        }
        /// <summary>
        /// Close callback for the announcement flow, set by SUB_GET_GONG_GAO. It is invoked on
        /// every reply path: on failure, on success with no announcement, or when the announcement
        /// window closes.
        /// </summary>
        private Action _mCallBackOnCloseGongGao;
        void OnGetGongGaoSuccess(JSONObject obj)
        {

            Debug.Log("获取公告成功 ！");
            // Regex.Unescape turns escape sequences in the content, such as \n, into real
            // characters before display.
            string content = obj["content"].str;

            //unity string 编码
            content=Regex.Unescape(content);

            // Only an appNotice equal to "1" opens the window; any other value calls the callback
            // at once.
            if (obj["appNotice"].str.Equals("1"))
            {                
                UIUtils.OpenAnnouncementWindow(content, delegate
                {
                    _mCallBackOnCloseGongGao?.Invoke();
                });
            }
            else
            {
                _mCallBackOnCloseGongGao?.Invoke();
            }

        }
        void OnGetCourseDetailsSuccess(JSONObject obj)
        {

            // star arrives as a float and the cast truncates it; for example, 3.0 gives 3.
            Debug.Log("当前课程星星数量为:" + (int)obj["star"].f + "评级为:" + obj["rank"].str);
            LessonInfoDataNotice lessonInfoDataNotic = Pooling<LessonInfoDataNotice>.From();
            lessonInfoDataNotic.starNum = (int)obj["star"].f;
            lessonInfoDataNotic.rank = obj["rank"].str;
            lessonInfoDataNotic.SetNoticeName(Consts.NOTICE_GET_LESSON_INFO);
            mNoticeManager.SendNotice(lessonInfoDataNotic);
            // The pooled notice is returned to the pool only after SendNotice has been called with
            // it.
            Pooling<LessonInfoDataNotice>.To(lessonInfoDataNotic);
        }

        void OnGetChildCardSuccess(JSONObject obj)
        {
            Singletons<Tester>.Instance.Log(-1, "[获取所有单词卡成功]".Append(Regex.Unescape(obj.ToString())));
            ProxyModulesData proxyModulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            System.Collections.Generic.List<WsCard> wsCardList = new System.Collections.Generic.List<WsCard>();
            // Each element of the reply array becomes one WsCard: en_child_bags_id is cast from
            // float to int and bag_item_id is kept as a string. An empty array passes an empty
            // list to SetWsCard.
            var list = obj.list;
            int Count = list.Count;
            for (int i = 0; i < Count; ++i)
            {
                WsCard wsCard = new WsCard();
                wsCard.m_ChildBagsId = (int)list[i]["en_child_bags_id"].f;
                wsCard.m_CardId = list[i]["bag_item_id"].str;
                wsCardList.Add(wsCard);
            }
            proxyModulesData.SetWsCard(wsCardList);
        }

        void OnGetRondomCardSuccess(JSONObject obj)
        {
            Debug.Log("复习课收集随机单词卡成功");
            // After a random card is collected, an Appoints call named "GetChildCard" is made with
            // no argument.
            IOCExtensions.Appoints<INotice>("GetChildCard", "Notice", null);           
        }

        void SendCouseProsessSuccess(JSONObject obj)
        {
            Debug.Log("被邀请者课程进度更新");

        }

        void GetInviteeInfoSuccess(JSONObject obj)
        {
            // Forwards the raw reply to the stored completion; nothing runs if none was given.
            GetInviteeInfoCompletion?.Invoke(obj);
        }

        void OnSaveReportGameFailed(JSONObject obj)
        {
            Singletons<Tester>.Instance.Log(-1, "warning: [保存重玩儿游戏数据失败]", Regex.Unescape(obj.ToString()));
            // A failed report save only logs and shows a message box; unlike a failed normal save,
            // it does not call PlayedDataProxy.SetSendServer.
            UIUtils.OpenMessageBox(this, "保存重玩游戏数据", "保存重玩游戏数据失败");
        }

        void OnSaveReportGameSuccess(JSONObject obj)
        {
            // Chains into SUB_SELECT_REPORT_LESSON with the first mission word (Words must be
            // non-empty) and the current level. Execute copies wordId and level into POST fields
            // during the call, so the notice can go back to the pool right after.
            ReportNotice notice = Pooling<ReportNotice>.From();
            notice.wordId = mProxyEnMissoions.Words[0];
            notice.level = mProxyEnMissoions.Level;
            notice.SetSubCommand(SUB_SELECT_REPORT_LESSON);
            Execute(notice);
            Pooling<ReportNotice>.To(notice);
        }

        void OnSelectReportLessonFailed(JSONObject obj)
        {
            "PromptServerError".VarEmpty().Var("请求重玩游戏数据").Var("获取重玩游戏数据失败").VarEnd<INotice>("Notice", null);
            Singletons<Tester>.Instance.Log(-1, "warning: [获取下一步重玩儿游戏数据失败]", Regex.Unescape(obj.ToString()));
        }

        void OnSelectReportLessonSuccess(JSONObject result)
        {
            Singletons<Tester>.Instance.Log(-1, "获取下一步重玩儿游戏数据成功" + Regex.Unescape(result.ToString()));
            // Feeds the reply to the shared executer with the flag true; the normal save path
            // makes the same call with false.
            GetNextStepCommandExecuter executer = (mGetNextStepCommandExecuter as GetNextStepCommandExecuter);
            executer.DirectRecived(ref result, true);
        }
      
        /// <summary>
        /// 获取课程进度返回
        /// </summary>
        /// <param name="obj"></param>
        void OnGetChildCourseProgressSuccess(JSONObject obj)
        {
            // Each reply item becomes a pooled ChildCourseProgressInfo, filled from the server
            // JSON and given descriptions from WordsDataOperater.
            Singletons<Tester>.Instance.Log(-1, "log: [Server CourseProgress Data ".Append(obj.ToString()));
            JSONObject item;
            ChildCourseProgressInfo progressInfo = null;
            var progressList = obj.list;
            System.Collections.Generic.List<ChildCourseProgressInfo> progressInfoList = new System.Collections.Generic.List<ChildCourseProgressInfo>();
            ILessonDecsDataOperater lessonDecsDataOperater = mProxyEnMissoions.WordsDataOperater;
            int Count = progressList.Count;
            for (int i = 0; i < Count; ++i)
            {
                item = progressList[i];
                progressInfo = Pooling<ChildCourseProgressInfo>.From();
                progressInfo.FillDataFromServer(ref item);
                progressInfo.SetDecs(lessonDecsDataOperater);
                progressInfoList.Add(progressInfo);
            }

            // After the loop, progressInfo holds the last item, so its level stands for the whole
            // list. An empty reply leaves it null, logs an error and skips the proxy updates, but
            // NOTICE_COURSE_DATA_UPDATE_FINISH is still dispatched.
            Singletons<Tester>.Instance.Log(-1, progressInfo == null, "error: ChildCourseProgressInfo item is null.");
            if (progressInfo != null)
            {
                int childLevel = progressInfo.level;
                mProxyEnMissoions.AddChildCourseProgressData(childLevel, progressInfoList);
                // The sync notice is sent only once IsAllCourseProgressDataInit reports that
                // progress data for every level has been added.
                if (mProxyEnMissoions.IsAllCourseProgressDataInit())
                {
                    mProxyEnMissoions.Notify(Consts.PROXY_NOTICE_SYNC_RECOMEND_DATA);
                }
                mProxyEnMissoions.CheckCourseLockFlag(childLevel);
            }
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_COURSE_DATA_UPDATE_FINISH, false);
        }

        /// <summary>
        /// 游戏记录发送服务器失败
        /// </summary>
        /// <param name="obj"></param>
        void OnSaveGameDataFailed(JSONObject obj)
        {
            Singletons<Tester>.Instance.Log(34, Regex.Unescape(obj.ToString()));
            // Tells the player to exit and retry, then marks the played data as not sent with the
            // current rewardCount.
            UIUtils.OpenMessageBox(this, "保存游戏记录", "游戏数据发送失败,请退出重试", null,
                delegate
                {
                });
            mPlayedDataProxy.SetSendServer(rewardCount, false);
        }

        /// <summary>
        /// 游戏记录发送服务器成功
        /// </summary>
        /// <param name="result"></param>
        void OnSendSaveGameDataSuccess(JSONObject result)
        {
            Singletons<Tester>.Instance.Log(35, Regex.Unescape(result.ToString()));
            // Ensures mPlayedDataProxy, mProxyEnMissoions and mLocalData are set before use below.
            NotEmptyCheck();
            // Order matters: the data is marked as sent, the executer applies the reply, the
            // courses are updated with the pre-save snapshot, and only then is the next lesson id
            // read.
            mPlayedDataProxy.SetSendServer(rewardCount, true);

            GetNextStepCommandExecuter executer = (mGetNextStepCommandExecuter as GetNextStepCommandExecuter);
            executer.DirectRecived(ref result, false);

            mProxyEnMissoions.UpdateCourseAfterGetNextStepData(mLevelBeforeSave, ref mMissionWordsBeforeSave);

            var wordsList = result["word_list"].list;
            // The next lesson id is the first entry of word_list, which must be non-empty; for
            // example, [305, 306] sets NextLessonID to 305.
            mProxyEnMissoions.NextLessonID = (int)wordsList[0].f;

            string serverTime;
            // finish_time is preferred, with the game timer as fallback as in
            // OnConsumeCourseSuccess. An empty time ends the handler before IsNewLessonToday is
            // touched.
            if (result["finish_time"] != null)
            {
                serverTime = result["finish_time"].str;
            }
            else
            {
                GameTimeNotice notic = Pooling<GameTimeNotice>.From();
                notic.SetSubCommand(0);
                mNoticeManager.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, notic);
                serverTime = notic.timeStamp;
            }

            if (string.IsNullOrEmpty(serverTime))
            {
                Debug.Log("保存游戏数据成功 ！");
                return;
            }
            string mDateTimeStr = GetDateTimeStr(serverTime);
            Debug.Log("保存游戏数据成功 ！" + mDateTimeStr);
            // IsNewLessonToday is true only when the save day equals the consumption day stored
            // for this child. A course consumed on day D with a save on day D gives true; a save
            // on day D+1, or no stored day, gives false.
            string dateTimeStr = mLocalData.GetLocalStringData("CONSUME_COURSE_PER_" + profileProxy.ChildID);

            if (!string.IsNullOrEmpty(dateTimeStr))
            {
                mProxyEnMissoions.IsNewLessonToday = (mDateTimeStr == dateTimeStr);
            }
            else
            {
                mProxyEnMissoions.IsNewLessonToday = false;
            }
        }

        void RewardSendServer(ref INotice param)  //奖励发送服务器
        {
            // Both reward and praise handlers are one-shot: each removes itself before marking the
            // data as sent. Only this reward path resets rewardCount to 0.
            mNoticeManager.Unregister(Consts.NOTICE_CLOSE_REWARD_WINDOW, RewardSendServer);
            mPlayedDataProxy.SetSendServer(rewardCount, true);
            rewardCount = 0;
        }

        void PraiseSendServer(ref INotice param)    //鼓励发送服务器
        {
            mNoticeManager.Unregister(Consts.NOTICE_CLOSE_REWARD_WINDOW, PraiseSendServer);
            mPlayedDataProxy.SetSendServer(rewardCount, true);
        }

        void AddStageDataToRecord(ref PlayedDataNotice playedData, ref JSONObject gameRecordTemp)
        {
            // Group plays send stage_id as an array with one ParseInt value per StageIDs entry,
            // while single plays send one integer. The JSON type of the field therefore depends on
            // IsGroup.
            if (playedData.IsGroup)
            {
                JSONObject array = JSONObject.Create(JSONObject.Type.ARRAY);
                foreach (var item in playedData.StageIDs)
                {
                    array.Add(item.ParseInt());
                }
                gameRecordTemp.AddField("stage_id", array);
            }
            else
            {
                gameRecordTemp.AddField("stage_id", playedData.StageID.ParseInt());
            }
        }

        int GetGameRecordStar(ref PlayedDataNotice playedData)
        {
            int star = playedData.Star;
            // star goes by ref through Tester.InjectTestValue, so the value returned is whatever
            // that call leaves in it.
            Singletons<Tester>.Instance.InjectTestValue(ref star, 2, false);

            return star;
        }

        void AddWordListDataToRecord(ref PlayedDataNotice playedData, ref JSONObject gameRecordTemp)
        {
            var wordList = playedData.WordList;
            // A null word list leaves word_list out of the record. Otherwise each entry is
            // serialized with Unity's JsonUtility, so only its serializable fields appear, and
            // then parsed back into a JSONObject element.
            if (wordList != null)
            {
                JSONObject wordListJson = JSONObject.Create(JSONObject.Type.ARRAY);
                int count = wordList.Count;
                for (int i = 0; i < count; ++i)
                {
                    string wordItem = UnityEngine.JsonUtility.ToJson(wordList[i]);
                    wordListJson.Add(new JSONObject(wordItem));
                }
                gameRecordTemp.AddField("word_list", wordListJson);
            }
        }

        void AddSubjectsDataToRecord(ref PlayedDataNotice playedData, ref JSONObject gameRecordTemp)
        {
            var subList = playedData.SubList;
            // Same pattern as the word list, producing sub_list; a null SubList omits the field.
            if (subList != null)
            {
                JSONObject subListJson = JSONObject.Create(JSONObject.Type.ARRAY);
                int count = subList.Count;
                for (int i = 0; i < count; ++i)
                {
                    string subListItem = UnityEngine.JsonUtility.ToJson(subList[i]);
                    subListJson.Add(new JSONObject(subListItem));
                }
                gameRecordTemp.AddField("sub_list", subListJson);
            }
        }

        /// <summary>
        /// 检查关卡
        /// </summary>
        /// <param name="wordId"></param>
        /// <returns></returns>
        int CheckLevel(int wordId)
        {
            // Reads the level column of the en_word local table for the given word id. If the
            // table is missing, the default 1 is returned.
            ModelConfigBase model = mProxyEnMissoions.GetTabelModel(EGameLocalConfigTable.en_word);
            int level = 1;
            if (model != null)
            {
                model.GetValue(ref level, wordId.ToString(), "level");
            }
            return level;
        }
        #region private func
        /// <summary>
        /// 构建游戏发送服务器数据
        /// </summary>
        /// <returns></returns>
        protected JSONObject SetGameRecord(PlayedDataNotice playedData)
        {
            // The ids arrive as strings on the notice and are written as integers through
            // ParseInt.
            int childId = playedData.ChildID.ParseInt();
            int userId = playedData.UserID.ParseInt();
            int gameId = playedData.GameID.ParseInt();
            int groupId = playedData.GroupID.ParseInt();
            JSONObject gameRecordTemp = new JSONObject(); //临时记录
            gameRecordTemp.AddField("user_id", userId);
            gameRecordTemp.AddField("child_id", childId);
            gameRecordTemp.AddField("group_id", groupId);
            gameRecordTemp.AddField("game_id", gameId);

            // The level comes from the first word, so WordList must be non-null and non-empty here
            // even though AddWordListDataToRecord tolerates null.
            int level = CheckLevel(playedData.WordList[0].en_word_id);

            gameRecordTemp.AddField("level", level);//暂用，此字段关卡已经失效，但必传
            gameRecordTemp.AddField("game_type", playedData.GameType);
            gameRecordTemp.AddField("en_game_relate_id", playedData.GameRelateId);
            gameRecordTemp.AddField("op_right_num", playedData.RightCount);
            gameRecordTemp.AddField("op_wrong_num", playedData.ErrorCount);

            int star = GetGameRecordStar(ref playedData);
            gameRecordTemp.AddField("star", star);

            float score = playedData.Score;
            gameRecordTemp.AddField("score", score);

            AddStageDataToRecord(ref playedData, ref gameRecordTemp);
            AddWordListDataToRecord(ref playedData, ref gameRecordTemp);
            AddSubjectsDataToRecord(ref playedData, ref gameRecordTemp);

            // The single record is wrapped in a one-element JSON array, whose string form Execute
            // sends as record_params.
            JSONObject json = JSONObject.Create(JSONObject.Type.ARRAY);
            json.Add(gameRecordTemp);

            Singletons<Tester>.Instance.Log(36, json.ToString());

            if (mProxyEnMissoions == null)
            {
                mProxyEnMissoions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            }
            int newStarTotalNum = mProxyEnMissoions.CurLessonTotalStar;
            Debug.LogFormat("[ 游戏结束保存数据 ]===================> 星星数:{0},分数:{1},总星星数:{2}", star,score, newStarTotalNum);


            // Game type 7 sends no analytics events. Type 5 sends "视频游戏 " plus the game id, and
            // any other type sends "普通游戏 " plus the game id, followed in both cases by "进行游戏". For
            // example, type 5 with game id 12 sends "视频游戏 12" then "进行游戏".
            if (playedData.GameType != 7)
            {
                ITalkingDataSDK TDSDK = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
                Dictionary<string, object> param = new Dictionary<string, object>();
                string eventID;
                if (playedData.GameType == 5)
                {

                    param.Add("获得星星", star);
                    eventID = "视频游戏 " + gameId.ToString();
                    TDSDK.OnEvent(eventID, null);
                }
                else
                {
                    param.Add("获得星星", star);
                    eventID = "普通游戏 " + gameId.ToString();
                    TDSDK.OnEvent(eventID, null);
                }
                TDSDK.OnEvent("进行游戏", null);
            }
            return json;
        }

        #endregion

        #region implement NetCommand

        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            GameServerResult result = null;
            if (isOk == true)
            {
                // Only SUB_CONSUME_COURSE replies are acted on here, and only when isOk; the task
                // id is read from the reply by the sender. The method returns null in every case.
                int task = mNetCommandSender.GetNetTaskFromServerResult(ref res);
                switch (task)
                {
                    case SUB_CONSUME_COURSE:
                        OnConsumeCourseSuccess(res);
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        public override int Name
        {
            get
            {
                return Consts.COMMAND_NET_GAME_DATA;
            }
        }

        protected override int ResultName
        {
            get
            {
                return Consts.NOTICE_NET_GAME;
            }
        }
        #endregion
    }
}
