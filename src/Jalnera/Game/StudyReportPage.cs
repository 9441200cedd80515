/*
 * Shows the end-of-lesson report and runs two independent async paths. The first is the lesson
 * result from the server plus a reward count; the second is the lesson's asset bundles. OnOpen
 * first runs CheckUIArg to turn the passed lesson id into curWordId and a level, then sends both
 * requests and starts the bundle load. Whichever of ResLoaded or OnGetLessonInfo finishes second
 * sees the other's flag set and closes the loading widget. ResLoaded fills the header and pairs
 * each id in the lesson's id list with the prefab row at the same index. The buttons either reset
 * the game state and re-enter the video game (ReStudy), or close the report and return to the page
 * it came from (ContinueStudy).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using System;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Loaders;

namespace Jalnera.Game
{
    public class StudyReportPage : UIPage
    {
        public Button back_button;
        [Header("课程详情")]
        public Text word;//左上角单词发音按钮
        public Button letterAudioBtn;
        public Text wordSentence_1;
        public Text wordSentence_2;
        public Text wordSentence_3;

        [Header("学习报告")]
        public Text totalTitle; // 单词学习报告 等级
        public Text chilerenTitle; // 绘本学习报告 等级
        public Text studyLevel; //mBossProxy.UserName + "的等级";
        public Text childRewardCount; //宝宝奖励总数
        public Text starNum; //获得总数
        public Text starTotalNumStr; //课程可获得总数 字符
        public List<StudyReportWs> m_StudyReportWs; //存储音素 单词或字母 单词已经绘本的总数
        public List<StudyReportWs> m_StudyReportPicWs; //专门存储绘本单词
        public List<StudyReportSentence> m_StudyReportSentence; //存储学句子的总数
        public List<StudyReportSentence> m_StudyReportPicSentence; //存储绘本句子的总数
        public Button continueStudyBtn;
        public Button reStudyBtn;

        [Header(" ")]
        public GameObject normal_ws_report;
        [Header(" ")]
        public GameObject picbook_ws_report;

        public GameObject toggle;
        protected bool isExperience;
        protected int curWordId;
        protected int curLevel;
        protected string mUIFrom;

        protected string playLevel = "";//根据总的答对问题个数确定等级
        protected string titleContent;
        /// <summary>
        /// Default only; CheckUIArg overwrites it with the lesson's maximum star count before it is
        /// used as a divisor or clamp.
        /// </summary>
        private int starTotalNum = 30;

        public Text nextStepLesson;//下一课内容
        protected AudioClip letterAudio;
        protected AudioSource mAudioSource;
        protected AllLettersData mAllLetterData;
        protected ProxyEnMissions mProxyEnMissions;
        protected ModelConfigBase picbookConf;
        protected ModelConfigBase wordConfig; //单元
        protected string lessonId;
        protected int lessonStarNum;
        [HeaderAttribute(" ")]
        public List<GameObject> level2ShowContent;//绘本界面加载

        /// <summary>
        /// Set by ResLoaded; together with isGetData it decides which callback closes the loading
        /// widget.
        /// </summary>
        private bool isResLoaded;
        private bool isGetData;
        /// <summary>
        /// Bundle path handed to every row as curResAbPath so rows can load their clips from the
        /// lesson bundle.
        /// </summary>
        private string curResAbName;
        /// <summary>
        /// Lesson name read from single_word_w_name, later reported to TalkingData on completion.
        /// </summary>
        private string _className;

        /// <summary>
        /// Unregisters all three handlers in case the page is destroyed before a reply arrives and
        /// its callback unregisters itself.
        /// </summary>
        private void OnDestroy()
        {
            Singletons<NoticeManager>.Instance.Unregister(NoticeName.NEXT_STEP, OnGetNextStep);
            Singletons<NoticeManager>.Instance.Unregister(NoticeName.GET_LESSON_INFO, OnGetLessonInfo);
            Singletons<NoticeManager>.Instance.Unregister(NoticeName.GET_CHILDREN_REWARD_COUNT, OnGetChildReward);
        }

        /// <summary>
        /// Order matters here. mProxyEnMissions and the tables must exist before CheckUIArg, and
        /// GetLessonInfo needs the lessonId that CheckUIArg sets. GET_LESSON_INFO is registered
        /// before the request is sent, so the reply cannot be missed.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            UIService<UIManager>.Instance.DestroyView<UIWindow>(WindowName.QUITLESSON);
            UIService<UIManager>.Instance.DestroyView<UIWidget>(WidgetName.GAMEUICOMPONENT_WIDGET);

            // Listeners are added on every open; OnClose removes them all so reopening does not
            // stack them.
            continueStudyBtn.onClick.AddListener(ContinueStudy);
            reStudyBtn.onClick.AddListener(ReStudy);
            back_button.onClick.AddListener(ContinueStudy);

            // Both flags start false on each open so the loading widget waits for both the data
            // and the resources.
            isResLoaded = false;
            isGetData = false;


            //加载完成前关闭专题
            UIWidget _LessonDesc = UIService<UIManager>.Instance.GetView<UIWidget>(WidgetName.LESSONS_DESC, false);
            if (_LessonDesc)
            {
                _LessonDesc.IsVisable = false;
            }
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyCode.EN_MISSIONS_PROXY);
            NormalLoadingWidget.Loading();
            Singletons<NoticeManager>.Instance.Register(NoticeName.GET_LESSON_INFO, OnGetLessonInfo);
            reStudyBtn.gameObject.SetActive(true);
            mAllLetterData = Singletons<AllLettersData>.Instance;
            picbookConf = mProxyEnMissions.GetTabelModel(ProxyEnMissions.MODEL_TABLE_PICTURE_BOOK);
            wordConfig = mProxyEnMissions.GetTabelModel(ProxyEnMissions.MODEL_TABLE_SINGLE_WORD);

            StudyReportUIArg _arg = arg as StudyReportUIArg;

            CheckUIArg(ref _arg);
            GetLessonInfo();
            GetChildReward();
            // 加载课程相关的对应内容
            if (curWordId != 0)
            {
                if (curLevel == ProxyEnMissions.LEVEL_THREE)
                {
                    // Picture-book lessons load one bundle directly. For example, curWordId 7
                    // gives "pb_res_7.ab" under "picbook_card_res/".
                    SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
                    loader.OnLoaded += PictureBookResLoaded;
                    //目前绘本只有一个AB资源 所以这样加载
                    string abName = "pb_res_" + curWordId + ".ab";
                    curResAbName = "picbook_card_res/" + abName;
                    loader.AddABUpdate(curResAbName, abName, true ,true);
                }
                else
                {
                    // Other levels use the lesson bundle path, e.g. "word_7/word_7.ab" for
                    // curWordId 7, while GameInstanceManager loads the game resources.
                    curResAbName = "word_" + curWordId + "/" + "word_" + curWordId + ".ab";
                    Singletons<GameInstanceManager>.Instance.LoadGameRes(curWordId.ToString(), ResLoaded);
                }
                

            }

        }

        /// <summary>
        /// Registers the freshly loaded bundle names with GameInstanceManager and drops this
        /// handler before continuing like the normal path.
        /// </summary>
        private void PictureBookResLoaded(SimpleLoader obj)
        {
            Singletons<GameInstanceManager>.Instance.AddRes(obj.LoadedABNames);
            obj.OnLoaded -= PictureBookResLoaded;
            ResLoaded();
        }

        /// <summary>
        /// Shows the panel for the level, fills the rows, then builds the next-lesson label from
        /// NextLessonID. Level 1 with word sort 3 gives "level1, lesson3", coloured with
        /// TEXT_COLOR_LINKER. Without wordConfig the label is left empty.
        /// </summary>
        private void ResLoaded()
        {
            UpdateReportTabVisiable();
            InitLessonData();
            string lessonSort = "";
            string next_word_id = mProxyEnMissions.NextLessonID.ToString();
            if (wordConfig != null)
            {
                int level = 0;
                wordConfig.GetValue(ref level, next_word_id, ConfigField.single_word_level);
                string wName = "";
                wordConfig.GetValue(ref wName, next_word_id, ConfigField.single_word_w_name);
                int wSort = 0;
                wordConfig.GetValue(ref wSort, next_word_id, ConfigField.single_word_word_sort);
                lessonSort = ("level" + level + ", lesson" + wSort).SetTextColor(GConst.TEXT_COLOR_LINKER);
            }
            if (nextStepLesson != null)
            {
                nextStepLesson.text = lessonSort;
            }
            // 加载完成 完成后需要关闭loading窗口
            isResLoaded = true;
            if (isGetData)
            {
                NormalLoadingWidget.Loaded();
            }
        }

        //初始化表头部分
        private void InitLessonData()
        {
            // The header shows level 1 as 1 and every other level as 2. A picture-book lesson with
            // sort 5 therefore reads "Lv2 lesson 5".
            int level = curLevel == 1 ? 1 : 2;

            int wordSortNum = 0;
            wordConfig.GetValue(ref wordSortNum, lessonId, ConfigField.single_word_word_sort);
            chilerenTitle.text = "Lv" + level + " lesson " + wordSortNum;
            // 获取当前课程的字母或者单词数量
            List<int> wsList = null;
            // Picture-book ids come as one ';'-separated string, e.g. "12;15;18" becomes [12, 15,
            // 18]. Each piece must parse as an int.
            if (curLevel == ProxyEnMissions.LEVEL_THREE)
            {
                string _list = string.Empty;
                bool isPicName = false;
                picbookConf.GetValue(ref _list, curWordId.ToString(), ConfigField.picture_book_ws_id);
                picbookConf.GetValue(ref isPicName, curWordId.ToString(), ConfigField.picture_book_is_read_picname);
                wsList = new List<int>();
                if (!string.IsNullOrEmpty(_list))
                {
                    var temp = _list.Split(new char[] { ';' });
                    for (int i = 0, count = temp.Length; i < count; i++)
                    {
                        int _wsId = int.Parse(temp[i]);
                        wsList.Add(_wsId);
                    }

                }
                // The picture-name entry goes last, so it maps to the final sentence row. When
                // _list is empty, wsList is still empty here.
                if (isPicName)
                {
                    //添加title 放在最后面
                    wsList.Add(StudyReportSentence.PIC_NAME);
                }

                // Hides the picture-book sentence rows beyond the id count. With 5 rows and 3 ids,
                // rows 3 and 4 are hidden; earlier rows keep their current active state.
                int count2 = m_StudyReportPicSentence.Count;
                for (int i = 0; i < count2; i++)
                {
                    if (i >= wsList.Count)
                    {
                        m_StudyReportPicSentence[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (curLevel == ProxyEnMissions.LEVEL_FOUR) //问卷
            {
                //隐藏报告内容
                wsList = new List<int>();
            }
            else
            {
                // 字母课程加载对应字母内容
                LetterData _data = mAllLetterData.GetLetterData(curWordId);
                word.text = _data.letterName.ToUpper() + ", " + _data.letterName.ToLower();
                wsList = mAllLetterData.GetWsIdFromWord(curWordId);
                string _abName = "word_" + curWordId + "/" + "word_" + curWordId + ".ab";
                string _audioName = "word_sound_normal_" + curWordId;
                letterAudio = Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>(_abName, _audioName);
                letterAudioBtn.onClick.AddListener(PlayLetterAudio);
            }


            // Each row is initialised inside its own try, so one failing id is logged and the
            // remaining rows still fill.
            int _count = wsList.Count;
            for (int i = 0; i < _count; i++)
            {
                try
                {
                    Debug.Log("当前学习的字母单词:" + wsList[i]);
                    InitReportsByLevel(i, ref wsList);
                }
                catch (Exception e)
                {
                    Debug.Log(wsList[i] + " 初始化错误!");
                    Debug.LogError(e.ToString());
                }

            }
        }

        /// <summary>
        /// 获取课程总结果的参数
        /// </summary>
        private void GetLessonInfo()
        {
            //获取课程结果的参数
            CommonValueNotice<int> _noticeCommon = Pooling<CommonValueNotice<int>>.From(null);
            Debug.Log(lessonId);
            _noticeCommon.Value = int.Parse(lessonId);
            _noticeCommon.SetSubCommand(11);
            Singletons<NoticeManager>.Instance.SendCommand(CmdName.CMD_NAME_NET, (int)NetCommand.NET_COMMAND_SERVER_ADD_PROTOCOL_HANDLER, _noticeCommon);

        }

        /// <summary>
        /// The handler is registered before the HTTP request is sent. The pooled notice is returned
        /// to the pool right after SendCommand.
        /// </summary>
        private void GetChildReward()
        {
            Singletons<NoticeManager>.Instance.Register(NoticeName.GET_CHILDREN_REWARD_COUNT, OnGetChildReward);
            NetNotice notice = Pooling<NetNotice>.From(null);
            ProfileProxy mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>((int)DataProxyCode.PROFILE_PROXY);
            notice.GetEnglishChildRewardCount((int)ProxyEnMissions.TypeWord.LESSON, mProfileProxy.UserId);
            Singletons<NoticeManager>.Instance.SendCommand(CmdName.CMD_NAME_NET, (int)NetCommand.NET_COMMAND_HTTP_REQUEST, notice);
            Pooling<NetNotice>.To(notice, null);
        }

        /// <summary>
        /// Unregisters first so the handler runs once per request; the label is written only if it
        /// is assigned in the prefab.
        /// </summary>
        private void OnGetChildReward(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(NoticeName.GET_CHILDREN_REWARD_COUNT, OnGetChildReward);
            CommonValueNotice<int> notice = param as CommonValueNotice<int>;
            if(childRewardCount!= null)
            {
                childRewardCount.text = notice.Value.ToString();
            }
        }

        /// <summary>
        /// Row index i pairs wsList[i] with the i-th prefab row. Level one replaces the id with the
        /// specific_words word_id read for that id.
        /// </summary>
        private void InitReportsByLevel(int index, ref List<int> wsList)
        {
            int wsID = wsList[index];
            switch (curLevel)
            {
                case ProxyEnMissions.LEVEL_ONE:
                    Debug.Log("学习报告初始化信息,VIDEO_LESSON_LETTER");
                    //读取当前wsId底下的三个单词 读取 word_id
                    ModelConfigBase speWsConf = mProxyEnMissions.GetTabelModel(ProxyEnMissions.MODEL_TABLE_SPECIFIC_WORDS);
                    speWsConf.GetValue(ref wsID, wsID.ToString(), ConfigField.specific_words_word_id);
                    ShouldInitWSReport(wsID, index);
                    break;
                case ProxyEnMissions.LEVEL_TWO:
                    Debug.Log("学习报告初始化信息,VIDEO_LESSON_PHONICS");
                    ShouldInitWSReport(wsID, index);
                    InitSentenceReport(wsID, index);
                    break;
                case ProxyEnMissions.LEVEL_THREE:
                    Debug.Log("学习报告初始化信息,VIDEO_LESSON_PICTUREBOOK");
                    ShouldInitPicbookReport(wsID, index);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps only components whose GameObject is active, e.g. [A on, B off, C on] becomes [A,
        /// C]. Clear empties the original list object before the ref is pointed at the new list, so
        /// any other reference to that object sees it empty.
        /// </summary>
        private void RemoveHide<T>(ref List<T> _list) where T : Component
        {
            int _count = _list.Count;
            List<T> tempList = new List<T>();
            for (int i = 0; i < _count; i++)
            {
                if (_list[i].gameObject.activeSelf)
                {
                    tempList.Add(_list[i]);
                }
            }

            _list.Clear();
            _list = tempList;
        }

        /// <summary>
        /// Inactive sentence rows are skipped, so rows switched off in the prefab keep their index
        /// slot but stay blank.
        /// </summary>
        private void InitSentenceReport(int wsID, int wsIndex)
        {
            StudyReportSentence item = m_StudyReportSentence[wsIndex];

            if (item.gameObject.activeSelf)
            {
                item.curResAbPath = this.curResAbName;
                item.InitItem(wsID, curWordId);
            }

        }

        /// <summary>
        /// A picture-book row is filled only if it is flagged isPicbook and active.
        /// </summary>
        private void ShouldInitPicbookReport(int wsID, int wsIndex)
        {
            StudyReportSentence item = m_StudyReportPicSentence[wsIndex];
            if (item.isPicbook && item.gameObject.activeSelf)
            {
                item.curResAbPath = this.curResAbName;
                item.InitItem(wsID, curWordId);
            }
        }

        /// <summary>
        /// A word row is filled only if it is not flagged isPicbook and is active, so picture-book
        /// rows in this list are left untouched.
        /// </summary>
        private void ShouldInitWSReport(int wsID, int wsIndex)
        {
            StudyReportWs item = m_StudyReportWs[wsIndex];
            if (!item.isPicbook && item.gameObject.activeSelf)
            {
                item.curResAbPath = this.curResAbName;
                item.InitItem(wsID, curWordId);
            }
        }


        /// <summary>
        /// 根据等级切换学习报告板块
        /// </summary>
        private void UpdateReportTabVisiable()
        {
            switch (curLevel)
            {
                case ProxyEnMissions.LEVEL_ONE:
                    normal_ws_report.SetActive(true);
                    picbook_ws_report.SetActive(false);
                    for (int i = 0; i < level2ShowContent.Count; i++)
                    {
                        level2ShowContent[i].SetActive(false);
                    }
                    titleContent = "Letter ";

                    break;
                case ProxyEnMissions.LEVEL_TWO:
                    normal_ws_report.SetActive(true);
                    picbook_ws_report.SetActive(false);
                    titleContent = "Phonics ";

                    break;
                case ProxyEnMissions.LEVEL_THREE:
                    normal_ws_report.SetActive(false);
                    picbook_ws_report.SetActive(true);
                    titleContent = " Picture book ";
                    break;
                case ProxyEnMissions.LEVEL_FOUR:
                    normal_ws_report.SetActive(false);
                    picbook_ws_report.SetActive(false);
                    titleContent = "Review Lesson ";
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 检查传过来的参数
        /// </summary>
        /// <param name="studyReportUIArg"></param>
        private void CheckUIArg(ref StudyReportUIArg studyReportUIArg)
        {
            lessonId = studyReportUIArg.word;
            Debug.Log("当前学习报告 wordID : " + lessonId);
            ModelConfigBase wordTabel = mProxyEnMissions.GetTabelModel(ProxyEnMissions.MODEL_TABLE_SINGLE_WORD);
            wordTabel.GetValue(ref curWordId, studyReportUIArg.word, ConfigField.single_word_point_id);
            wordTabel.GetValue(ref _className, studyReportUIArg.word, ConfigField.single_word_w_name);

            curLevel = studyReportUIArg.level;
            if (curLevel == 2 && wordTabel != null)
            {
                // 检查当前的词库的课程相应的curLevel
                int word_type = 0;
                wordTabel.GetValue(ref word_type, lessonId, ConfigField.single_word_word_type);
                if (word_type == 4)//如果是绘本课程
                {
                    curLevel = ProxyEnMissions.LEVEL_THREE;
                }
                else if (word_type == 2)//如果是问卷课程 type == 2
                {
                    curLevel = ProxyEnMissions.LEVEL_FOUR;
                }
                else if (word_type == 1)//如果是普通的phonics课程 type == 1
                {
                    curLevel = ProxyEnMissions.LEVEL_TWO;
                }

            }
            isExperience = studyReportUIArg.isExperience;
            mUIFrom = studyReportUIArg.UIFrom;
            Debug.Log("Study Report From: " + mUIFrom);
            // Without an origin the re-study button is hidden; with one it is shown.
            if (mUIFrom.IsNullOrEmpty())
            {
                reStudyBtn.gameObject.SetActive(false);
            }
            else
            {
                if (curLevel == ProxyEnMissions.LEVEL_FOUR)
                {
                    // A review lesson opened from a known origin restarts immediately. ReStudy
                    // closes this page while OnOpen is still running, before the lesson info
                    // request is sent.
                    ReStudy();
                }

                reStudyBtn.gameObject.SetActive(true);
            }
            switch (mUIFrom)
            {
                case ConstUIFrom.LESSON_PAGE:
                    "ExitViewProcess".Var("userOverviews").Var("common").VarEnd<INotice>("Notice", null);
                    break;
                case ConstUIFrom.MAINEST_PAGE:
                    break;
                default:
                    break;
            }

            //获得当前课程获得的星星数量
            starTotalNum = mProxyEnMissions.GetLessonMaxStarNum(curLevel, curWordId);
            if (starTotalNumStr != null)
            {
                starTotalNumStr.text = "(最高可获得" + starTotalNum + "    )";
            }
        }


        //获取课程内容回调
        private void OnGetLessonInfo(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(NoticeName.GET_LESSON_INFO, OnGetLessonInfo);

            if (!isExperience)
            {
                LessonInfoDataNotice lessonInfoNotice = param as LessonInfoDataNotice;
                lessonStarNum = lessonInfoNotice.starNum;
                playLevel = lessonInfoNotice.rank;
            }
            else
            {
                lessonStarNum = mProxyEnMissions.CurLessonStarNum;
                float _rate = (float)lessonStarNum / starTotalNum;
                if (_rate > 0.85f)
                {
                    playLevel = "A+";
                }
                else if (_rate > 0.75f)
                {
                    playLevel = "A";
                }
                else if (_rate > 0.66f)
                {
                    playLevel = "B";
                }
                else
                {
                    playLevel = "C";
                }
            }
            // 为防止获取到的获得星星数大于总可获得数值特意处理
            if (lessonStarNum > starTotalNum)
            {
                lessonStarNum = starTotalNum;
            }
            SetLessonInfo();
            // The flag is set before checking isResLoaded, so whichever callback finishes last
            // closes the loading widget.
            isGetData = true;
            if (isResLoaded)
            {
                NormalLoadingWidget.Loaded();
            }

        }
        //设置课程信息
        private void SetLessonInfo()
        {
            if (studyLevel != null)
            {
                studyLevel.text = playLevel;
            }
            if (starNum != null)
            {
                starNum.text = "共获得" + lessonStarNum;
            }

        }

        //播放字母发音按钮
        private void PlayLetterAudio()
        {
            if (mAudioSource == null)
            {
                mAudioSource = gameObject.AddComponent<AudioSource>();
                mAudioSource.playOnAwake = false;
                mAudioSource.loop = false;
            }
            mAudioSource.clip = letterAudio;
            mAudioSource.Play();
        }

        //重新学习
        protected void ReStudy()
        {
            NormalLoadingWidget.Loading();
            mNoticeMgr.Register(NoticeName.NEXT_STEP, OnGetNextStep);
            Close();
            ReportNotice notice = Pooling<ReportNotice>.From(null);
            notice.wordId = lessonId;
            if (curLevel == 1)
            {
                notice.level = 1;
            }
            else
            {
                notice.level = 2;
            }
            notice.SetSubCommand(ReportNotice.GAME_STATE_ACTION);
            mNoticeMgr.SendCommand(CmdName.CMD_NAME_NET, (int)NetCommand.NET_COMMAND_SERVER_ADD_PROTOCOL_HANDLER, notice);
            Pooling<ReportNotice>.To(notice, null);

        }

        //请求 reset game state 接口后的回调
        private void OnGetNextStep(ref INotice param)
        {
            mNoticeMgr.Unregister(NoticeName.NEXT_STEP, OnGetNextStep);
            if ((param as CommonValueNotice<bool>).Value)
            {
                Debug.Log("进入重玩课程");
                mProxyEnMissions.IsReportGame = true;
                MissionFSMComponent missionFSMComponent = FinessECS.SearchComponent<MissionFSMComponent>(ComponentNames.MISSION_FSM);
                MissionGameVideoStateParam _param = Pooling<MissionGameVideoStateParam>.From(null);

                _param.level = curLevel == 1 ? GConst.COURSE_LEVEL_1 : GConst.COURSE_LEVEL_2;
                _param.currentWord = lessonId;
                _param.isExperience = false;
                missionFSMComponent.StateName = MissionFSMStates.FSM_STATE_VIDEO_GAME;
                missionFSMComponent.StateParam = _param;

            }
            NormalLoadingWidget.Loaded();
        }

        //继续学习
        private void ContinueStudy()
        {
            CloseStudyReport();
        }

        /// <summary>
        /// reStudyBtn listeners are removed here, like continue and back.
        /// </summary>
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            continueStudyBtn.onClick.RemoveAllListeners();
            back_button.onClick.RemoveAllListeners();
            reStudyBtn.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Shows the main page and moves it to last. Without an origin, completion is reported to
        /// TalkingData and SetTopicsVisible(true) is sent, since iePortrait is true on both
        /// branches. With an origin, the page-specific routine runs. Afterwards the page closes, an
        /// optional review guide is shown, both report pages are destroyed and the lesson is
        /// exited.
        /// </summary>
        private void CloseStudyReport()
        {
            IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", true, "GetSetBoolNotice");
            UIPage page = UIService<UIManager>.Instance.GetView<UIPage>(ViewName.MAINEST_PAGE, false);
            if (page)
            {
                page.IsVisable = true;
                page.SetLast();
            }

            if (mUIFrom.IsNullOrEmpty())//且不从资源详情跳转进来的
            {
                Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnCompleted(_className);
                bool iePortrait = false;
                // Only an experience lesson that is not level two skips the move to the main page;
                // every other case goes through NormalToMainest.
                if (isExperience && curLevel != ProxyEnMissions.LEVEL_TWO)
                {
                    iePortrait = true;
                }
                else
                {
                    iePortrait = true;
                    NormalToMainest();
                }
                if (iePortrait)
                {
                    "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice", null);
                }
            }
            else
            {
                switch (mUIFrom)
                {
                    case ConstUIFrom.LESSON_PAGE:
                        FromLessonPage();
                        break;
                    case ConstUIFrom.MAINEST_PAGE:
                        FromMainestPage();
                        break;
                    default:
                        break;
                }
            }

            Close();
            // The review-lesson guide appears only for a real lesson opened without an origin on a
            // day with a new lesson.
            if (!isExperience && mUIFrom.IsNullOrEmpty() && mProxyEnMissions.IsNewLessonToday)
            {
                GuideNotice _noticeGuide = Pooling<GuideNotice>.From(null);
                _noticeGuide.GuideType = Consts.GUIDE_SHOW;
                _noticeGuide.SetNoticeName(NoticeName.REVIEW_LESSON_GUIDE);
                Singletons<NoticeManager>.Instance.SendNotice(_noticeGuide);
                Pooling<GuideNotice>.To(_noticeGuide, null);
            }

            UIService<UIManager>.Instance.DestroyView<UIPage>(ViewName.STUDY_REPORT_PAGE, false);
            UIService<UIManager>.Instance.DestroyView<UIPage>(ViewName.LESSON_STUDY_REPORT_PAGE, false);
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_SHOW_UI_DESTROY);
            Singletons<GameInstanceManager>.Instance.ExitLesson();

        }

        /// <summary>
        /// Re-enables sliding on the lessons page if it exists and hides the topics.
        /// </summary>
        private void FromLessonPage()
        {
            LessonsPage _Page = UIService<UIManager>.Instance.GetView<LessonsPage>();
            if (_Page != null)
            {
                _Page.AllowSlider();
            }
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null);
        }

        /// <summary>
        /// Requests fresh main-page course and sign-in data. Topics are shown only when the
        /// LearnOverWindow is missing or closed.
        /// </summary>
        private void FromMainestPage()
        {
            NormalLoadingWidget.Loading();
            "RequestMainestCourseAndLearnSignInData".VarEnd<INotice>("Notice", null);

            global::Game.UI.Window.LearnOverWindow _window = UIService<UIManager>.Instance.GetView<global::Game.UI.Window.LearnOverWindow>();
            if (_window == null || !_window.IsOpen)
            {
                "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice", null);
            }
            NormalLoadingWidget.Loaded();
        }

        /// <summary>
        /// Asks the app FSM to move to the main page state on its next transition.
        /// </summary>
        private void NormalToMainest()
        {
            NormalLoadingWidget.Loading();
            "RequestMainestCourseAndLearnSignInData".VarEnd<INotice>("Notice", null);
            AppFSMComponent appComponent = FinessECS.FindComponent<AppFSMComponent>(ComponentNames.APP_FSM);
            appComponent.TransferToNextState = AppFSMStates.FSM_STATE_MAIN_PAGE;
            NormalLoadingWidget.Loaded();
        }
    }

    /// <summary>
    /// Open argument for the report page. Clean resets only UIFrom, so level, word, isExperience
    /// and isSwitch keep their previous values when a pooled instance is reused.
    /// </summary>
    public class StudyReportUIArg : IUIEventArg, IPoolItem
    {
        public int level;
        public string word;
        public bool isExperience = false;
        public bool isSwitch = false;
        /// <summary>
        /// 带不从哪进入过来的参数
        /// </summary>
        public string UIFrom;

        public void Clean()
        {
            UIFrom = string.Empty;
        }

        public void Revert()
        {
            Clean();
        }

        #region IUIEventArg
        /// <summary>
        /// Always returns the study report page name; the setter ignores assigned values.
        /// </summary>
        public virtual string UIName
        {
            get
            {
                return ViewName.STUDY_REPORT_PAGE;
            }

            set
            {

            }
        }

        /// <summary>
        /// Always resolves the fixed "ui_study_report_page" bundle through Consts.GetUIABName; the
        /// setter ignores assigned values.
        /// </summary>
        public virtual string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_study_report_page");
            }

            set
            {
            }
        }

        public System.Action<INotice> LoadedCallBack { get; set; }

        public string UINameOverride { get; set; }
        #endregion
    }
}
