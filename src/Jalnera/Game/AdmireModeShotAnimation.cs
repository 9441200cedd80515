/*
 * Plays a configured sequence of animations. Init reads several mode flags and a JSON config, then
 * walks the config's entries "0", "1", ... into a list of animation types and instantiates one
 * spine prefab for each type-1 entry. A START_SHOT notice starts stepping through that list, and
 * each SKELETON_PLAY_END notice advances one entry, alternating custom shots fed through
 * CustomShotData with the prepared spine shots. At the end of the sequence the component does one
 * of three things: it reports the lesson and opens the study report, returns to the main page, or
 * shows the replay and next-song buttons. Clear must run before the sequence is rebuilt, because
 * it resets the indexes and the -3 start state that the build loop needs.
 */
using DG.Tweening;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public class AdmireModeShotAnimation : MonoBehaviour
    {
        /// <summary>
        /// Shown by ShowSettingBtn when the sequence ends; a click reports 1 through
        /// ADMIRE_SHOT_ANIMATION_END.
        /// </summary>
        public Button nextSongBtn;
        /// <summary>
        /// A click reports -1 through ADMIRE_SHOT_ANIMATION_END.
        /// </summary>
        public Button replayBtn;
        /// <summary>
        /// Receives the custom-shot parameters; its children are destroyed mClearTime seconds after
        /// the next spine shot starts.
        /// </summary>
        public AdmireModeCustomShot CustomShot;

        /// <summary>
        /// 要创建的机器人数量
        /// </summary>
        private int mCustomShotNum = default;
        /// <summary>
        /// 当前播放肖像动画在播放序列中的索引值
        /// </summary>
        private int mStateIndex = default;
        /// <summary>
        /// -3 is a start value other than -1, so the build loop in InitShotAnimation runs at all;
        /// after building it holds -1, and during playback it holds the type of the entry being
        /// played.
        /// </summary>
        private int mCurrentState = -3;//0自定义小动画 1背景 2人物CurrentStateEnum
        /// <summary>
        /// 肖像动画播放位置索引值
        /// </summary>
        private int mShotIndex = default;
        /// <summary>
        /// 当前播放动画延时事件
        /// </summary>
        private float mWaitTime;
        /// <summary>
        /// 自定义图片消失时间
        /// </summary>
        private float mClearTime;
        /// <summary>
        /// 播放速度
        /// </summary>
        private float mSkeletonSpeed;

        /// <summary>
        /// Read from the current entry's is_close and copied onto the shot about to play.
        /// </summary>
        private bool IsClose;
        /// <summary>
        /// These three flags are read once in Init and decide what the end of the sequence does in
        /// JudgeState.
        /// </summary>
        private bool IsFromLesson;
        private bool IsExperience;
        private bool IsFromNavigation;
        /// <summary>
        /// When true and neither the lesson nor the navigation flag is set, the end of the sequence
        /// shows the buttons; it starts as isShowRole and is set to true from the second START_SHOT
        /// on.
        /// </summary>
        private bool IsShowSetting;
        /// <summary>
        /// Set when a custom shot plays, so that the next spine shot schedules removal of the
        /// custom shot's children and then clears the flag.
        /// </summary>
        private bool IsRestore;
        /// <summary>
        /// 状态索引
        /// </summary>
        private string mId;
        /// <summary>
        /// 资源配置id 
        /// </summary>
        private string abUrl = string.Empty;
        /// <summary>
        /// abUrl and abName are filled from an entry's spine_path and spine_name just before its
        /// prefab is fetched.
        /// </summary>
        private string abName = string.Empty;

        /// <summary>
        /// The prefab last fetched by LoadGameObject; InitGameObject clones it.
        /// </summary>
        private GameObject _gameObject;

        /// <summary>
        /// The animation type of every config entry in order, including the final -1; mStateIndex
        /// indexes it and also serves as the entry id.
        /// </summary>
        private List<int> mStateList;
        /// <summary>
        /// Spine players in the order their type-1 entries appear in the config; StartShot takes
        /// them in that order through mShotIndex.
        /// </summary>
        private List<SkeletonGraphicPlay> mShots;

        /// <summary>
        /// Shared singleton that carries the custom-shot parameters to CustomShot.
        /// </summary>
        private CustomShotData mCustomShotData;
        /// <summary>
        /// Looked up lazily when the study report is opened.
        /// </summary>
        private MissionFSMComponent missionFSM;

        private ChildSongModelConfig mModelConfig;
        private AssetBundlesManager mAssetBundlesManager;
        ProxyEnMissions proxyEnMissions;

        // 用于实现次序锁，确保全部动画加载再播放动画.
        private int mReadyNum = 0;

        /// <summary>
        /// Filled by GameTimeNotice just before the played data is sent.
        /// </summary>
        private string mTimeStartStamp = string.Empty;


        #region Init、Purge
        /// <summary>
        /// 自定义动画与人物表演初始化
        /// </summary>
        public void Init()
        {
            // 接收监听newsong传来的点击消息事件
            IOCManager.AddNotices(this.StartShotAnimation);
            IOCManager.AddNotices(this.ResetShotAnimation);

            IOCManager.AddNotices(ShotReady);

            nextSongBtn.onClick.AddListener(NextSong);
            replayBtn.onClick.AddListener(ReplaySong);

            proxyEnMissions = DataManager.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);

            mCustomShotData = CustomShotData.Instance;
            // isShowRole comes from GET_IS_SHOW_SHOT_ANIMATION; when it is false the component is
            // scaled to zero and stays hidden until a shot restores full scale.
            mCustomShotData.isShowRole = IOCManager.Emit(ICommand.GET_IS_SHOW_SHOT_ANIMATION, mCustomShotData.isShowRole, "GetBoolNotice", "");
            transform.localScale = mCustomShotData.isShowRole ? Vector3.one : Vector3.zero;
            IsShowSetting = mCustomShotData.isShowRole;

            // mId is always the string form of mStateIndex and is the entry id used for config
            // lookups.
            mId = mStateIndex.ToString();
            mStateList = new List<int>();
            mShots = new List<SkeletonGraphicPlay>();

            IsFromLesson = IOCManager.Emit(ICommand.GET_IS_FROM_LESSON, IsFromLesson, "GetBoolNotice", "");
            IsExperience = IOCManager.Emit(ICommand.GET_IS_EXPERIENCE, IsExperience, "GetBoolNotice", "");
            IsFromNavigation = IOCManager.Emit(ICommand.GET_IS_FROM_NAVIGATION, IsExperience, "GetBoolNotice", "");

            var settingName = "";
            // The config file name comes from GET_SHOT_CONFIG_NAME; the build that follows needs
            // mStateList and mShots to have been created above.
            settingName = IOCManager.Emit(ICommand.GET_SHOT_CONFIG_NAME, settingName, "GetStringNotice", "");
            InitShotAnimationConfig(settingName);
            //解析肖像动画并初始化
            InitShotAnimation();
        }
        /// <summary>
        /// 清理
        /// </summary>
        public void Purge()
        {
            // 隐藏button
            IsFirstPass = true;
            missionFSM = null;

            _gameObject = null;
            mStateList = null;
            mCustomShotData = null;
            mShots = null;

            mAssetBundlesManager = null;
            mModelConfig = null;

            proxyEnMissions = null;

            Pooling<ChildSongModelConfig>.To(mModelConfig);

            IOCManager.RemoveNotices(Consts.NOTICE_CHILDREN_SONG_START_ADMIRE_SHOT, StartShotAnimation);
            IOCManager.RemoveNotices(NoticeEnum.RESTRT, ResetShotAnimation);
            // This pairs with the registration made on the first START_SHOT; since IsFirstPass was
            // reset, the next start registers the handler again.
            NoticeManager.Instance.Unregister(NoticeEnum.SKELETON_PLAY_END, CurrentShotAnimationEnd);
        }
        #endregion

        /// <summary>
        /// 解析动画配置
        /// </summary>
        /// <param name="settingName"></param>
        private void InitShotAnimationConfig(string settingName)
        {
            // Loads settingName plus the JSON extension from the config bundle into a pooled
            // ChildSongModelConfig, which every later GetValue lookup uses.
            JSONObject jSONObject = assetBundlesManager.GetConfig(ResConfig.EN_CHILDREN_SONG_CONFIG_AB, settingName + ResConfig.JSON);

            mModelConfig = Pooling<ChildSongModelConfig>.From();
            mModelConfig.Reinit(1, ref jSONObject);
        }
        /// <summary>
        /// 初始化肖像动画队列
        /// </summary>
        private void InitShotAnimation()
        {
            // Reads animation_type for ids "0", "1", ... until one of them reads -1, appending
            // every type including that final -1; each type-1 entry also loads and instantiates
            // its prefab. Example: types 0,1,1,-1 give mStateList [0,1,1,-1] and two entries in
            // mShots.
            int num = 0;
            string currentStringId = string.Empty;
            while (mCurrentState != -1)
            {
                currentStringId = num.ToString();
                mModelConfig.GetValue(ref mCurrentState, currentStringId, "animation_type");
                if (mCurrentState == 1)
                {
                    LoadGameObject(ref _gameObject, currentStringId);
                    InitGameObject();
                }
                mStateList.Add(mCurrentState);
                num++;
            }
        }
        /// <summary>
        /// 动画加载完成次序锁，不需要移除，因为是在动画页面进入前，所以可以复用
        /// </summary>
        /// <param name="notice"></param>
        [RegisterNotification(NoticeEnum.SHOT_LOAD_READY, false)]
        private void ShotReady(ref INotice notice)
        {
            // Each SHOT_LOAD_READY notice counts one loaded shot; when the count equals
            // mShots.Count the handler removes itself and emits SHOT_READY. Clear resets the count
            // to zero.
            mReadyNum++;

            if (mReadyNum == mShots.Count)
            {
                IOCManager.RemoveNotices(NoticeEnum.SHOT_LOAD_READY, ShotReady);
                IOCManager.Emit(ICommand.SHOT_READY, "1", "GetStringNotice", "");
            }
        }
        /// <summary>
        /// 加载肖像动画请求
        /// </summary>
        private GameObject LoadGameObject(ref GameObject item, string id)
        {
            // Uses the spine path and name of entry id; the asset is written to item and also
            // returned.
            mModelConfig.GetValue(ref abUrl, id, "spine_path");
            mModelConfig.GetValue(ref abName, id, "spine_name");

            item = assetBundlesManager.GetAsset<GameObject>(abUrl, abName);
            return item;
        }
        /// <summary>
        /// 初始化肖像动画队列
        /// </summary>
        private void InitGameObject()
        {
            SkeletonGraphicPlay skeletonGraphicPlay;
            GameObject currentObject = Instantiate(_gameObject, transform);
            // Moves the clone to childCount - 4, which leaves three earlier children after it so
            // they draw over it in the UI; with six children the clone goes to index 2.
            currentObject.transform.SetSiblingIndex(currentObject.transform.parent.childCount - 4);
            skeletonGraphicPlay = currentObject.GetComponent<SkeletonGraphicPlay>();

            // A shot's position in mShots follows its entry's order among the type-1 entries.
            mShots.Add(skeletonGraphicPlay);
        }
        /// <summary>
        /// 下一首
        /// </summary>
        void NextSong()
        {
            AdmireShotEnd(1);
        }
        /// <summary>
        /// 重唱
        /// </summary>
        void ReplaySong()
        {
            AdmireShotEnd(-1);
        }

        private void AdmireShotEnd(int num)
        {
            // Hides both buttons before reporting, so they cannot be clicked again for the same
            // end.
            CloseSettingBtn();
            IOCManager.Emit(ICommand.ADMIRE_SHOT_ANIMATION_END, num, "GetIntNotice", "");
        }

        /// <summary>
        /// 入唱读秒结束
        /// </summary>
        /// <param name="notice"></param>
        [RegisterNotification(NoticeEnum.RESTRT, true)]
        private void ResetShotAnimation(ref INotice notice)
        {
            // On RESTRT everything is torn down: Clear destroys the shots, then Purge drops
            // references and notice registrations, so Init has to run again before the component
            // is reused.
            CloseSettingBtn();
            Clear();
            Purge();
        }
        /// <summary>
        /// 设置机器人
        /// </summary>
        public void SetSkeletons()
        {
            // Clears the shared list, then assigns the list that GetSkeletons returns.
            mCustomShotData.Skeletons.Clear();
            mCustomShotData.Skeletons = IOCManager.Emit("GetSkeletons", mCustomShotData.Skeletons, "GetRoleInstrumentControllerNotice", "");
        }

        #region 播放人物肖像动画
        /// <summary>
        /// 开始年物动画
        /// </summary>
        private void StartShot()
        {
            // Copies the current entry's settings onto mShots[mShotIndex] and activates it, then
            // advances mShotIndex so the next spine entry uses the next shot.
            SetShotMessage();
            ShowShot();
            mShotIndex++;
        }
        /// <summary>
        /// 赋值
        /// </summary>
        private void SetShotMessage()
        {
            mShots[mShotIndex].WaitTime = mWaitTime;
            mShots[mShotIndex].IsClose = IsClose;
            mShots[mShotIndex].Speed = mSkeletonSpeed;
        }
        /// <summary>
        /// 播放
        /// </summary>
        private void ShowShot()
        {
            mShots[mShotIndex].gameObject.SetActive(true);
        }
        #endregion
        /// <summary>
        /// 播放自定义小动画
        /// </summary>
        private void StartCustomShots(int customShotNum, CustomShotData customShotData)
        {
            if (CustomShot != null)
            {
                // Places CustomShot at sibling index mShotIndex before starting it; after two
                // spine shots that is index 2.
                CustomShot.transform.SetSiblingIndex(mShotIndex);
                CustomShot.Init(customShotNum, customShotData);
            }
        }
        /// <summary>
        /// 趋势到小曲读秒
        /// </summary>
        /// <param name="notice"></param>
        public void ChangeTransformSclae(ref INotice notice)
        {
            // Only sets the flag; the scale changes the next time a shot starts or ends.
            mCustomShotData.isShowRole = true;
        }
        bool IsFirstPass = true;
        [RegisterNotification(NoticeEnum.START_SHOT, false)]
        /// <summary>
        /// 结合外输入
        /// </summary>
        public void StartShotAnimation(ref INotice notice)
        {
            // The first call subscribes to SKELETON_PLAY_END, fetches the skeletons and plays
            // entry 0 at once. A later call is a replay: the buttons are shown at the end from
            // then on, the shot list is rebuilt, and playback starts 1.5 seconds later.
            if (IsFirstPass)
            {
                IsFirstPass = false;
                // 麦上的音符飘落的时候才订阅回调
                NoticeManager.Instance.Register(NoticeEnum.SKELETON_PLAY_END, CurrentShotAnimationEnd);
                SetSkeletons();

                // 播背景画面
                if (mCustomShotData.isShowRole)
                {
                    transform.localScale = Vector3.one;
                }
                ChangeState();
                return;
            }

            IsShowSetting = true;
            ResetShotAnimation();
            StartCoroutine(wait(waitTime: 1.5f, action: ChangeState));
        }
        /// <summary>
        /// 重唱
        /// </summary>
        private void ResetShotAnimation()
        {
            // InitShotAnimation relies on Clear having reset mCurrentState to -3 and emptied both
            // lists.
            Clear();
            nextSongBtn.onClick.AddListener(NextSong);
            replayBtn.onClick.AddListener(ReplaySong);
            InitShotAnimation();
        }
        private void Clear()
        {
            // Every playback index, including the ShotReady counter, goes back to the first entry.
            mStateIndex = 0;
            mCurrentState = -3;
            mShotIndex = 0;
            mReadyNum = 0;
            mId = mStateIndex.ToString();
            for (int i = mShots.Count - 1; i >= 0; i--)
            {
                Destroy(mShots[i].gameObject);
            }
            mShots.Clear();
            mStateList.Clear();
            // Init and ResetShotAnimation add these listeners again, so removing them here
            // prevents a second call per click.
            nextSongBtn.onClick.RemoveListener(NextSong);
            replayBtn.onClick.RemoveListener(ReplaySong);
        }
        /// <summary>
        /// 播放音符是判断播放哪一个动画
        /// </summary>
        private void ChangeState()
        {
            // Loads the type of entry mStateIndex; JudgeState plays it and then advances
            // mStateIndex, so each call handles one entry.
            GetNextState();
            JudgeState();
        }
        /// <summary>
        /// 入唱结束
        /// </summary>
        /// <param name="notice"></param>
        private void CurrentShotAnimationEnd(ref INotice notice)
        {
            // Runs on every SKELETON_PLAY_END after the first START_SHOT: it restores full scale
            // when roles are shown, then advances to the next entry.
            if (mCustomShotData.isShowRole)
            {
                transform.localScale = Vector3.one;
            }
            ChangeState();
        }

        private void JudgeState()
        {
            // Any value other than CUSTOMSHOT and BACKSHOT reaches the default branch, which ends
            // the sequence.
            switch ((CurrentState)mCurrentState)
            {
                case CurrentState.CUSTOMSHOT:
                    {
                        // Records that a custom shot has played, so the next BACKSHOT schedules
                        // clearing its children.
                        if (!IsRestore)
                        {
                            IsRestore = !IsRestore;
                        }
                        GetCustomShotMessage();
                        StartCustomShots(mCustomShotNum, mCustomShotData);
                    }
                    break;
                case CurrentState.BACKSHOT:
                    GetSkeletonMessage();
                    StartShot();
                    // Only the first spine shot after a custom shot clears that custom shot,
                    // mClearTime seconds later, and resets the flag.
                    if (IsRestore)
                    {
                        IsRestore = !IsRestore;
                        StartCoroutine(wait(mClearTime, ClearCustomShotChildren));
                    }
                    break;
                default:
                    // In lesson mode the result is recorded unless this is an experience run, then
                    // the success animation plays with GoToStudyReportState handed to it.
                    if (IsFromLesson)
                    {
                        if (!IsExperience)
                        {
                            SendData();
                        }
                        SuccessAnimNotice successAnimNotice = Pooling<SuccessAnimNotice>.From();
                        successAnimNotice.PlaySuccessAnim(GoToStudyReportState, false, 3, IsExperience);
                        Pooling<SuccessAnimNotice>.To(successAnimNotice);
                    }
                    else if (IsFromNavigation)
                    {
                        BackMainPage();
                    }
                    else if (IsShowSetting)
                    {
                        // Moving this object to the last sibling draws it, and the buttons, above
                        // the other children of its parent.
                        transform.SetAsLastSibling();
                        ShowSettingBtn();
                    }
                    break;
            }
            // mId still names the current entry while the branches above read their config; it
            // moves on only here.
            mStateIndex++;
            mId = mStateIndex.ToString();
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        private void GetNextState()
        {
            mCurrentState = mStateList[mStateIndex];
        }
        /// <summary>
        /// 获取机器人播放所需消息
        /// </summary>
        private void GetSkeletonMessage()
        {
            // Reads the current entry's delay, is_close flag and speed, which StartShot then
            // copies onto the shot.
            mModelConfig.GetValue(ref mWaitTime, mId, "spine_wait_time");
            mModelConfig.GetValue(ref IsClose, mId, "is_close");
            mModelConfig.GetValue(ref mSkeletonSpeed, mId, "spine_speed");
        }
        /// <summary>
        /// 获取自定义小动画所需消息
        /// </summary>
        private void GetCustomShotMessage()
        {
            // Each shared list is cleared before its GetValue call, and the same CustomShotData
            // object is then handed to CustomShot.
            mModelConfig.GetValue(ref mClearTime, mId, "clear_time");
            mModelConfig.GetValue(ref mCustomShotNum, mId, "shot_num");
            mCustomShotData.shotIdList.Clear();
            mModelConfig.GetValue(ref mCustomShotData.shotIdList, mId, "shots_id");
            mCustomShotData.shotWaitTimeList.Clear();
            mModelConfig.GetValue(ref mCustomShotData.shotWaitTimeList, mId, "shots_time", true);
            mCustomShotData.shotSkelrtonIdList.Clear();
            mModelConfig.GetValue(ref mCustomShotData.shotSkelrtonIdList, mId, "skeleton_id");
        }
        /// <summary>
        /// 显示确认和再唱键
        /// </summary>
        public void ShowSettingBtn()
        {
            replayBtn.gameObject.SetActive(true);
            // Replay is always shown; next song is shown for every song id except 27.
            if (proxyEnMissions.CurSongId != 27)
            {
                nextSongBtn.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 不显示确认和再唱键
        /// </summary>
        private void CloseSettingBtn()
        {
            replayBtn.gameObject.SetActive(false);
            nextSongBtn.gameObject.SetActive(false);
        }
        /// <summary>
        /// 清除自定义小动画
        /// </summary>
        private void ClearCustomShotChildren()
        {
            // Announces that the custom shot has ended, then destroys every child of CustomShot
            // from last to first.
            IOCManager.SendNotice(NoticeEnum.CUSTOM_SHOT_ONLY_PLAY_END);
            for (int i = CustomShot.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(CustomShot.transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// Waits waitTime seconds of scaled time, then runs action if one was given.
        /// </summary>
        private IEnumerator wait(float waitTime, UnityAction action = null)
        {
            yield return new WaitForSeconds(waitTime);
            if (action != null)
            {
                action();
            }
        }
        #region 资源加载
        /// <summary>
        /// 资源管理相关
        /// </summary>
        public AssetBundlesManager assetBundlesManager
        {
            get
            {
                // Caches AssetBundlesManager.Instance on first use; Purge nulls the cache, so the
                // next use fetches it again.
                if (mAssetBundlesManager == null)
                {
                    mAssetBundlesManager = AssetBundlesManager.Instance;
                }
                return mAssetBundlesManager;
            }
        }
        #endregion

        /// <summary>
        /// 学习方式过渡页
        /// </summary>
        /// <param name="_curStep"></param>
        /// <param name="_transferType"></param>
        /// <param name="_ismask"></param>
        protected void StudyWayTransfer(int _curStep, int _transferType, bool _ismask)
        {
            // Opens the transfer UI for step _curStep with the given masking type and mask flag.
            TransferViewProcessUnitUIArg arg = new TransferViewProcessUnitUIArg();
            arg.TransferType = _transferType;
            arg.CurStep = _curStep;
            arg.IsMask = _ismask;

            UIService<UIManager>.Instance.OpenUI(this, arg);
        }
        protected void GoToStudyReportState()
        {
            // Subscribes before opening the transfer page, so StudyWayNextStepToStudyReport runs
            // on the following STUDYWAY_NEXTSTEP notice.
            this.AddNotices(StudyWayNextStepToStudyReport);
            StudyWayTransfer(StudyWayStepEnum.StudyReport_Step, MaskingTypeEnum.MIDDLE, false);
        }
        [RegisterNotification(NoticeEnum.STUDYWAY_NEXTSTEP, true)]
        void StudyWayNextStepToStudyReport(ref INotice param)
        {
            if (missionFSM == null)
            {
                missionFSM = FinessECS.SearchComponent<MissionFSMComponent>(NameEnum.MISSION_FSM);
            }
            ProxyEnMissions curSongProxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // Does nothing when the missions proxy is missing; otherwise it passes the current
            // word, the experience flag and level 2 to the mission FSM and switches it to the
            // study report state.
            if (curSongProxy != null)
            {
                MissionStudyReportParam param3 = new MissionStudyReportParam();
                param3.currentWord = curSongProxy.CurStudyWordId;
                param3.isExperience = IsExperience;
                param3.level = 2;
                missionFSM.StateParam = param3;
                missionFSM.StateName = MissionStateNames.STUDY_REPORT;
            }
        }

        #region 向服务器发送数据，将当前关卡设置为通过
        /// <summary>
        /// 是否为第一次播放关卡动画，进入结算页后在本关卡内点击确定，如果
        /// 是第二次播放他会再进入结算页进行发生数据向服务器发送当前关卡的结果
        /// 但是出结算页无法取消订阅向服务器发送数据消息所以会出现问题，额外
        /// 属性控制是否发送数据。
        /// </summary>
        private void SendData()
        {
            // Takes the start timestamp and reports a fixed used time of 10000 with zero correct
            // and zero wrong answers; OnGetNextStep is subscribed before SavePlayedData is sent.
            Pooling<GameTimeNotice>.From().GetTimeStamp(ref mTimeStartStamp);
            GamePlayedDataParam param = new GamePlayedDataParam()
            {
                timeStartStamp = mTimeStartStamp,
                usedTime = 10000,
                dataCorrect = 0,
                dataMistake = 0,
            };
            NoticeManager.Instance.Register(NoticeEnum.ENINTERFACE_NEWNEXTSTEP, OnGetNextStep);
            "SavePlayedData".Var<GamePlayedDataParam>(param).VarEnd<IPlayedData>("PlayedDataNotice");
        }
        /// <summary>
        /// 收到向服务器发送数据消息后的回调，如果取消订阅可以
        /// 只在第一次播放关卡时向服务器发送数据
        /// </summary>
        /// <param name="param"></param>
        private void OnGetNextStep(ref INotice param)
        {
            // Unsubscribes first so it runs once per SendData call, then requests the next card
            // and dispatches NOTICE_LESSON_FINISH.
            NoticeManager.Instance.Unregister(NoticeEnum.ENINTERFACE_NEWNEXTSTEP, OnGetNextStep);
            // 关卡成功完成，获取下一个关卡信息(下一个章节，如果三个章节方式都已经通过则为下一个关卡)
            this.Appoints<INotice>(ICommand.GET_CHILD_CARD, NoticeEnum.NOTICE);
            Consts.NOTICE_LESSON_FINISH.Dispatch();
        }
        #endregion

        private void BackMainPage()
        {
            // Makes the main page agent visible and valid, reports the song as finished, then
            // switches the app FSM to the main state.
            IUIAgent enterAgent = FinessECS.GetUIAgent<PartsUIAgent>(Consts.UI_PAGE_MAINEST);
            enterAgent.IsViewVisible = true;
            enterAgent.Vaild = true;
            IOCManager.Emit(ICommand.CHILDREN_SONG_FINISH, true, "GetBoolNotice", "");
            AppFSMComponent appFSM = FinessECS.SearchComponent<AppFSMComponent>(NameEnum.APP_FSM);
            appFSM.TransferToNextState = ApplicationStateNames.MAINEST;
        }
    }

}
