#define G_LOG

namespace Jalnera.Game
{
    using Jalnera.AppointerIOC;
    using Jalnera.AppointerIOC.Attributes;
    using Jalnera.AppointerIOC.IOC;
    using Jalnera.Applications.UI;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.UI;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// 课程的IOC容器。
    /// </summary>
    public class LessonsContainer : ContainerIOC, INetLoginStatuReceiver
    {
        #region Private Fields

        private int mChooseLevel;
        private bool mIsAddNetReceiver;
        private bool mIsGetFreeBtnClick;
        private bool isParshBtnClick;
        /// <summary>
        /// 进入选择课程类型支持的页面
        /// </summary>
        private string mUIFrom;
        private JSONObject mLevelConfig;
        private JSONObject mLessonCellViewsClientConfig;
        private ModelConfigBase mWordsTabel;
        private ILessonDataHolder<IItemData> mLessonDataHolder;
        private LessonViewItemData mSelectedLesson;
        private List<IItemData> mLevelDataList;
        private KeyValueList<int /* 分级级别 */, ILessonDataCreater> mLevelLessonDataConfigMaps;

        #endregion

        #region Public Methods

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Start()
        {
            base.Start();
            mChooseLevel = 1; //分级级别默认为1级
            //记录自身的通知
            this.Register<CommonValueNotice<int /* 课程数每天 */, int /* 剩余课时 */>,
                IValueHolder<int, int>>("GetInt_IntNotice", Pooling<CommonValueNotice<int, int>>.Instance);
            this.Register<NetCourseNotice, ICourseData>("NetCourseNotice", Pooling<NetCourseNotice>.Instance);
            this.Register<CommonValueNotice<List<IItemData>>,
                            IValueHolder<List<IItemData>>>("GetListItemDataNotice", Pooling<CommonValueNotice<List<IItemData>>>.Instance);
        }

        /// <summary>
        /// 注册
        /// </summary>
        public override void Finish()
        {
            base.Finish();

            this.SetAppoint<INotice>(this, InitLessonContainer<INotice>);
            this.SetAppoint<INotice>(this, InitLessonData<INotice>);
            this.SetAppoint<INotice>(this, UpdateCourseProgress<INotice>);
            this.SetAppoint<INotice>(this, GetNextLesson<INotice>);
            this.SetAppoint<INotice>(this, EnterLessonByItemData<INotice>);
            this.SetAppoint<INotice>(this, ShowStudyReport<INotice>);
            this.SetAppoint<INotice>(this, ResetSelectedLessonItem<INotice>);

            //设置课程数据持有器的分级级别
            //根据LevelLessonDataConfigMaps键值中的数据持有器和级别获取该分级的课程列表
            this.SetAppoint<IValueHolder<int>>(this, StartLesson<IValueHolder<int>>);
            this.SetAppoint<IValueHolder<int>>(this, GetLessonStepProcessByLevel<IValueHolder<int>>);
            this.SetAppoint<IValueHolder<float>>(this, GetLevelCurrentLessonCompletion<IValueHolder<float>>);
            this.SetAppoint<IValueHolder<List<IItemData>>>(this, UpdateLevelListData<IValueHolder<List<IItemData>>>);
            this.SetAppoint<IValueHolder<List<IItemData>>>(this, GetLessonListByLevel<IValueHolder<List<IItemData>>>);
            //设置进入的课程等级，并请求等级数据。
            this.SetAppoint<IValueHolder<int>>(this, SetLessonChooseLevel<IValueHolder<int>>);
            //提供课程数据列表。
            this.SetAppoint<IValueHolder<JSONObject>>(this, GetLessonCellViewClientConfig<IValueHolder<JSONObject>>);
            this.SetAppoint<IValueHolder<JSONObject>>(this, GetLessonLevelSettingConfig<IValueHolder<JSONObject>>);
            //注册新的游戏数据请求处理方法
            this.SetAppoint<INetGameNotice>(this, GetEvaluationLevel<INetGameNotice>);
            this.SetAppoint<INetGameNotice>(this, GetLessonCourseDataFromServer<INetGameNotice>);
            //注册计划消费课程
            this.SetAppoint<ICourseData>(this, ConsumeCourse<ICourseData>);
        }

        private void ResetSelectedLessonItem<I>(ref I target)
        {
            this.mSelectedLesson = null;
        }

        /// <summary>
        /// 生成消费课程的请求参数
        /// </summary>
        /// <param name="target"></param>
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_CONSUME_COURSE, 4, "NetCourseNotice", true)]
        private void ConsumeCourse<I>(ref I target)
        {
            string courseID = "ConsumeCourse".GetVar<string>();
            MethodParmsExtensions.ReleaseVars("ConsumeCourse");

            var param = this.Resolve<ICourseData>("NetCourseNotice");
            param.CourseIDs = new string[] { courseID };
            target = (I)param;
        }

        private void GetLessonCellViewClientConfig<I>(ref I target)
        {
            if (mLessonCellViewsClientConfig == null)
            {
                // 获取LessonPage课程的课程列表类型获取Prefab需要的素材标识
                mLessonCellViewsClientConfig = AssetBundlesManager.Instance.GetClientConfig("LessonPageCellViews");
            }
            (target as IValueHolder<JSONObject>).SetValue(mLessonCellViewsClientConfig);
        }

        private void GetLessonLevelSettingConfig<I>(ref I target)
        {
            if (mLevelConfig == null)
            {
                mLevelConfig = AssetBundlesManager.Instance.GetClientConfig("LessonLevelsSetting");
            }
            (target as IValueHolder<JSONObject>).SetValue(mLevelConfig);
        }

        private void SetLessonChooseLevel<I>(ref I target)
        {
            IValueHolder<int> p = target as IValueHolder<int>;

            mChooseLevel = p.GetValue();
            //测试用代码
            Tester.Instance.InjectTestValue(ref mChooseLevel, 2, false);
            Tester.Instance.Log(33, $"{mChooseLevel}");
            Tester.Instance.Log(-1, mChooseLevel != p.GetValue(),
                $"waring: Level has change for test, level is {mChooseLevel}");
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_GET_CHILD_COURSE_PROGRESS, 4, "NetGameNotice", true)]
        private void GetLessonCourseDataFromServer<I>(ref I target)
        {
            var param = IOCExtensions.Resolve<INetGameNotice>("NetGameNotice", "");
            (param as ILevelValue).Level = this.mChooseLevel;
            target = (I)param;
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_EVALUATING, NetEvaluatingCommand.SUB_GET_EVALUATING_DATA, 4, "NetEvaluationNotice", false, IsCheckRevert = true)]
        private void GetEvaluationLevel<I>(ref I target)
        {
            var param = IOCExtensions.Resolve<INetGameNotice>("NetEvaluationNotice", "");
            (param as IChildIDValue).ChildID = "GetEvaluationLevel".GetVar<string>();
            MethodParmsExtensions.ReleaseVars("GetEvaluationLevel");
            target = (I)param;
        }

        private void UpdateLevelListData<I>(ref I target)
        {
            IValueHolder<List<IItemData>> p = target as IValueHolder<List<IItemData>>;
            p.SetValue(this.mLevelDataList);
            target = (I)(p as object);
        }

        private void InitLessonContainer<I>(ref I target)
        {
            if (mLevelConfig == null)
            {
                mLevelConfig = AssetBundlesManager.Instance.GetClientConfig("LessonLevelsSetting");
            }

            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var userProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            if (mWordsTabel == null)
            {
                mWordsTabel = proxy.GetTabelModel(Consts.TABLE_EN_WORD);
            }
            var callBack = "InitLessonContainer".GetVar<ClickLevelItem>(null);
            "InitLessonContainer".GetVar<bool>(true);
            MethodParmsExtensions.ReleaseVars("InitLessonContainer");
            if (callBack != null)
            {
                if (mLevelDataList == null)
                {
                    InitLevelDataList(ref userProfile, ref callBack);
                }
                else
                {
                    ReinitLevelDataList(ref userProfile, ref callBack);
                }
            }
            InitLessonsConfig();
        }

        private void InitLessonsConfig(bool OnlyUpdateLesson = false)
        {
#if UNITY_EDITOR && G_LOG
            {
                Tester.Instance.Log(33, "=>OnInitLessonContainerFromServer");
            }
#endif
            if (mLevelLessonDataConfigMaps == null)
            {
                mLevelLessonDataConfigMaps = new KeyValueList<int, ILessonDataCreater>();
                ILessonDataCreater c;
                var creaters = LessonDataCreaters;
                int leClevelMaxCount = (int)mLevelConfig["actived_max_level"].f;
                leClevelMaxCount = Mathf.Min(leClevelMaxCount, creaters.Length);
                var keys = mWordsTabel.Source.keys;
                for (int i = 0; i < leClevelMaxCount; i++)
                {
                    c = creaters[i];
                    var keysCount = keys.Count;
                    var level = c.Level;
                    mLevelLessonDataConfigMaps[level] = c;
                    for (int j = 0; j <= keysCount; j++)
                    {
                        c.FillLessonConfigData(j, ref mWordsTabel);
                    }
                }
            }
            if (OnlyUpdateLesson)
                ApplicationExtensions.Notify(ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE), 408);
        }

        private void InitLessonData<I>(ref I target)
        {
            if (mLevelConfig == null)
            {
                mLevelConfig = AssetBundlesManager.Instance.GetClientConfig("LessonLevelsSetting");
            }

            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var userProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            if (mWordsTabel == null)
            {
                mWordsTabel = proxy.GetTabelModel(Consts.TABLE_EN_WORD);
            }
            var callBack = "InitLessonData".GetVar<ClickLevelItem>(null);
            "InitLessonData".GetVar<bool>(true);
            MethodParmsExtensions.ReleaseVars("InitLessonData");
            if (callBack != null)
            {
                if (mLevelDataList == null)
                {
                    InitLevelDataList(ref userProfile, ref callBack);
                }
                else
                {
                    ReinitLevelDataList(ref userProfile, ref callBack);
                }
            }
            InitLessonsConfig(true);
        }

        private void UpdateCourseProgress<I>(ref I target)
        {
            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var courseProgressInfos = proxy.GetChildCourseProgressData(mChooseLevel);
            var itemLists = GetLessonDataFromConfigMap<IItemData>(mChooseLevel).LessonData;
            var lessonViewItemData = default(LessonViewItemData);
            var courseProgressInfo = default(ChildCourseProgressInfo);
            var lastLessonItem = new LessonViewItemData();//指向要显示的标签，要将该标签放到课程项的最后。

            //已经解锁的标题数。
            //开始课程与根性期末测试一定要解锁
            var unlockTableCount = (int)mLevelConfig["actived_max_lessons_woid_id"].i;

            int itemListsCount = itemLists.Count;

            if (courseProgressInfos != null)
            {
                for (int i = 0; i < itemListsCount; i++)
                {
                    for (int j = courseProgressInfos.Count, jj = 0; jj < j; jj++)
                    {
                        lessonViewItemData = itemLists[i] as LessonViewItemData;
                        courseProgressInfo = courseProgressInfos[jj];
                        //如果不等于开始课程ID就进行课程状态配置
                        if (lessonViewItemData.IsBeginnerLesson != true)
                        {
                            var aCourseInfoWordIDInt = lessonViewItemData.lessonID;
                            var bCourseInfoWordIDInt = courseProgressInfo.word_id;
                            //判断是否指向一张课程卡
                            if (lessonViewItemData.IsBeginnerLesson == false && aCourseInfoWordIDInt == bCourseInfoWordIDInt)
                            {
                                lessonViewItemData.gameType = courseProgressInfo.game_type;
                                lessonViewItemData.progress = courseProgressInfo.progress;
                                lessonViewItemData.rank = courseProgressInfo.rank;
                                courseProgressInfo.CheckLockStatu(proxy.GetMainLessonID());
                                //聚合课程，每完成一个课件就加一次
                                lessonViewItemData.IsUnlockLesson = !courseProgressInfo.LockFlag || courseProgressInfo.IsCompleted;
                                lastLessonItem.lessonID = courseProgressInfo.word_id;
                                lastLessonItem.wordType = courseProgressInfo.word_type;
                                lastLessonItem.gameType = courseProgressInfo.game_type;
                                lastLessonItem.progress = courseProgressInfo.progress;
                                lastLessonItem.rank = courseProgressInfo.rank;
                                Tester.Instance.Log(-1, false,
                                    $"log: Lesson progress is {lessonViewItemData.progress} index is {i} lock statu is {lessonViewItemData.IsUnlockLesson}");
                            }
                        }
                    }
                }
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_UPDATE_COURSE_ITEM_RENDERERS, false);
            }
            else
            {
                Tester.Instance.Log(-1, $"warning: courseProgressInfos is null when you use it in LessonsContainer ,NOTICE_UPDATE_COURSE_ITEM_RENDERERS cannot call,check you method !");
            }
        }

        private void GetLessonListByLevel<I>(ref I target)
        {
            IValueHolder<List<IItemData>> p = target as IValueHolder<List<IItemData>>;
            var level = "GetLessonListByLevel".GetVar<int>(0);
            MethodParmsExtensions.ReleaseVars("GetLessonListByLevel");
            level = level == 0 ? this.mChooseLevel : level;
            var dataHolder = GetLessonDataFromConfigMap<IItemData>(level);
            p.SetValue(dataHolder.LessonData);
            Tester.Instance.Log(-1, dataHolder.LessonData == null || dataHolder.LessonData.Count == 0,
                $"error: 获取课程数据为空！");
        }

        private void GetLessonStepProcessByLevel<I>(ref I target)
        {
            IValueHolder<int> p = target as IValueHolder<int>;
            var iProxyModule = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var lessonDataHolder = GetLessonDataHolderWithAppoint("GetLessonStepProcessByLevel");
            var process = lessonDataHolder != null ? lessonDataHolder.GetStepProcess(iProxyModule) : 0;
            p.SetValue(process);
        }

        private void GetLevelCurrentLessonCompletion<I>(ref I target)
        {
            IValueHolder<float> p = target as IValueHolder<float>;
            IProxyMission proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var completion = proxy.LearnOverviewData;
            var progress = proxy.GetChildCourseByLessonID(completion.LevelLearnd, completion.LessonLearnd).LearndProgress;
            p.SetValue(progress);
        }

        private ILessonDataHolder<IItemData> GetLessonDataHolderWithAppoint(string appointName)
        {
            var profileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            var level = appointName.GetVar<int>(profileProxy.EvaluationLevel);
            MethodParmsExtensions.ReleaseVars(appointName);
            return GetLessonDataFromConfigMap<IItemData>(level);
        }

        private void EnterLessonByItemData<I>(ref I target)
        {
            var selectedData = "EnterLessonByItemData".GetVar<LessonViewItemData>(null);
            mUIFrom = "EnterLessonByItemData".GetVar<string>(null);
            MethodParmsExtensions.ReleaseVars("EnterLessonByItemData");
            bool isDirectLearn = selectedData.ShouldDirectLearn();
            "StartLesson".Var<ILessonViewItemData>(selectedData).Var(isDirectLearn).Var(mUIFrom).ParamsEnd();
            Appoint<IValueHolder<int>>("StartLesson");
        }

        /// <summary>
        /// 课程数据类工厂
        /// </summary>
        private ILessonDataCreater[] LessonDataCreaters
        {
            get
            {
                return new ILessonDataCreater[]
                {
                    new LessonDataLevel_1(),
                    new LessonDataLevel_2(),
                };
            }
        }

        /// <summary>
        /// 按照级别获取课程配置数据
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private ILessonDataHolder<T> GetLessonDataFromConfigMap<T>(int level)
        {
            Tester.Instance.Log(-1, mLevelLessonDataConfigMaps == null, $"error: LevelLessonDataConfigMaps is null when get it element.");
            if (mLevelLessonDataConfigMaps == null) return null;
            return mLevelLessonDataConfigMaps[level] as ILessonDataHolder<T>;
        }

        /// <summary>
        /// 按照所选课程的级别设置课程数据持有器
        /// </summary>
        /// <param name="selectedData"></param>
        private void SetDataHolderByItemData(ref LessonViewItemData selectedData)
        {
            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            proxy.QuickEnterLesson.UpdateDataFromLessonViewItem(selectedData);
            int level = selectedData.level;
            Tester.Instance.Log(-1, level < 1, $"error: Level is 0.");
            Tester.Instance.Log(-1, mLevelLessonDataConfigMaps == null, $"error: LevelLessonDataConfigMaps is null.");
            if (mLevelLessonDataConfigMaps == null) return;
            Tester.Instance.Log(-1, !mLevelLessonDataConfigMaps.IsContainsKey(level), $"error: Level is not exist.");
            if (mLevelLessonDataConfigMaps.IsContainsKey(level))
            {
                mLessonDataHolder = mLevelLessonDataConfigMaps[level] as ILessonDataHolder<IItemData>;
            }
        }

        private string mStartLessonMethodName = "StartLesson";

        /// <summary>
        /// 取得通过AppointerIOC的调用者传递过来的参数和重置selectedItem值
        /// </summary>
        /// <returns></returns>
        private bool GetParamAndSelectedItem()
        {
            mSelectedLesson = mStartLessonMethodName.GetVar<ILessonViewItemData>(null) as LessonViewItemData;
            var canDirectLearn = mStartLessonMethodName.GetVar<bool>(false);
            mUIFrom = mStartLessonMethodName.GetVar<string>(null);
            MethodParmsExtensions.ReleaseVars(mStartLessonMethodName);
            Tester.Instance.Log(-1, mSelectedLesson == null, $"error: Noting lesson select.");
            return canDirectLearn;
        }

        /// <summary>
        /// 开始选择的课程
        /// </summary>
        /// <param name="target"></param>
        private void StartLesson<I>(ref I target)
        {
            if (mSelectedLesson == null)
            {
                var canDirectLearn = GetParamAndSelectedItem();
                CheckSelectedLessonData(canDirectLearn);
            }
            Tester.Instance.Log(-1, mSelectedLesson != null, $"warning: Selected lesson is not null.");
        }

        private void CheckSelectedLessonData(bool canDirectLearn)
        {
            if (mSelectedLesson == null) return;
            //根据参数里的分级级别设置数据提供器
            SetDataHolderByItemData(ref mSelectedLesson);
            //如果是开始课程
            if (mSelectedLesson.IsBeginnerLesson)
            {
                //设置该项为第一级的第一项为开始课程
                mLessonDataHolder.FirstLesson();
            }
            else
            {
                int level = mSelectedLesson.level;
                int lessonID = mSelectedLesson.lessonID;
                if (mSelectedLesson.HasReport)
                {
                    ViewLoader.CheckUpdateAndOpenView(
                        "ui_study_report_page",
                        "StudyReportPage",
                        OnOpenStudyReportUI,
                        false, this);
                }
                else
                {
                    var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                    var info = proxy.GetCourseProgressDataByID(level, lessonID);
                    ContinueStudyOrNot(ref info, canDirectLearn);
                }
            }
        }

        private void OnOpenStudyReportUI(INotice notice)
        {
            if (mSelectedLesson == null)
            {
                UIUtils.OpenAlert("内部错误", "未找到所选的课程数据项");
                return;
            }

            int level = mSelectedLesson.level;
            int lessonID = mSelectedLesson.lessonID;
            //判断是否存在课程列表或者课程的完成情况
            ShowStudyReportUI(level, lessonID, mUIFrom);
            //播放界面打开并判断，如果是已经学习过的课程，就取这节课的积分展示结果界面
            mSelectedLesson = null;
        }

        /// <summary>
        /// 继续播放或者是重新播放的游戏
        /// </summary>
        /// <param name="info">课程进度信息</param>
        /// <param name="canDirectLearn">是否直接学习，不校验课件是否已经消费</param>
        private void ContinueStudyOrNot(ref ChildCourseProgressInfo info, bool canDirectLearn)
        {
            if (canDirectLearn || mSelectedLesson.IsCurrentAndStuding())
            {
                GetNextStepForStartLesson();
            }
            else
            {
                //如果是已经播放过的和是已经消费过的
                if (info != null && info.IsConsumed)
                {
                    GetNextStepForStartLesson();
                }
                else
                {
                    CheckAndConsumeCourse();
                }
            }
        }

        /// <summary>
        /// 调用显示播放结果的界面
        /// </summary>
        /// <param name="level"></param>
        /// <param name="lessonID"></param>
        private void ShowStudyReportUI(int level, int lessonID, string entranceFrom = "")
        {
            AllLettersData.Instance.Init();
            ViewLoader.CheckUpdateAndOpenView(
                    new StudyReportUIArg
                    {
                        isSwitch = true,
                        isExperience = false,
                        level = level,
                        word = lessonID.ToString(),
                        LoadedCallBack = OnReportUILoaded,
                        UIFrom = entranceFrom.IsNullOrEmpty() ? "LessonsPage" : entranceFrom,
                    },
                    "ui_study_report_page",
                    "StudyReportPage",
                    null);
        }

        //打开学习报告界面
        private void ShowStudyReport<I>(ref I target)
        {
            string showStudyReportParamKeyName = "ShowStudyReport";
            string entranceFrom = showStudyReportParamKeyName.GetVar<string>();
            int level = showStudyReportParamKeyName.GetVar<int>();
            int lessonID = showStudyReportParamKeyName.GetVar<int>();
            MethodParmsExtensions.ReleaseVars(showStudyReportParamKeyName);
            ShowStudyReportUI(level, lessonID, entranceFrom);
        }

        private void OnReportUILoaded(INotice obj)
        {
            mSelectedLesson = null;
        }

        private void CheckAndConsumeCourse()
        {
            var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).UserOverview;
            if (IsFreeLessons())
            {
                INotice param = null;
                OnConsumeCourseSuccess(ref param);
            }
            else
            {
                if (profile.HasEnoughCourse)
                {
                    //如果没有播放过该课件，并且课件是未消费过的
                    ConsumeCourse();
                }
                else
                {
                    //课程不足提示
                    OpenNotEnoughCoursePrompt();
                }
            }
        }

        private void ConsumeCourse()
        {
            NormalLoadingWidget.Loading();
            IOCExtensions.AddNotices(new NoticeDelegate(OnConsumeCourseSuccess));
            IOCExtensions.AddNotices(new NoticeDelegate(OnConsumeCourseFailed));
            var wordId = mSelectedLesson.lessonID.ToString();
            "ConsumeCourse".Var(wordId).VarEnd<ICourseData>("NetCourseNotice", null, false);
        }

        /// <summary>
        /// 课时不足时的提示
        /// </summary>
        private void OpenNotEnoughCoursePrompt()
        {
            var prefabName = "no_class_time_window";
            var className = "NoClassTimeWindow";
            ViewLoader.CheckUpdateAndOpenView(prefabName, className,
                OnNotEnoughCoursePrompt, false);

        }

        private void OnNotEnoughCoursePrompt(INotice notice)
        {
            mSelectedLesson = null;
            UIUtils.OpenNoClassTimeWindow(OnGetFreeLesson, OnParchaseCourse, OnCloseMsgBox);
        }

        /// <summary>
        /// 点击获取免费课时按钮
        /// </summary>
        private void OnGetFreeLesson()
        {
            mIsGetFreeBtnClick = true;
            ForbiddenSlider();
            if (!mIsAddNetReceiver)
            {
                mIsAddNetReceiver = true;
                ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).AddLoginStatuReceiver(this);
            }
            if (LoginedStatuReceiver)
            {
                ViewLoader.CheckUpdateAndOpenView("ui_message_box", "SharesWidget", null, true);
            }
            else
            {
                ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
            }
        }

      

        private void OnParchaseCourse()
        {
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice");
            isParshBtnClick = true;
            ForbiddenSlider();
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            ViewLoader.CheckUpdateAndOpenView("ui_shop_page", "ShopPage", OnParchaseCourseViewOpen, true, this);
        }

        private void OnCloseMsgBox()
        {
            LessonsPage lessonsPage = Jalnera.Framework.UI.UIService<Jalnera.Framework.UI.UIManager>.Instance.GetView<LessonsPage>();
            if (!(lessonsPage != null && lessonsPage.IsOpen))
            {
                "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice");
            }
            mIsGetFreeBtnClick = false;
            if (!isParshBtnClick && !mIsGetFreeBtnClick)
            {
                lessonsPage?.AllowSlider();
            }
            isParshBtnClick = false;
        }


        /// <summary>
        /// 禁用上下滑动
        /// </summary>
        private void ForbiddenSlider()
        {
            var lessonsPage = Jalnera.Framework.UI.UIService<Jalnera.Framework.UI.UIManager>.Instance.GetView<LessonsPage>();
            if (lessonsPage != null)
            {
                lessonsPage.ForbiddenSlider();
            }
        }

        private void OnParchaseCourseViewOpen(INotice notice)
        {
            UIUtils.CloseMessageBox();
        }
        private bool IsFreeLessons()
        {
            return false;
        }


        [RegisterNotification(Consts.NOTICE_CONSUME_COURSE_SUCCESS, true, 4, false)]
        private void OnConsumeCourseSuccess(ref INotice param)
        {
            GetNextStepForStartLesson();
        }

        [RegisterNotification(Consts.NOTICE_CONSUME_COURSE_FAILED, true, 4, false)]
        private void OnConsumeCourseFailed(ref INotice param)
        {
            mSelectedLesson = null;
        }

        private void GetNextStepForStartLesson()
        {
            "GetNextLesson".Var(mSelectedLesson.level).Var<NoticeDelegate>(OnGameGetNextStep).ParamsEnd();
            INotice param = null;
            GetNextLesson(ref param);
        }

        private void GetNextLesson<I>(ref I target)
        {
            var level = "GetNextLesson".GetVar<int>(1);
            var callBack = "GetNextLesson".GetVar<NoticeDelegate>();
            MethodParmsExtensions.ReleaseVars("GetNextLesson");
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, callBack);
            "GetNetNextGame".Var(level).Var(true).VarEnd<INetGameNotice>("NetGameNotice");
        }

        private void OnGameGetNextStep(ref INotice param)
        {
            NormalLoadingWidget.Loaded();
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, new NoticeDelegate(OnGameGetNextStep));
            StudyLesson();
        }

        private void StudyLesson()
        {
            IItemData iLastLessonItemBackup = mSelectedLesson;
            mLessonDataHolder.LessonStart(ref iLastLessonItemBackup);
            mSelectedLesson = null;
        }

        /// <summary>
        /// 当初始化配置数据时如果没有设置其数据源时的函数
        /// </summary>
        /// <param name="proxy"></param>
        /// <param name="clickCallback"></param>
        private void InitLevelDataList(ref ProfileProxy proxy, ref ClickLevelItem clickCallback)
        {
            mLevelDataList = new List<IItemData>();
            JSONObject levelItem;
            var levels = mLevelConfig["levels"].list;
            for (int i = 0; i < levels.Count; i++)
            {
                levelItem = levels[i];
                LessonViewItemData item = new LessonViewItemData
                {
                    levelIndex = i + 1,
                    level = (int)levelItem["level"].f,
                    levelTitle2 = levelItem["title"].str.ToLocalsLanguage(),
                    levelDesc2 = levelItem["levelDesc"].str.ToLocalsLanguage(),
                    titleColorBit = levelItem["titleColor"].str,
                    subTitleColorBit = levelItem["subTitleColor"].str,
                    titleType = (int)levelItem["titleType"].i,
                    levelTitleWrapDown = levelItem["subtitle"].str.ToLocalsLanguage(),
                    isLevelOpened = (int)levelItem["isOpened"].f,
                    onLevelItemClick = clickCallback,
                };
                SetItemRecommandMark(ref proxy, i, ref item);
                mLevelDataList.Add(item);
            };
        }

        /// <summary>
        /// 当初始化配置数据时如果已经设置了数据源时的函数
        /// </summary>
        /// <param name="proxy"></param>
        /// <param name="clickCallback"></param>
        private void ReinitLevelDataList(ref ProfileProxy proxy, ref ClickLevelItem clickCallback)
        {
            for (int i = mLevelDataList.Count, jj = 0; jj < i; jj++)
            {
                var lvi = mLevelDataList[jj] as LessonViewItemData;
                lvi.onLevelItemClick = clickCallback;
                SetItemRecommandMark(ref proxy, jj, ref lvi);
            }
        }

        private void SetItemRecommandMark(ref ProfileProxy proxy, int index, ref LessonViewItemData tableItem)
        {
            var nt_suggest_level = proxy.UserOverview.nl_level;
            var id = nt_suggest_level > 0 ? nt_suggest_level
                : proxy.SuggestId; //如果没有推荐的级别则取评测结果的级别
            if (id > 0)
            {
                var tLevel = tableItem.level;//当前节点的级别, 为1是显示推荐
                tableItem.recommendMarkVisible = id == tLevel ? 1 : 0;
            }
            else
            {
                tableItem.recommendMarkVisible = index == 0 ? 1 : 0;
            }
            SetRecommendMarkWithLearndLevel(ref tableItem, index, id);
        }

        private void SetRecommendMarkWithLearndLevel(ref LessonViewItemData tableItem, int index, int evaLevel)
        {
            var data = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).LearnOverviewData;
            if (data != null)
            {
                var llevel = data.LevelLearnd;
                var tLevel = tableItem.level;
                if (evaLevel > 0 && evaLevel == llevel)
                {
                    tableItem.recommendMarkVisible = evaLevel == tLevel ? 1 : 0;
                }
                else
                {
                    tableItem.recommendMarkVisible = llevel == tLevel ? 1 : 0;
                }
            }
            else
            {
                tableItem.recommendMarkVisible = index == 0 ? 1 : 0;
            }
        }

        #endregion
        public bool LoginedStatuReceiver { get; set; }

    }
}
