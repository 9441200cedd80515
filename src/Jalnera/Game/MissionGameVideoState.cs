/*
 * Runs the loading phase of a video lesson as a state-machine state, then hands off to the lesson
 * page. InitState reads the lesson parameters, may remap the lesson kind from the word table,
 * records them on the missions proxy, and checks Android camera and audio permissions. Once
 * permission is held, StartVideoLesson builds the video and stage lists and starts a chain of
 * asynchronous loads: videos one by one, game prefabs, game resources, then transfer, report and
 * game UI bundles. Each step schedules the next through GameUpdater.CallLater and advances the
 * shared loading bar. Loaded bundle names are collected in mABNameLoaded, and AllResLoaded opens
 * the lesson page and starts loading further games in the background.
 */
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.SDK;
using UnityEngine;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// State for the video lesson. It keeps the lesson parameters and load progress in fields that
    /// the chained load callbacks below read and update in turn.
    /// </summary>
    public class MissionGameVideoState : FState
    {
        /// <summary>
        /// The four lesson kinds held in level. The number also becomes part of every video file
        /// name, as "_v&lt;level&gt;", so changing a value changes which files are requested.
        /// </summary>
        public const int VIDEO_LESSON_LETTER = 1;
        public const int VIDEO_LESSON_PHONICS = 2;
        public const int VIDEO_LESSON_PICTUREBOOK = 3;
        public const int VIDEO_LESSON_REVIEW = 4;

        private int level;
        /// <summary>
        /// Position in the combined list of lesson videos and common videos; LoadVideo reads it and
        /// VideoLoaded advances it.
        /// </summary>
        private int curLoadIndex;
        private int videoCount;
        /// <summary>
        /// Number of common videos, which LoadVideo loads after all entries of videoNames.
        /// </summary>
        private int commonVideoCount;
        private int totalCount;
        /// <summary>
        /// Denominator of the loading bar: all videos plus resNum fixed non-video load steps.
        /// </summary>
        private int resTotalCount;
        /// <summary>
        /// Ready stage id taken from the first entry of the proxy's StageIDs; passed to the lesson
        /// page and used by InstanceGame to look up the ready id.
        /// </summary>
        private int curVideoGameReadyId;
        private int theme;
        private int picturebookId;
        private List<int> curLevelStages = new List<int>();
        private string currentWord;
        /// <summary>
        /// File-name suffix added to each video name; StartLoad sets it for lesson videos and
        /// LoadVideo replaces it for common videos.
        /// </summary>
        private string videoNameFormat;
        private string[] curWord;
        private LoadingPage loading;
        private ProxyEnMissions mProxyMissions;
        private GameInstanceManager mGameInstanceManager;
        private List<string> videoNames;
        private List<string> commonVideoName;
        /// <summary>
        /// Names of every asset bundle this state has loaded. It is cleared at each StartLoad and
        /// filled by every loaded callback.
        /// </summary>
        private List<string> mABNameLoaded;
        private string videoResName;
        private bool isExperience;
        private int experienceLessonType;

        private ModelConfigBase wordModelBase;

        /// <summary>
        /// Common id of the picture book, read from the picture-book quick-game table; it picks the
        /// suffix of the common videos in a picture-book lesson.
        /// </summary>
        private int pic_common_id;

        private MissionGameVideoStateParam mMissionGameVideoState;
        private NetStatuStudying mNetStatuStudying;
        /// <summary>
        /// Count of non-video load steps finished so far; only SetProgress increments it.
        /// </summary>
        private int loadIndex;
        /// <summary>
        /// Number of non-video steps in the loading bar: 9 for a picture-book lesson and 7
        /// otherwise, set in GetNeedVideoList.
        /// </summary>
        private int resNum;
        private InfoFromLesson mInfoFromLesson;

        /// <summary>
        /// Picture-book UI agent. InstanceGame creates it once and reuses it, and AllResLoaded
        /// passes it to the lesson page.
        /// </summary>
        private IUIAgent mPicturebookUI;

        /// <summary>
        /// Registers this state under the MissionGameVideo state id.
        /// </summary>
        public MissionGameVideoState() : base((int)MissionStateType.MissionGameVideo) { }

        /// <summary>
        /// Runs InitState again with the parameter from the last InitState call. Before the first
        /// InitState it does nothing.
        /// </summary>
        public void ReinitState()
        {
            if (mMissionGameVideoState != null)
            {
                InitState(mMissionGameVideoState);
            }
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);

            // Destroys the picture-lesson page and sends an exit notice, so the library UI frees
            // its memory before the lesson loads its own assets.
            Singletons<CashBackProcess>.Instance.GetInviteeInfo();
            UIService<UIManager>.Instance.DestroyView<UIPage>("PiclessonsPage", true);
            "ExitViewProcess".Var<string>("userOverviews").Var<string>("common").VarEnd<INotice>("Notice", null, false);//清除图书馆的UI 释放内存用
            Singletons<AllLettersData>.Instance.Init();
            // The parameter must be a MissionGameVideoStateParam. Any other type yields null here,
            // and the field reads just below then fail.
            mMissionGameVideoState = param as MissionGameVideoStateParam;
            mProxyMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            mGameInstanceManager = Singletons<GameInstanceManager>.Instance;
            mGameInstanceManager.IsStudying = true;
            mGameInstanceManager.CurLessonStep = 1;
            level = mMissionGameVideoState.level;
            currentWord = mMissionGameVideoState.currentWord;
            isExperience = mMissionGameVideoState.isExperience;
            // The word table is needed both for the phonics remapping below and for experience
            // lesson 2.
            wordModelBase = mProxyMissions.GetTabelModel(Consts.TABLE_EN_WORD);
            loadIndex = 0;
            mProxyMissions.CurLessonStarNum = 0;
            mProxyMissions.IsNewLessonToday = false;
            mProxyMissions.CurStudyWordId = currentWord;
            int cGroupID;
            // The group id is stored only when it parses as an integer; otherwise the previous
            // CurStudyGroupId stays.
            if (int.TryParse(mProxyMissions.GroupID, out cGroupID))
            {
                mProxyMissions.CurStudyGroupId = cGroupID;
            }
            // Only phonics lessons are remapped. The word's word_type can turn the lesson into
            // review or picture book, and point_id becomes the new lesson key.
            if (level == MissionGameVideoState.VIDEO_LESSON_PHONICS && wordModelBase != null)
            {
                int point_id = 0;
                wordModelBase.GetValue(ref point_id, currentWord, "point_id");

                int word_type = 0;
                wordModelBase.GetValue(ref word_type, currentWord, "word_type");

                // Example: a phonics word with word_type 2 and point_id 15 becomes a review lesson
                // with currentWord "15". A word_type of 4 makes a picture-book lesson with
                // picturebookId 15, and currentWord is left unchanged. Any other word_type leaves
                // both values as they were.
                switch (word_type)
                {
                    case 1:
                        level = MissionGameVideoState.VIDEO_LESSON_PHONICS;
                        currentWord = point_id.ToString();
                        break;
                    case 2:
                        level = MissionGameVideoState.VIDEO_LESSON_REVIEW;
                        currentWord = point_id.ToString();
                        break;
                    case 4:
                        level = MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK;
                        picturebookId = point_id;
                        mProxyMissions.CurPicbookLessonID = picturebookId;
                        break;
                }
            }

            // Experience lessons write their mission data on the proxy through ExperienceLesson.
            // Regular lessons instead create the study-status checker and run its loading check.
            if (isExperience)
            {
                experienceLessonType = mMissionGameVideoState.experienceLessonType;
                ExperienceLesson(experienceLessonType);
            }
            else
            {
                mNetStatuStudying = new NetStatuStudying();
                mNetStatuStudying.CheckingLoadingExeption();
            }

            // A picture-book lesson gets its common id from the quick-game table and uses theme 0.
            // Every other lesson needs currentWord to parse as an integer, because the letter
            // theme is looked up by that number.
            if (level == VIDEO_LESSON_PICTUREBOOK)
            {
                mProxyMissions.GetTabelModel(Consts.TABLE_PICTUREBOOK_QUICK_GAME).GetValue(ref pic_common_id, picturebookId.ToString(), "common_id");
                theme = 0;
            }
            else
            {
                theme = mProxyMissions.GetLetterTheme(int.Parse(currentWord));
                mProxyMissions.CurLessonTheme = theme;
            }

            // The maximum star count depends on the lesson kind and, for picture books, on the
            // book id. Both were settled by the remapping above.
            mProxyMissions.CurLessonTotalStar = mProxyMissions.GetLessonMaxStarNum(level, picturebookId);
            mProxyMissions.CurLessonType = level;

            //测试代码
            Singletons<TesterApp>.Instance.TestVideoGameData(ref level, ref currentWord, ref curWord);
            Singletons<Tester>.Instance.Log(-1, "log: Video Game start " + currentWord);

            // Loading starts only from here, once the permission check passes or is granted.
            CheckPermissions();
        }

        /// <summary>
        /// The order matters. The loading page must exist before the lists are built, and the video
        /// and stage lists must be filled before StartLoad reads their counts.
        /// </summary>
        private void StartVideoLesson()
        {
            mGameInstanceManager.IsAllResLoaded = false;
            InitLoading();
            GetNeedVideoList();
            GetVideoGameStageList();
            StartLoad();
        }

        /// <summary>
        /// Resets the video cursor and the bundle list, sets the lesson-video suffix, and starts
        /// the first video load.
        /// </summary>
        private void StartLoad()
        {
            curLoadIndex = 0;
            if (level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
            {
                // Example: level 3 with picturebookId 12 gives "_v3_12.mp4". Level 2 with
                // currentWord "15" gives "_v2_15.mp4" in the branch below.
                videoNameFormat = "_v" + level + "_" + picturebookId + ".mp4";
            }
            else
            {
                videoNameFormat = "_v" + level + "_" + currentWord + ".mp4";
            }

            // The list is reused across restarts, so a second StartLoad drops the names from an
            // earlier load.
            if (mABNameLoaded == null)
            {
                mABNameLoaded = new List<string>();
            }
            else
            {
                mABNameLoaded.Clear();
            }

            // The argument only fills the int parameter that LoadVideo takes when it is scheduled
            // through CallLater.
            LoadVideo(0);
        }

        /// <summary>
        /// The loading page is obtained by sending a pooled notice and reading back its Value. The
        /// value must be read before the notice goes back to the pool.
        /// </summary>
        private void InitLoading()
        {
            CommonValueNotice<LoadingPage> notice = Pooling<CommonValueNotice<LoadingPage>>.From(null);
            notice.Send(Consts.NOTICE_VIDEO_GAME_LOADING, false);
            loading = notice.Value;
            Pooling<CommonValueNotice<LoadingPage>>.To(notice, null);
            // Hands AllResLoaded to the loading page as its completion callback.
            loading.StartLoading(AllResLoaded);
        }

        /// <summary>
        /// Builds the lesson-video and common-video name lists from the proxy's GameType and the
        /// lesson level. It then derives the counts the loading bar uses.
        /// </summary>
        private void GetNeedVideoList()
        {
            videoNames = new List<string>();
            commonVideoName = new List<string>();

            // Game types without a case here leave both lists empty. A total of zero makes
            // LoadVideo skip straight to game or song loading.
            switch (mProxyMissions.GameType)
            {
                case 5:
                    switch (level)
                    {
                        case MissionGameVideoState.VIDEO_LESSON_LETTER:
                        case MissionGameVideoState.VIDEO_LESSON_PHONICS:
                            videoNames = VideoNameConsts.GetGameVideoNameList(level);
                            break;
                        // A picture-book lesson appends one read-flow video per page, plus the
                        // mistake videos of the questions that exist, to its base list.
                        case MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK:
                            videoNames = VideoNameConsts.GetGameVideoNameList(level);
                            List<string> flowNameList = GetPicbookFlowVideoNameList();
                            if (flowNameList != null)
                            {
                                for (int i = 0; i < flowNameList.Count; i++)
                                {
                                    videoNames.Add(flowNameList[i]);
                                }
                            }
                            flowNameList = GetPicbookAnswerVideoName();
                            if (flowNameList != null)
                            {
                                for (int i = 0; i < flowNameList.Count; i++)
                                {
                                    videoNames.Add(flowNameList[i]);
                                }
                            }
                            break;
                        case MissionGameVideoState.VIDEO_LESSON_REVIEW:
                            // For review lessons, currentWord must be numeric; the false argument
                            // is the ban flag that game type 3 computes below.
                            videoNames = VideoNameConsts.GetReviewVideoNameList(int.Parse(currentWord), false);
                            break;
                    }

                    commonVideoName = VideoNameConsts.GetCommonVideoNameList(level);
                    break;
                case 1:
                    switch (level)
                    {
                        case MissionGameVideoState.VIDEO_LESSON_LETTER:
                        case MissionGameVideoState.VIDEO_LESSON_PHONICS:
                            videoNames.Add(VIDEO_NAME_ID.SC022_children_song_enter);
                            break;
                    }
                    break;
                case 3:
                    // The current game sort of 1 sets the ban flag that is passed to the review
                    // video list.
                    int i_index = mProxyMissions.GetCurGameSort();
                    bool ban_cur = i_index == 1;
                    videoNames = VideoNameConsts.GetReviewVideoNameList(int.Parse(currentWord), ban_cur);
                    Debug.Log("复习课 当前流程 - "+ i_index);
                    commonVideoName = VideoNameConsts.GetCommonVideoNameList(level);
                    break;
                case 6:
                    break;
                case 7:
                    break;
                default:
                    break;
            }

            // Example: 3 lesson videos and 2 common videos in a phonics lesson give totalCount 5,
            // resNum 7 and resTotalCount 12.
            videoCount = videoNames.Count;
            commonVideoCount = commonVideoName.Count;
            totalCount = videoCount + commonVideoCount;
            resNum = level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK ? 9 : 7;
            resTotalCount = totalCount + resNum;
        }

        /// <summary>
        /// Advances the bar after each non-video step. With resNum 7 and resTotalCount 12, the
        /// first call has loadIndex 1, so progress is 6 and the bar shows 12 - 6 = 6 of 12. The
        /// clamp keeps progress below resTotalCount, so the shown value stays at 1 or more.
        /// </summary>
        private void SetProgress()
        {
            loadIndex++;
            int progress = resNum - loadIndex;
            if (progress >= resTotalCount)
            {
                progress = resTotalCount - 1;
            }
            Debug.Log(resNum +"  " +loadIndex);
            loading.SetProgress(resTotalCount,resTotalCount - progress);
        }


        /// <summary>
        /// Builds one read-flow video name per entry of the book's content field. An extra name is
        /// added when the is_read_picname flag is set.
        /// </summary>
        private List<string> GetPicbookFlowVideoNameList()
        {
            List<string> vList = new List<string>();
            ModelConfigBase modelBase = mProxyMissions.GetTabelModel(Consts.TABLE_PICTUREBOOK_QUICK_GAME);
            if (modelBase != null)
            {
                string content = "";
                bool isRead = false;
                modelBase.GetValue(ref content, picturebookId.ToString(), "content");
                modelBase.GetValue(ref isRead, picturebookId.ToString(), "is_read_picname");
                if (!string.IsNullOrEmpty(content))
                {
                    string[] countStr = content.Split(';');
                    int count = countStr.Length;
                    // Example: content "a;b;c" with is_read_picname true gives 4 names, ending in
                    // "_1" to "_4". An empty content gives an empty list.
                    count = isRead ? count + 1 : count;
                    for (int i = 0; i < count; i++)
                    {
                        vList.Add(VIDEO_NAME_ID.SC004_picturebook_read_flow + "_" + (i + 1));
                    }
                }
            }
            return vList;
        }

        /// <summary>
        /// Finds which of questions 1 to 5 the picture book has in the answer table and returns one
        /// mistake video name per question found.
        /// </summary>
        private List<string> GetPicbookAnswerVideoName()
        {
            List<string> vList = new List<string>();
            ModelConfigBase wordModelBase = mProxyMissions.GetTabelModel(Consts.TABLE_PICBOOK_ANSWER);
            List<int> vIdList = new List<int>();
            for (int i = 0; i < 5; i++)
            {

                // The question id is the book id with the question number appended as a digit. For
                // example, book 12 with question 1 gives 121.
                int questionId = int.Parse((picturebookId.ToString()) + (i + 1));

                List<string> questionKeyList = wordModelBase.Source.keys;
                for (int j = 0; j < questionKeyList.Count; j++)
                {
                    // Answer-table keys must be numeric. Dropping the last digit maps key 1213 to
                    // 121, which matches question 1 of book 12. The Contains check adds each
                    // question number only once, however many answers it has.
                    int curId = int.Parse(questionKeyList[j]);
                    int curpId = curId / 10;
                    if (questionId == curpId)
                    {
                        if (!vIdList.Contains(i + 1))
                        {
                            vIdList.Add(i + 1);
                        }
                    }
                }
            }

            // Question numbers are visited in ascending order, so the video names keep question
            // order.
            for (int i = 0; i < vIdList.Count; i++)
            {
                switch (vIdList[i])
                {
                    case 1:
                        vList.Add(VIDEO_NAME_ID.SC011_picturebook_book_questions_1_mistake_2);
                        break;
                    case 2:
                        vList.Add(VIDEO_NAME_ID.SC014_picturebook_book_questions_2_mistake_2);
                        break;
                    case 3:
                        vList.Add(VIDEO_NAME_ID.SC017_picturebook_book_questions_3_mistake_2);
                        break;
                    case 4:
                        vList.Add(VIDEO_NAME_ID.SC020_picturebook_book_questions_4_mistake_2);
                        break;
                    case 5:
                        vList.Add(VIDEO_NAME_ID.SC023_picturebook_book_questions_5_mistake_2);
                        break;
                }
            }
            return vList;
        }


        /// <summary>
        /// Gets every stage id for the level. For a picture-book lesson, it keeps only the type-7
        /// stages that belong to this book.
        /// </summary>
        private void GetVideoGameStageList()
        {
            curLevelStages = mProxyMissions.GetAllStageIds(level);
            // The proxy's StageIDs must hold at least one numeric entry; its first entry is the
            // ready stage.
            int stageReadyId = int.Parse(mProxyMissions.StageIDs[0]);
            curVideoGameReadyId = stageReadyId;
            if (level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
            {
                List<int> tempStageList = new List<int>();
                int tempIndex;
                for (int i = 0; i < curLevelStages.Count; i++)
                {
                    tempIndex = curLevelStages[i];
                    // The type is the stage id divided by 100000. Example: stage 700012 has type 7
                    // and remainder 12, so it is kept only when picturebookId is 12. Stages of any
                    // other type are always kept.
                    if (tempIndex / 100000 == 7)
                    {
                        if (tempIndex % 100000 == picturebookId)
                        {
                            tempStageList.Add(tempIndex);
                        }
                    }
                    else
                    {
                        tempStageList.Add(tempIndex);
                    }
                }
                curLevelStages = tempStageList;
            }
        }

        //逐个加载视频
        private void LoadVideo(int time)
        {
            // The bar shows the one-based number of the video being loaded, out of resTotalCount.
            int resIndex = curLoadIndex + 1;
            loading.SetProgress(resTotalCount, resIndex);
            // With no videos at all, loading goes straight to the children's song for game type 7,
            // or to game prefabs otherwise.
            if (totalCount <= 0)
            {
                if (mProxyMissions.GameType == 7)
                {
                    ChildrenSongLoad(0);
                }
                else
                {
                    LoadGame(0);
                }
                return;
            }

            // One auto-releasing loader per video. VideoLoaded removes its handler and schedules
            // the next call, so the videos load strictly one after another.
            SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
            loader.OnLoaded += VideoLoaded;

            // Indexes past the lesson videos address the common videos, which take the suffix
            // shown below.
            if (curLoadIndex > videoCount - 1)
            {
                if (level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
                {
                    videoNameFormat = "_v" + level + "_" + pic_common_id + ".mp4";
                }
                else if (level == MissionGameVideoState.VIDEO_LESSON_REVIEW)
                {
                    videoNameFormat = "_v" + level + ".mp4";
                }
                else
                {
                    videoNameFormat = "_v" + level + "_" + theme + ".mp4";
                }
                // Common videos are taken from the end of their list. Example: with 3 lesson
                // videos and 2 common ones, index 3 reads commonVideoName[1] and index 4 reads
                // commonVideoName[0]. A picture-book lesson ends the names with "_v3_<common
                // id>.mp4", a review lesson with "_v4.mp4", and other lessons with
                // "_v<level>_<theme>.mp4".
                videoResName = (commonVideoName[totalCount - curLoadIndex - 1]) + videoNameFormat;
            }
            else
            {
                videoResName = (videoNames[curLoadIndex]) + videoNameFormat;
            }
            Singletons<Tester>.Instance.Log(31, curLoadIndex < videoNames.Count, resIndex.ToString(), totalCount.ToString(), videoResName);
            // The video is streamed by its resource name with no bundle name, and the load starts
            // at once.
            loader.AddSteamUpdate(string.Empty, videoResName, isStartLoad: true);
        }

        /// <summary>
        /// Records the loaded bundles with the game manager and in mABNameLoaded. It then either
        /// schedules the next video or, after the last one, schedules the next stage.
        /// </summary>
        private void VideoLoaded(SimpleLoader loader)
        {
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= VideoLoaded;
            // The last index is totalCount - 1. Until it is reached, the cursor advances and
            // LoadVideo runs again on a later update.
            if (curLoadIndex != totalCount - 1)
            {
                curLoadIndex++;
                Singletons<GameUpdater>.Instance.CallLater(LoadVideo);
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "视频加载完毕");
                if (mProxyMissions.GameType == 7)
                {
                    Singletons<GameUpdater>.Instance.CallLater(ChildrenSongLoad);
                }
                else
                {
                    Singletons<GameUpdater>.Instance.CallLater(LoadGame);
                }
            }
            Singletons<Tester>.Instance.Log(32, curLoadIndex.ToString(), totalCount.ToString());
        }

        //加载游戏
        private void LoadGame(int time)
        {
            // Collects the stages whose prefabs should be built. Which type prefix is kept depends
            // on GameType and, for game type 1, on whether the lesson is a picture book; other
            // game types keep none.
            Singletons<Tester>.Instance.Log(-1, "游戏开始加载");
            KeyValueList<int, bool> tempGameStageList = new KeyValueList<int, bool>();
            int tempStageId;
            for (int i = 0; i < curLevelStages.Count; i++)
            {
                tempStageId = curLevelStages[i];
                int gameTypeId = tempStageId / 100000;
                switch (mProxyMissions.GameType)
                {
                    case 1:
                        if (level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
                        {
                            if (gameTypeId == 7)//绘本
                            {
                                tempGameStageList.Put(tempStageId, false);
                            }
                        }
                        else
                        {
                            if (gameTypeId == 1)//词汇游戏
                            {
                                tempGameStageList.Put(tempStageId, false);
                            }
                        }
                        break;
                    case 3:
                    case 5:
                        if (gameTypeId != 5)
                        {
                            continue;
                        }
                        tempGameStageList.Put(tempStageId, false);
                        break;
                    case 6:
                        continue;
                    case 7:
                        continue;
                    default:
                        continue;
                }
            }

            // The ready stage from StageIDs is always added, so at least one prefab is built even
            // when the filter keeps nothing.
            tempStageId = int.Parse(mProxyMissions.StageIDs[0]);
            if (!tempGameStageList.IsContainsKey(tempStageId))
            {
                tempGameStageList.Put(tempStageId, false);
            }
            // GameLoaded continues the chain once the prefabs exist.
            mGameInstanceManager.InstanceGamePrefab(tempGameStageList, Vector3.zero, GameLoaded, false);
        }

        /// <summary>
        /// Counts the prefab step on the bar. Picture-book lessons go on to their scene bundle; the
        /// other three lesson kinds go on to game resources.
        /// </summary>
        private void GameLoaded()
        {
            Singletons<Tester>.Instance.Log(-1, "游戏加载完毕");
            SetProgress();
            switch (level)
            {
                case MissionGameVideoState.VIDEO_LESSON_LETTER:
                case MissionGameVideoState.VIDEO_LESSON_PHONICS:
                case MissionGameVideoState.VIDEO_LESSON_REVIEW:
                    Singletons<GameUpdater>.Instance.CallLater(LoadGameRes);
                    break;
                case MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK:
                    Singletons<GameUpdater>.Instance.CallLater(LoadPicturebook);
                    break;
            }
        }

        //加载绘本场景
        private void LoadPicturebook(int obj)
        {
            // Loads the picture-lesson page bundle. PicturebookLoaded continues from there.
            SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
            loader.OnLoaded += PicturebookLoaded;
            CreateNamesForUpdate(ConstantsUI.UI_PICTURE_BOOK_LESSONS_PAGE, out string abName, out string dynamicLoadName);
            loader.AddABUpdate(abName, dynamicLoadName, isStartLoad: true, isLoadAlway: true);
        }
        /// <summary>
        /// Derives the bundle name and the dynamic-load name that the loaders expect from one UI
        /// key.
        /// </summary>
        private void CreateNamesForUpdate(string key, out string abName, out string dynamicLoadName)
        {
            abName = key.GetUIABName(true);
            dynamicLoadName = key.TailWithDotAB();
        }
        /// <summary>
        /// Queues and starts a bundle load for a UI key, creating an auto-releasing loader when
        /// none is given. A null onLoaded adds no handler.
        /// </summary>
        private void CreatAssetUpdate(SimpleLoader loader, string loadKey, System.Action<SimpleLoader> onLoaded = null)
        {
            if (loader == null)
            {
                loader = new SimpleLoader() { IsAutoRelease = true };
            }
            CreateNamesForUpdate(loadKey, out string abName, out string dynamicLoadName);
            loader.OnLoaded += onLoaded;
            loader.AddABUpdate(abName, dynamicLoadName, isStartLoad: true, isLoadAlway: true);
        }

        /// <summary>
        /// Marks the page bundles for unloading with the current lesson step, advances the bar,
        /// records them, and schedules the book's card resources.
        /// </summary>
        private void PicturebookLoaded(SimpleLoader loader)
        {
            mGameInstanceManager.AddCurNeedUnLoadRes(loader.LoadedABNames, mGameInstanceManager.CurLessonStep);
            SetProgress();
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= PicturebookLoaded;
            Singletons<GameUpdater>.Instance.CallLater(LoadPicturebookRes);
        }

        /// <summary>
        /// Loads the book's card resource bundle and the picture-book card UI bundle on one loader.
        /// The first is queued without starting, and the second call starts the load, so one
        /// callback covers both.
        /// </summary>
        private void LoadPicturebookRes(int obj)
        {
            SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
            loader.OnLoaded += PictureBookResLoaded;
            // Example: picturebookId 12 gives "pb_res_12.ab" under "picbook_card_res/".
            string pb_res_name = string.Concat("pb_res_", picturebookId, ".ab");

            string path = "picbook_card_res/" + pb_res_name;
            loader.AddABUpdate(path, pb_res_name, isStartLoad: false, isLoadAlway: true);
            loader.AddABUpdate(ConstantsUI.UI_PICTURE_BOOK_CARD.GetUIABName(true), ConstantsUI.UI_PICTURE_BOOK_CARD.TailWithDotAB(),
                isStartLoad: true, isLoadAlway: true);
        }

        /// <summary>
        /// Handles the card bundles like PicturebookLoaded, then moves on to the picture-book game
        /// resources.
        /// </summary>
        private void PictureBookResLoaded(SimpleLoader loader)
        {
            mGameInstanceManager.AddCurNeedUnLoadRes(loader.LoadedABNames, mGameInstanceManager.CurLessonStep);
            SetProgress();
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= PictureBookResLoaded;
            Singletons<GameUpdater>.Instance.CallLater(LoadPicGameRes);
        }

        //加载绘本资源
        private void LoadPicGameRes(int time)
        {
            // Game resources for a picture book are loaded by book id, and GameResLoaded continues
            // from there.
            Singletons<Tester>.Instance.Log(-1, "绘本游戏资源开始加载");
            mGameInstanceManager.LoadPicGameRes(picturebookId.ToString(), GameResLoaded);
        }

        //加载游戏资源
        private void LoadGameRes(int time)
        {
            // This runs only for levels 1, 2 and 4, so the word-specific branch is taken only for
            // phonics lessons of game type 5. Every other case loads the general game resources.
            Singletons<Tester>.Instance.Log(-1, "游戏资源开始加载");
            if (mProxyMissions.GameType == 5 && level != MissionGameVideoState.VIDEO_LESSON_LETTER
                                                          && level != MissionGameVideoState.VIDEO_LESSON_REVIEW)
            {
                mGameInstanceManager.LoadGameRes(currentWord, GameResLoaded);
            }
            else
            {
                mGameInstanceManager.LoadGameRes(false, GameResLoaded, false);
            }

        }
        /// <summary>
        /// A picture-book lesson skips the word_test resources and goes straight to the transfer
        /// UI.
        /// </summary>
        private void GameResLoaded()
        {
            Singletons<Tester>.Instance.Log(-1, "游戏资源加载完毕");
            SetProgress();
            if (level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
            {
                Singletons<GameUpdater>.Instance.CallLater(TransferUILoad);
            }
            else
            {
                Singletons<GameUpdater>.Instance.CallLater(LoadGameTestRes);
            }
        }

        //加载word_test资源
        private void LoadGameTestRes(int time)
        {
            // Same choice as LoadGameRes, but the true argument requests the word_test resources.
            Singletons<Tester>.Instance.Log(-1, "word_test开始加载");
            if (mProxyMissions.GameType == 5 && level != MissionGameVideoState.VIDEO_LESSON_LETTER
                                                          && level != MissionGameVideoState.VIDEO_LESSON_REVIEW)
            {
                mGameInstanceManager.LoadGameRes(currentWord, GameTestResLoaded, true);
            }
            else
            {
                mGameInstanceManager.LoadGameRes(false, GameTestResLoaded, true);
            }
        }

        /// <summary>
        /// Counts the word_test step and continues with the transfer UI.
        /// </summary>
        private void GameTestResLoaded()
        {
            Singletons<Tester>.Instance.Log(-1, "word_test资源加载完毕");
            SetProgress();
            Singletons<GameUpdater>.Instance.CallLater(TransferUILoad);
        }

        //加载过场动画UI
        private void TransferUILoad(int time)
        {
            // The transfer page bundle loaded here is read again in VideoGameUILoaded for its
            // "ShowFromMask" prefab, so this step must come first.
            Singletons<Tester>.Instance.Log(-1, "过场UI开始加载");
            SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
            loader.OnLoaded += TransferUILoaded;
            loader.AddABUpdate(ConstantsUI.UI_TRANSFER_PAGE.GetUIABName(true), ConstantsUI.UI_TRANSFER_PAGE.TailWithDotAB(),
                isStartLoad: true, isLoadAlway: true);
        }

        /// <summary>
        /// Records the transfer UI bundles, advances the bar and schedules the report UI.
        /// </summary>
        private void TransferUILoaded(SimpleLoader loader)
        {
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= TransferUILoaded;
            SetProgress();
            Singletons<GameUpdater>.Instance.CallLater(ReportUILoad);
        }

        /// <summary>
        /// Loads the study-report page bundle; ReportUILoaded continues with the game component UI.
        /// </summary>
        private void ReportUILoad(int time)
        {
            Singletons<Tester>.Instance.Log(-1, "学习报告UI开始加载");
            SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
            loader.OnLoaded += ReportUILoaded;
            loader.AddABUpdate(ConstantsUI.UI_STUDY_REPORT_PAGE.GetUIABName(true), ConstantsUI.UI_STUDY_REPORT_PAGE.TailWithDotAB(),
                isStartLoad: true, isLoadAlway: true);
        }

        /// <summary>
        /// Records the report UI bundles, advances the bar, and schedules the game component widget
        /// load.
        /// </summary>
        private void ReportUILoaded(SimpleLoader loader)
        {
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= TransferUILoaded;
            SetProgress();
            Singletons<GameUpdater>.Instance.CallLater(GameComponentUILoad);
        }

        //加载儿歌
        private void ChildrenSongLoad(int t)
        {
            // Asks for the children's song assets by emitting a lesson-info notice that carries
            // currentWord and ChildrenSongLoaded as the completion callback.
            Debug.Log("开始加载儿歌资源");
            mInfoFromLesson = new InfoFromLesson();
            mInfoFromLesson.LessonId = currentWord;
            mInfoFromLesson.FromLessonInvoke = ChildrenSongLoaded;
            IOCExtensions.Emit<InfoFromLesson>("StartAssetLoadedFromLesson", mInfoFromLesson, "GetInfoFromLessonNotice", "");
        }

        //儿歌加载完毕
        private void ChildrenSongLoaded()
        {
            // Clears the request object. Game type 7 continues with the UI chain; otherwise the
            // song was the last background step, and all resources are flagged as loaded.
            Debug.Log("儿歌资源加载完毕");
            mInfoFromLesson = null;
            if(mProxyMissions.GameType == 7)
            {
                Singletons<GameUpdater>.Instance.CallLater(TransferUILoad);
            }
            else
            {
                Debug.Log("资源加载完毕");
                mGameInstanceManager.IsAllResLoaded = true;
            }

        }

        //加载游戏UI
        private void GameComponentUILoad(int time)
        {
            // Loads the shared game UI component widget bundle.
            Singletons<Tester>.Instance.Log(-1, "GameComponent开始加载");
            CreatAssetUpdate(null, "ui_game_ui_component_widget", GameComponentUILoaded);
        }

        /// <summary>
        /// Review lessons load their extra UI before the main video-game page; the other lessons go
        /// straight to the page.
        /// </summary>
        private void GameComponentUILoaded(SimpleLoader loader)
        {
            SetProgress();
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= VideoGameUILoaded;
            if (level == MissionGameVideoState.VIDEO_LESSON_REVIEW)
            {
                Singletons<GameUpdater>.Instance.CallLater(ReviewVideoGameUILoad);
            }
            else
            {
                Singletons<GameUpdater>.Instance.CallLater(VideoGameUILoad);
            }
        }

        //复习课UI
        private void ReviewVideoGameUILoad(int time)
        {
            // Loads the review lesson UI bundle; ReviewUILoaded then moves on to the main page.
            Singletons<Tester>.Instance.Log(-1, "复习课UI开始加载");
            CreatAssetUpdate(null, ConstantsUI.UI_VIDEO_GAME3, ReviewUILoaded);
        }

        /// <summary>
        /// Moves on without recording the review bundle names or advancing the bar.
        /// </summary>
        private void ReviewUILoaded(SimpleLoader loader)
        {
            Singletons<Tester>.Instance.Log(-1, "复习课UI加载完毕");
            Singletons<GameUpdater>.Instance.CallLater(VideoGameUILoad);
        }

        //视频游戏UI
        private void VideoGameUILoad(int time)
        {
            // Loads the main video-game page bundle, the last UI step of the foreground chain.
            Singletons<Tester>.Instance.Log(-1, "视频游戏主体UI开始加载");
            CreatAssetUpdate(null, "ui_video_game_page", VideoGameUILoaded);
        }

        /// <summary>
        /// Records the page bundles and fills the bar completely. It then places the transfer mask
        /// under the UI root and instantiates the first game.
        /// </summary>
        private void VideoGameUILoaded(SimpleLoader loader)
        {
            mGameInstanceManager.AddRes(loader.LoadedABNames);
            SimpleLoader.CollectLoadedABName(ref loader, ref mABNameLoaded);
            loader.OnLoaded -= VideoGameUILoaded;

            Singletons<Tester>.Instance.Log(-1, "UI加载完毕");
            loading.SetProgress(resTotalCount,resTotalCount);

            string transName = ConstantsUI.UI_TRANSFER_PAGE.GetUIABName(true);
            // Reads the transfer bundle by name, which requires TransferUILoad to have completed
            // earlier in the chain.
            GameObject in_showProgress = Singletons<AssetBundlesManager>.Instance.GetAB(ref transName).LoadAsset<GameObject>("ShowFromMask");
            GameObject.Instantiate(in_showProgress, UIService<UIManager>.Instance.UIRootTransform);
            InstanceGame(null);
        }

        /// <summary>
        /// Completion callback given to the loading page. It opens the lesson page with the lesson
        /// settings gathered during InitState and loading, then starts the background game load.
        /// </summary>
        private void AllResLoaded()
        {
            Singletons<Tester>.Instance.Log(-1, "open video game page, ab name list count is " + mABNameLoaded.Count);
            VideoGamePageParam param = new VideoGamePageParam();
            param.level = level;
            param.currentWord = currentWord;
            param.curVideoGameReadyId = curVideoGameReadyId;
            param.isExperience = isExperience;
            param.mPicturebookUI = mPicturebookUI;
            param.picturebookId = picturebookId;
            UIService<UIManager>.Instance.OpenUI(this, param);
            //后台加载普通类游戏
            VideoLessonLoadGame();
        }

        /// <summary>
        /// Handler registered in VideoLessonLoadGame for the common asset load-failed notice; it
        /// only logs.
        /// </summary>
        void AssetsLoadFailed(ref INotice param)
        {
            Debug.Log("[COMMON_ASSETS_LOAD_FAILED] 资源加载失败!");
        }


        /// <summary>
        /// Handler for the common asset load-end notice; it only logs.
        /// </summary>
        void AssetsLoadEnd(ref INotice param)
        {
            Debug.Log("[COMMON_ASSETS_LOAD_END] 资源加载完毕!");
        }
        /// <summary>
        /// Registers the common asset notices and asks the normal loading screen to stay hidden. It
        /// then loads, in the background, the game prefabs the lesson did not load in the
        /// foreground.
        /// </summary>
        private void VideoLessonLoadGame()//加载普通游戏
        {
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_FAILED, AssetsLoadFailed);
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_END, AssetsLoadEnd);
            IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", false, "GetSetBoolNotice", "");

            if (mProxyMissions.GameType == 5 || mProxyMissions.GameType == 3)
            {
                Singletons<Tester>.Instance.Log(-1, "普通游戏开始后台加载");
                KeyValueList<int, bool> tempGameStageList = new KeyValueList<int, bool>();
                int tempStageId;
                // Example: game type 3 keeps stages of type 3, game type 5 keeps type 1, and a
                // picture-book lesson keeps type 7 whatever the game type.
                int type = mProxyMissions.GameType == 3 ? 3 : 1;
                if (level == MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
                {
                    type = 7;
                }

                for (int i = 0; i < curLevelStages.Count; i++)
                {
                    tempStageId = curLevelStages[i];
                    int gameTypeId = tempStageId / 100000;
                    if (gameTypeId == type)
                    {
                        UnityEngine.Debug.Log("游戏准备加载:" + tempStageId);
                        tempGameStageList.Put(tempStageId, false);
                    }
                }
                mGameInstanceManager.InstanceGamePrefab(tempGameStageList, Vector3.zero, VideoLessonGameLoaded, false);
            }
            else
            {
                // Outside game types 3 and 5, a phonics lesson of game type 1 still needs its
                // children's song. Every other case is finished here.
                if (mProxyMissions.GameType == 1 && level == MissionGameVideoState.VIDEO_LESSON_PHONICS)
                {
                    Singletons<GameUpdater>.Instance.CallLater(ChildrenSongLoad);
                }
                else
                {
                    Debug.Log("资源加载完毕");
                    mGameInstanceManager.IsAllResLoaded = true;
                }
            }
        }

        /// <summary>
        /// Picture-book lessons end the background chain here without setting IsAllResLoaded. The
        /// other lessons go on to load game resources.
        /// </summary>
        private void VideoLessonGameLoaded()//加载普通游戏
        {
            //完毕后，回调
            Debug.Log("普通游戏后台加载完毕");
            if (level != MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK)
            {
                Singletons<GameUpdater>.Instance.CallLater(VideoLessonLoadGameRes);
            }
        }

        /// <summary>
        /// Background load of the general game resources for the prefabs built in
        /// VideoLessonLoadGame.
        /// </summary>
        private void VideoLessonLoadGameRes(int time)
        {
            Singletons<Tester>.Instance.Log(-1, "后台游戏资源开始加载");
            mGameInstanceManager.LoadGameRes(false, VideoLessonGameResLoaded, false);
        }
        private void VideoLessonGameResLoaded()
        {
            Singletons<Tester>.Instance.Log(-1, "后台游戏资源加载完毕");
            Singletons<GameUpdater>.Instance.CallLater(VideoLessonLoadGameTestRes);
        }

        /// <summary>
        /// Background load of the word_test resources, as in LoadGameTestRes but always the general
        /// variant.
        /// </summary>
        private void VideoLessonLoadGameTestRes(int time)
        {
            Singletons<Tester>.Instance.Log(-1, "后台word_test开始加载");
            mGameInstanceManager.LoadGameRes(false, VideoLessonGameTestResLoaded, true);
        }
        /// <summary>
        /// Phonics lessons still load the children's song, which then sets IsAllResLoaded. Other
        /// lessons set it now.
        /// </summary>
        private void VideoLessonGameTestResLoaded()
        {
            Singletons<Tester>.Instance.Log(-1, "后台word_test资源加载完毕");
            if (level == MissionGameVideoState.VIDEO_LESSON_PHONICS)
            {
                Singletons<GameUpdater>.Instance.CallLater(ChildrenSongLoad);
            }
            else
            {
                Debug.Log("资源加载完毕");
                mGameInstanceManager.IsAllResLoaded = true;
            }
        }

        /// <summary>
        /// Creates the first game once the UI is ready. The callback is passed through to the game
        /// manager; VideoGameUILoaded calls this with null.
        /// </summary>
        private void InstanceGame(System.Action callback)
        {
            // Review lessons start their ready game directly, whatever the game type.
            if (level == MissionGameVideoState.VIDEO_LESSON_REVIEW)//复习课直接加载，不需要绘本和流程的游戏准备
            {
                int readyId = mProxyMissions.MissionDataOperater.GetReadyId(curVideoGameReadyId.ToString());
                mGameInstanceManager.InstanceGame(readyId, false, 0, callback, isExperience);
                return;
            }

            // Outside game type 5, only review lessons start a game here.
            if (mProxyMissions.GameType == 5)
            {
                switch (level)
                {
                    case MissionGameVideoState.VIDEO_LESSON_LETTER:
                    case MissionGameVideoState.VIDEO_LESSON_PHONICS:

                        int readyId = mProxyMissions.MissionDataOperater.GetReadyId(curVideoGameReadyId.ToString());
                        mGameInstanceManager.InstanceGame(readyId, false, 0, callback, isExperience);
                        break;
                    case MissionGameVideoState.VIDEO_LESSON_PICTUREBOOK:
                        // The picture-book agent is created once and kept in mPicturebookUI. Later
                        // calls only reopen it hidden and mark it valid.
                        if (mPicturebookUI == null)
                        {
                            mPicturebookUI = FinessECS.GetUIAgent<PartsUIAgent>(
                              "PiclessonsPage", SystemConstant.UISYSTEM);
                            mPicturebookUI.ABName = ConstantsUI.UI_PICTURE_BOOK_LESSONS_PAGE.GetUIABName(true);
                        }
                        mPicturebookUI.IsOpen = true;
                        mPicturebookUI.IsViewVisible = false;
                        ((IVaildabel)mPicturebookUI).Vaild = true;

                        // Book data must be initialised before the create-picture-book notice
                        // fires on a later update.
                        Singletons<PicturebookData>.Instance.Init(picturebookId);
                        Singletons<GameUpdater>.Instance.CallLater(CreatePictureBook);
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the create-picture-book notice with the book id through a pooled notice, which
        /// goes back to the pool after the call.
        /// </summary>
        private void CreatePictureBook(int f)
        {
            if (level == VIDEO_LESSON_PICTUREBOOK)
            {
                CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From(null);
                notice.Call(Consts.NOTICE_GAME_CREATE_PICBOOK, picturebookId);
                Pooling<CommonValueNotice<int>>.To(notice, null);
            }
        }

        /// <summary>
        /// 检查是否请求过权限（安卓）
        /// </summary>
        void CheckPermissions()
        {
            // When no native SDK is available the method returns, and the lesson is not started
            // from here.
            var nativeSDK = Singletons<SDKManager>.Instance.GetSDK<INativeSDK>();
            if (nativeSDK == null) return;
            // If either camera or audio permission is missing, both are requested, and
            // PermissionRequested decides whether loading starts.
            if (!nativeSDK.HasPermisison(PermissionRequestCode.CAMERA)
                || !nativeSDK.HasPermisison(PermissionRequestCode.RECORD_AUDIO))
            {
                Debug.Log("ANDROID 权限请求");
                nativeSDK.RequestPermission(PermissionRequested, new PermissionRequestCode[] { PermissionRequestCode.CAMERA, PermissionRequestCode.RECORD_AUDIO });
                return;
            }
            StartVideoLesson();
        }

        /// <summary>
        /// Parses the native permission result. It starts the lesson only when both camera and
        /// audio permissions are granted; otherwise it opens the permission-denied widget and waits
        /// for a re-request notice.
        /// </summary>
        void PermissionRequested(string s)
        {
            Debug.Log($"请求权限回调 : {s}");
            var cameraGranted = false;
            var recordAudioGranted = false;
            var json = JSONObject.Create(s, -2, false, false);

            // The grants are read only from a message tagged "permission_result". Any other
            // message counts as denied.
            if (json != null && json["tag"].str == "permission_result")
            {
                var grantResultJson = json["grant_result"];
                if (grantResultJson != null)
                {
                    cameraGranted = GetPermissionResult(grantResultJson, "android.permission.CAMERA");
                    recordAudioGranted = GetPermissionResult(grantResultJson, "android.permission.RECORD_AUDIO");
                    GetPermissionResult(grantResultJson, "android.permission.READ_EXTERNAL_STORAGE");
                }
            }
            if (cameraGranted && recordAudioGranted)
            {
                StartVideoLesson();
            }
            else
            {
                // ReRequest unregisters itself before checking again, so each denied round adds
                // only one handler.
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_REQUEST_PERMISSION, ReRequest);
                IUIAgent window = FinessECS.GetUIAgent<PartsUIAgent>(
                    ViewConstant.PermissionDeniedWidget, SystemConstant.UISYSTEM);
                window.ABName = ConstantsUI.UI_PERMISSION_DENIED_WIDGET.GetUIABName(true);
                window.IsOpen = true;
                ((IVaildabel)window).Vaild = true;
            }
        }

        /// <summary>
        /// A permission counts as granted only when its entry is a number equal to 0, the Android
        /// granted code. A missing or non-numeric entry counts as denied.
        /// </summary>
        private bool GetPermissionResult(JSONObject grantResult, string key)
        {
            var success = false;
            var granted = grantResult[key];
            if (granted != null && granted.type == JSONObject.Type.NUMBER)
            {
                success = ((int)granted.f) == 0;
            }
            return success;
        }

        /// <summary>
        /// Runs the permission check again when the denied widget sends its request notice.
        /// </summary>
        private void ReRequest(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_REQUEST_PERMISSION, ReRequest);
            CheckPermissions();
        }

        /// <summary>
        /// Writes the proxy mission data for an experience lesson of kind 1 to 4. It returns early
        /// when the experience lesson table is missing; other kinds write nothing.
        /// </summary>
        public void ExperienceLesson(int lesson)
        {
            ModelConfigBase experienceLessonModelBase = mProxyMissions.GetTabelModel(Consts.TABLE_VIDEOGAMA);
            if (experienceLessonModelBase == null)
            {
                return;
            }
            string wordId = "";
            int readyId = 0;
            // currentWord must be a numeric letter id here, since the letter data supplies the
            // ready ids for kinds 1 and 2.
            LetterData cLetterData = Singletons<AllLettersData>.Instance.GetLetterData(int.Parse(currentWord));
            switch (lesson)
            {
                case 1:
                    readyId = cLetterData.groupId_lv1;
                    // The table value for kind 1 is replaced on the next line, so the lesson word
                    // is always currentWord.
                    experienceLessonModelBase.GetValue(ref wordId, "1", "experience_lesson");
                    wordId = currentWord;
                    mGameInstanceManager.SetProxyEnMissionData(1, readyId.ToString(), "5001", 5, "500001", wordId);
                    break;
                case 2:
                    readyId = cLetterData.groupId_lv2;
                    experienceLessonModelBase.GetValue(ref wordId, "2", "experience_lesson");
                    JSONObject josModel = wordModelBase.Source;
                    // Scans the word table for level-2 entries of word_type 1 whose point_id is
                    // this letter. The last match wins; with none, the table's experience value
                    // stays.
                    for (int i = 0; i < josModel.Count; i++)
                    {
                        JSONObject jsoItem = josModel[i];
                        if ((int)jsoItem["level"].f == 2 && (int)jsoItem["point_id"].f == int.Parse(currentWord)
                        && (int)jsoItem["word_type"].f == 1)
                        {
                            wordId = ((int)jsoItem["id"].f).ToString();
                        }
                    }
                    mGameInstanceManager.SetProxyEnMissionData(2, readyId.ToString(), "5002", 5, "500002", wordId);
                    break;
                case 3:
                    experienceLessonModelBase.GetValue(ref wordId, "3", "experience_lesson");
                    // Kind 3 uses ready id "0" and takes its word from the experience table.
                    mGameInstanceManager.SetProxyEnMissionData(2, "0", "5003", 5, "500003", wordId);
                    break;
                case 4:
                    // Kind 4 sets fixed review mission data that does not depend on the table or
                    // on currentWord.
                    mGameInstanceManager.SetProxyEnMissionData(2, "5", "3001", 3, "300001", "32");
                    break;
            }
        }
    }
}
