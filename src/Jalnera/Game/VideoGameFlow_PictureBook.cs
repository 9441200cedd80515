/*
 * Runs a picture-book video lesson as a chain of video-completion callbacks. The stages are a
 * teacher introduction, a timed read-through of the book, and one voice-recording round per word,
 * plus an optional round for the book name. Then come a quick game (50004), five timed questions
 * (50003) and a final interactive game stage that ends in the study report. Each stage starts the
 * next from the callback handed to PlayVideo or InstanceGame, so the order of calls is fixed by
 * those callbacks. The picturebookIndex field is shared by the reading and question stages: it
 * counts rounds from 1 and is reset to 0 between them. Page turns, subtitles and question results
 * travel as pooled notices through the notice manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Picture-book flavour of VideoGameFlow: it overrides the lesson start, the random video lists
    /// and the game-finish hook, and drives everything else from its own private callbacks.
    /// </summary>
    public class VideoGameFlow_PictureBook : VideoGameFlow
    {
        public Button subtitleButton;
        public GameObject subtitleOpenToggle;
        public GameObject subtitleCloseToggle;
        /// <summary>
        /// Starts true, so the first SubtitleState call hides subtitles.
        /// </summary>
        private bool isShowSubtitle = true;
        /// <summary>
        /// Round counter shared by two stages: reading rounds 1..picWordCount (plus one for the
        /// book name), then question rounds 1..5, with a reset to 0 between them.
        /// </summary>
        private int picturebookIndex;
        /// <summary>
        /// Chosen per answer in PictureBookAnswer from picturebookIndex and the answer id.
        /// </summary>
        private string correctVideo;
        private string mistakeVideo;
        private UnityAction correctAction;
        private UnityAction mistakeAction;
        
        private IUIAgent mPicturebookUI;
        private FramesTimer mFramesTimer;
        /// <summary>
        /// Holds the page-turn times during reading, then is replaced by the quick-game times in
        /// QuickGameStart.
        /// </summary>
        private List<float> stepTimes;
        private List<string> picbookWords; //绘本对应单词
        private int picWordCount; //绘本出现的单词数量
        /// <summary>
        /// Page to show for each reading round, indexed by round minus one, so it needs an entry
        /// for the book-name round too when isReadPicName is set.
        /// </summary>
        private List<int> picturebookPage;
        private string curPicturebookName;
        /// <summary>
        /// Seconds after the read-through starts before ResetPicbook hides subtitles and sends the
        /// exit notice.
        /// </summary>
        private int picbookCloseTime;
        /// <summary>
        /// When true, RecordCorrect expects one extra round after the last word, in which the book
        /// name is read.
        /// </summary>
        private bool isReadPicName;
        /// <summary>
        /// Both tables are fetched on first use and cached here.
        /// </summary>
        private ModelConfigBase picSentenceConf;
        private ModelConfigBase answerConfig;
        /// <summary>
        /// Sentence for the current round; it is shown as the subtitle and passed to
        /// StartRecordVoice as the text to read.
        /// </summary>
        private string curSentence = "";
        private FramesTimer loadingTimer;
        /// <summary>
        /// Seconds allowed per question before GameTimerEnd reports a timeout.
        /// </summary>
        [SerializeField] private float timedown = 20;

        protected override void StartVideoLession()
        {
            base.StartVideoLession();
            mPicturebookUI = m_VideoGameManager.mPicturebookUI;
            if (mPicturebookUI == null)
            {
                Debug.LogError("绘本课程 UI 为空!!");
            }
            
            subtitleButton.gameObject.SetActive(false);
            
            Debug.Log("Start Picture Book Game Flow");
            // Must run before the reading rounds, which index picbookWords, wsIdList and
            // picturebookPage by round.
            GetPicbookConfig();
            
            //将魔法提示UI 设置为true
            m_VideoGameManager.picStar.SetActive(true);
            
            TeacherIntroduce();
        }

        protected override void VideoStart()
        {
            base.VideoStart();
        }
        
        private void SubtitleState()
        {
            // Flips first, then shows the matching toggle icon and sends the same state to the
            // subtitle view.
            isShowSubtitle = !isShowSubtitle;
            subtitleOpenToggle.SetActive(isShowSubtitle);
            subtitleCloseToggle.SetActive(!isShowSubtitle);
            OpenSubtitle(isShowSubtitle);
        }
        
        private void GetPicbookConfig()
        {
            // Every value below is read from the row keyed by the current book id as a string.
            ModelConfigBase tableModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICTUREBOOK_QUICK_GAME);
            if (tableModel != null)
            {
                string content = "";
                string wordPage = "";
                string isWord = "";
                
                tableModel.GetValue(ref content, m_VideoGameManager.picturebookId.ToString(), "content");
                tableModel.GetValue(ref wordPage, m_VideoGameManager.picturebookId.ToString(), "picbook_word_page");
                tableModel.GetValue(ref curPicturebookName, m_VideoGameManager.picturebookId.ToString(), "picture_book_name");
                tableModel.GetValue(ref picbookCloseTime, m_VideoGameManager.picturebookId.ToString(), "picbook_close");
                tableModel.GetValue(ref isWord, m_VideoGameManager.picturebookId.ToString(), "ws_id");
                tableModel.GetValue(ref isReadPicName, m_VideoGameManager.picturebookId.ToString(), "is_read_picname");
                
                // Words are separated by ';', e.g. "cat;dog" gives ["cat","dog"] and picWordCount
                // 2; empty content leaves picWordCount at 0, so every round takes the book-name
                // branch.
                if (!string.IsNullOrEmpty(content))
                {
                    picbookWords = new List<string>();
                    string[] strs = content.Split(';');
                    for (int i = 0; i < strs.Length; i++)
                    {
                        picbookWords.Add(strs[i]);
                    }

                    picWordCount = picbookWords.Count;
                }

                if (!string.IsNullOrEmpty(wordPage))
                {
                    picturebookPage = new List<int>();
                    string[] strs = wordPage.Split(';');
                    foreach (var str in strs)
                    {
                        // int.Parse throws on an empty or non-numeric entry, e.g. from "1;;2".
                        int s = int.Parse(str);
                        picturebookPage.Add(s);
                    }
                }

                if (!string.IsNullOrEmpty(isWord))
                {
                    // Word ids line up by position with picbookWords: entry i of each list belongs
                    // to reading round i+1.
                    wsIdList = new List<int>();
                    string[] strs = isWord.Split(';');
                    foreach (var str in strs)
                    {
                        int s = int.Parse(str);
                        wsIdList.Add(s);
                    }
                }
            }
        }

        protected override void SetRandomVideos()
        {
            base.SetRandomVideos();
            // These lists are handed to AnswerEnd after each recording attempt in the reading
            // stage.
            correctVideos.Add("SC005_picturebook_book_correct_1");
            correctVideos.Add("SC005_picturebook_book_correct_2");
            correctVideos.Add("SC005_picturebook_book_correct_3");
            correctVideos.Add("SC005_picturebook_book_correct_4");

            mistakeVideos.Add("SC006_picturebook_book_mistake_1");
            mistakeVideos.Add("SC006_picturebook_book_mistake_2");
        }

        //老师介绍
        private void TeacherIntroduce()
        {
            // Playback is blocked before the intro starts and muted after; the intro's completion
            // callback opens the read-through.
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = false;
            PlayVideo("SC002_introduction",
                true, PictureBookReadStart, false, SetTeacherIntroduceNext, false);
            m_VideoGameManager.FullScreenPlayerController.IsMute = true;
            Debug.Log("[VIDEO GAME FLOW PICTUREBOOK : teacherIntroduce _]"+m_VideoGameManager.FullScreenPlayerController.IsMute);
        }

        private void SetTeacherIntroduceNext()
        {
            // Queues the read-start clip as the next video after the introduction.
            SetNextPlayVideo("SC003_picturebook_read_start", false);
        }

        private void CheckView()
        {
            if (mPicturebookUI == null)
            {
                // Creates the lesson page agent when none is set and loads the book data, keeping
                // the view hidden until PictureBookReadStart makes it visible.
                mPicturebookUI = FinessECS.GetUIAgent<PartsUIAgent>("PiclessonsPage", "UISystem");
                mPicturebookUI.ABName = Consts.GetUIABName("ui_picture_book_lessons_page");
            }

            mPicturebookUI.IsOpen = true;
            mPicturebookUI.IsViewVisible = false;
            mPicturebookUI.Vaild = true;
            Singletons<PicturebookData>.Instance.Init(m_VideoGameManager.picturebookId);
        }
        
        //开始绘本游戏
        private void PictureBookReadStart()
        {
            // The full-screen intro player is closed before the read-start clip plays in the book
            // view.
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            m_VideoGameManager.SetLast();
            mPicturebookUI.IsViewVisible = true;
            mPicturebookUI.Vaild = true;
            Debug.Log("开始绘本课程");
            PlayVideo("SC003_picturebook_read_start",false, PictureBookReadEnd,false,null,true);
            // Page-turn times for this book; StartTiming calls the parameterless PicTurning at
            // each of them.
            stepTimes = GetTimeConfig(48,m_VideoGameManager.picturebookId.ToString(), "picture_book_turning");
            // Counts picbookCloseTime seconds from here, alongside the read-start clip.
            StartCoroutine(ResetPicbook());
            StartTiming(stepTimes,PicTurning);
            // Subtitle start and end times are measured from this moment, plus one frame.
            SetPicbookSubtitle();
        }

        private IEnumerator SubtitleShow()
        {
            yield return  new WaitForSeconds(0.8f);
            OpenSubtitle(true);
        }
        
        //绘本游戏结束后重置绘本
        private IEnumerator ResetPicbook()
        {
            // An int field, so the wait is whole seconds.
            yield return new WaitForSeconds(picbookCloseTime);
            OpenSubtitle(false);
            subtitleButton.gameObject.SetActive(false);
            // Tells listeners the read-through stage of the book is over.
            mNoticeManager.SendNotice(Consts.NOTICE_GAME_PICBOOK_EXIT);
        }

        private void PicTurning()
        {
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
            // -1 marks a timed turn; the overload below sends a specific page instead.
            notice.Value = -1;
            notice.Call(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH);
            // The pooled notice goes back to the pool right after Call, so handlers must not keep
            // it.
            Pooling<CommonValueNotice<int>>.To(notice);
        }
        
        private void PicTurning(int index)
        {
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
            notice.Value = index;
            notice.Call(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH);
            Pooling<CommonValueNotice<int>>.To(notice);
        }
        
        //绘本游戏结束
        private void PictureBookReadEnd()
        {
            OpenSubtitle(true);
            
            // Example with words "cat;dog" and isReadPicName set: round 1 studies "cat", round 2
            // "dog", round 3 the book name with word id 99.
            picturebookIndex++;
            //取出这一轮要学习的单词
            if (picturebookIndex <= picWordCount)
            {
                m_CurStudyWord = picbookWords[picturebookIndex - 1];
                m_CurStudyWordId = wsIdList[picturebookIndex - 1];
            }
            else
            {
                m_CurStudyWord = curPicturebookName;
                m_CurStudyWordId = 99;
            }
            
            // picSentenceConf is loaded on first use by whichever round comes first. The sentence
            // key is the book id joined with "0" and the word id.
            if (picSentenceConf == null)
            {
                picSentenceConf = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_SENTENCE);
            }
            picSentenceConf.GetValue(ref curSentence,
                GExtension.Append(m_VideoGameManager.picturebookId.ToString(),
                    new string[] { "0", m_CurStudyWordId.ToString() }), "sentence");
            
            SetSubtitleContent(curSentence);
            // Round 3 in the example above reads picturebookPage[2], so the page list must cover
            // the book-name round.
            PicTurning(picturebookPage[picturebookIndex - 1]);
            // Clip name carries the round number, e.g. round 2 plays
            // "SC004_picturebook_read_flow_2".
            PlayVideo("SC004_picturebook_read_flow_" + picturebookIndex,false, RecordPicWord,false,null,true);
        }

        //绘本单词录音
        private void RecordPicWord()
        {
            PlayIdleVideo();
            // First attempt: a correct reading advances through RecordCorrect, a wrong one goes to
            // TryAgainRecord.
            AnswerEnd(correctVideos, mistakeVideos,false, RecordCorrect, TryAgainRecord,AddStarOnlyWin);
            StartRecordVoice(curSentence);
        }

        //重试绘本录音
        private void TryAgainRecord()
        {
            // Replays the round's clip and records again; RecordMistake calls RecordCorrect, so
            // the round advances whatever the second result.
            PlayVideo("SC004_picturebook_read_flow_" + picturebookIndex,false, () =>
            {
                PlayIdleVideo();
                AnswerEnd(correctVideos, correctVideos,false, RecordCorrect, RecordMistake, AddStar);
                StartRecordVoice(curSentence);
                
            },false,null,true);
        }

        //绘本录音正确
        private void RecordCorrect()
        {
            // Example: 2 words with isReadPicName true gives count 3, so the quick game starts
            // only after the book-name round.
            var count =isReadPicName?picWordCount+1:picWordCount;
            if (picturebookIndex == count)
            {
                // Reset so PictureBookQuestion sees 0 and does its one-time setup before counting
                // questions from 1.
                picturebookIndex = 0;
                QuickGameStart();
            }
            else
            {
                PictureBookReadEnd();
            }
        }

        //绘本录音错误
        void RecordMistake()
        {
            RecordCorrect();
        }
        //绘本快速游戏开始
        void QuickGameStart()
        {
            // Moves the lesson to its next step before game 50004 is created.
            mGameInstanceManager.CurLessonStep++;
            OpenSubtitle(false);
            Debug.Log("开始快速游戏");
            stepTimes = GetTimeConfig(48,m_VideoGameManager.picturebookId.ToString(), "quick_game_timing");
            // The callback unloads step 1 resources and destroys the reading page, which is no
            // longer needed.
            mGameInstanceManager.InstanceGame(50004, 
                true, 0f, () =>
                {
                    mGameInstanceManager.UnLoadPerRes(1);
                    //关闭绘本课程界面
                    mPicturebookUI.IsViewVisible = false;
                    mPicturebookUI.Vaild = true;
                    UIService<UIManager>.Instance.DestroyView<Framework.UI.UIPage>("PiclessonsPage", false);
                }, isExperience);
            // CallLater hands StartPlay an int argument, which it ignores.
            Singletons<GameUpdater>.Instance.CallLater(StartPlay);
        }

        private void StartPlay(int t)
        {
            PlayVideo("SC007_picturebook_quick_game_start",false, QuickGameEnd,false,null,true);
            // Calls GameNext at each quick-game time from the config, with a 0.2 argument.
            StartTiming(stepTimes,GameNext,0.2f);
        }

        //绘本单词游戏结束
        private void QuickGameEnd()
        {
            // Steps the game once more when the quick-game clip finishes, then awards 3 lesson
            // stars.
            GameNext();
            PlayVideo("SC008_picturebook_quick_game_flow_end",false, InitPicturebookQueGame,false,null,true);
            mGameInstanceManager.LessonStar += 3;
        }

        //绘本选择课程开始
        void InitPicturebookQueGame()
        {
            // Stops the timing started by StartPlay before the question game appears.
            isStopTiming = true;
            Debug.Log("快速游戏结束,问答游戏开始");
            mGameInstanceManager.InstanceGame(50003, false, 0f, PictureBookQuestion, isExperience);
            // Registered once for all five questions and removed in AnswerCorrect after the fifth.
            mNoticeManager.Register(Consts.NOTICE_VIDEO_GAME_RESULT, PictureBookAnswer);
        }

        //绘本问答环节
        void PictureBookQuestion()
        {
            // Only on the first question: the quick-game prefab is removed and the question game
            // started.
            if (picturebookIndex == 0)
            {
                mGameInstanceManager.DestroyGamePrefab(50004, false);
                mGameInstanceManager.StartGame(50003, isExperience, null);
            }
            
            picturebookIndex++;
            // Only values 1 to 5 have a question clip.
            switch (picturebookIndex)
            {
                case 1:
                    PlayVideo("SC009_picturebook_book_questions_1",false, StartGameState,false,null,true);
                    break;
                case 2:
                    PlayVideo("SC012_picturebook_book_questions_2",false, StartGameState,false,null,true);
                    break;
                case 3:
                    PlayVideo("SC015_picturebook_book_questions_3",false, StartGameState,false,null,true);
                    break;
                case 4:
                    PlayVideo("SC018_picturebook_book_questions_4",false, StartGameState,false,null,true);
                    break;
                case 5:
                    PlayVideo("SC021_picturebook_book_questions_5",false, StartGameState,false,null,true);
                    break;
            }

            if (picturebookIndex != 0)
            {
                GameNext();
            }
            // Input stays closed while the question clip plays and reopens in StartGameState.
            Singletons<MouseInputer>.Instance.CloseInput();//关闭输入
        }
        
        //绘本游戏状态开始
        void StartGameState()
        {
            // Counts down timedown seconds, updating every 0.05; TimerUpdate does nothing with the
            // ticks.
            TimerTool(timedown, GameTimerEnd, TimerUpdate, true, 0.05f);
            Singletons<MouseInputer>.Instance.OpenInput();//打开输入
            PlayIdleVideo();
        }
        
        //绘本问答超时
        void GameTimerEnd()
        {
            Debug.Log("TimerEnd");
            // Uses the same notice name as a clicked answer, so PictureBookAnswer handles a
            // timeout like a wrong answer with id -1.
            Picbook1ResultNotice notice = Pooling<Picbook1ResultNotice>.From();
            notice.AnsId = -1;
            notice.IsRight = false;
            notice.IsTimeOut = true;
            notice.SetNoticeName(Consts.NOTICE_VIDEO_GAME_RESULT);
            Singletons<NoticeManager>.Instance.SendNotice(notice);
            Pooling<Picbook1ResultNotice>.To(notice);
        }
        
        void TimerUpdate(float t)
        {
        }

        //接受绘本问答结果
        void PictureBookAnswer(ref INotice param)
        {
            Debug.Log("收到消息");
            var notice = param as Picbook1ResultNotice;
            var isRight = notice.IsRight;
            var ansID = notice.AnsId;
            // A right answer is never treated as a timeout.
            var isTimeOut = false;
            if (!isRight)
            {
                isTimeOut = notice.IsTimeOut;
            }
            Debug.Log("点击结果:" + isRight + " 答案序号:" + ansID);
            TimerEnd();
            switch (picturebookIndex)
            {
                case 1:
                    correctVideo = "SC010_picturebook_book_questions_1_correct";
                    break;
                case 2:
                    correctVideo = "SC013_picturebook_book_questions_2_correct";
                    break;
                case 3:
                    correctVideo = "SC016_picturebook_book_questions_3_correct";
                    break;
                case 4:
                    correctVideo = "SC019_picturebook_book_questions_4_correct";
                    break;
                case 5:
                    correctVideo = "SC022_picturebook_book_questions_5_correct";
                    break;
            }

            // On timeout no answer was picked, so the correct-answer clip is played as the
            // explanation.
            if (!isTimeOut)
            {
                mistakeVideo = GetPicbookAnswerVideoName(picturebookIndex,ansID);
            }
            else
            {
                mistakeVideo = correctVideo;
            }

            correctAction = AnswerCorrect;
            mistakeAction = AnswerMistake;
            AddStar(isRight);
            if (isRight)
            {
                PlayVideo(correctVideo,false, correctAction,false,null,true);
            }
            else
            {
                // The extra GameNext happens only for a timeout on the last question.
                if (picturebookIndex == 5 & isTimeOut)
                {
                    GameNext();
                }
                    // Both outcomes lead back to AnswerCorrect through AnswerMistake.
                    PlayVideo(mistakeVideo,false, mistakeAction,false,null,true);
            }
        }

        //选择了回答后播放的视频为绘本页面单词课程的视频内容
        string GetPicbookAnswerVideoName(int questionIndex ,int answerIndex)
        {
            string videoName = "";
            if (answerConfig == null)
            {
                answerConfig = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_ANSWER);
            }

            // Key is built from the book id, question index and answer index.
            string configKey = GExtension.Append(m_VideoGameManager.picturebookId.ToString(),
                new string[] { questionIndex.ToString(), answerIndex.ToString() });
            int videoId = 0;
            if (answerConfig.Source.keys.Contains(configKey))
            {
                answerConfig.GetValue(ref videoId, configKey, "video_id");
            }
            else
            {
                // An answer with no row falls back to the first mistake clip.
                videoId = 1;
            }
            // Example: question 2 with video_id 3 gives
            // "SC014_picturebook_book_questions_2_mistake_2"; only video_id 1 selects a _mistake_1
            // clip.
            switch (questionIndex)
            {
                case 1:
                    videoName = videoId == 1 ? "SC011_picturebook_book_questions_1_mistake_1" : "SC011_picturebook_book_questions_1_mistake_2";
                    break;
                case 2:
                    videoName = videoId == 1 ? "SC014_picturebook_book_questions_2_mistake_1" : "SC014_picturebook_book_questions_2_mistake_2";
                    break;
                case 3:
                    videoName = videoId == 1 ? "SC017_picturebook_book_questions_3_mistake_1" : "SC017_picturebook_book_questions_3_mistake_2";
                    break;
                case 4:
                    videoName = videoId == 1 ? "SC020_picturebook_book_questions_4_mistake_1" : "SC020_picturebook_book_questions_4_mistake_2";
                    break;
                case 5:
                    videoName = videoId == 1 ? "SC023_picturebook_book_questions_5_mistake_1" : "SC023_picturebook_book_questions_5_mistake_2";
                    break;
            }

            // Returns an empty name for a question index outside 1 to 5.
            return videoName;
        }

        //绘本问答题回答正确
        void AnswerCorrect()
        {
            //5道题都做完
            if (picturebookIndex == 5)
            {
                // Unregisters so later result notices no longer reach this stage.
                mNoticeManager.Unregister(Consts.NOTICE_VIDEO_GAME_RESULT, PictureBookAnswer);
                //初始化下一个环节
                picturebookIndex = 0;
                ToGame();
            }
            else
            {
                //重新初始化问题
                PictureBookQuestion();
            }
        }

        void AnswerMistake()
        {
            // A wrong answer moves on exactly like a right one; only the clip and AddStar differ.
            AnswerCorrect();
        }

        //进入绘本游戏交互环节
        void ToGame()
        {
            // Experience lessons skip passing game 50003 and call ExperienceLesson instead.
            if(!isExperience)
                mGameInstanceManager.PassGame(50003);
            else
                ExperienceLesson(3);
            // The closing clip's callback starts the interactive game stage.
            PlayVideo("SC024_picturebook_book_flow_end",true, ToGameState,false,null,true);
        }

        //绘本交互环节状态
        private void ToGameState()
        {
            // The question game is removed before the next stage starts.
            mGameInstanceManager.DestroyGamePrefab(50003, false);

            Debug.Log("游戏开始");
            // Registered before entering the game state so the finish notice is not missed.
            mNoticeManager.Register(Consts.NOTICE_GAME_NORMAL_FINISH, GameFinish);
            GoToGameState();
            mGameInstanceManager.UnLoadPerRes(mGameInstanceManager.CurLessonStep);
        }

        protected override void GameFinish(ref INotice param)
        {
            base.GameFinish(ref param);
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            GoToStudyReportState(2);
            // Drops the subtitle button's click handlers when the lesson ends.
            subtitleButton.onClick.RemoveAllListeners();
            
        }


        
        private void VideoGameEnd()
        {
            // Hides the loading object held by the video game manager.
            m_VideoGameManager.loading.SetActive(false);
        }

        //显示或隐藏字幕
        private void OpenSubtitle(bool isShow)
        {
            PicbookSubtitleNotice notice = Pooling<PicbookSubtitleNotice>.From();
            notice.isShowSubtitle = isShow;
            // isSetContent false tells the subtitle view to change visibility only and keep its
            // text.
            notice.isSetContent = false;
            notice.SetNoticeName(Consts.NOTICE_PICBOOK_LESSON_SUBTITLE);
            mNoticeManager.SendNotice(notice);
            Pooling<PicbookSubtitleNotice>.To(notice);
        }

        //设置字幕内容
        private void SetSubtitleContent(string content)
        {
            PicbookSubtitleNotice notice = Pooling<PicbookSubtitleNotice>.From();
            notice.subtitleContent = content;
            // isSetContent true marks a text update; an empty string clears the shown line.
            notice.isSetContent = true;
            notice.SetNoticeName(Consts.NOTICE_PICBOOK_LESSON_SUBTITLE);
            mNoticeManager.SendNotice(notice);
            Pooling<PicbookSubtitleNotice>.To(notice);
        }

        //读取当前绘本的字幕配置
        private void SetPicbookSubtitle()
        {
            ModelConfigBase subtitleConfig = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_SUBTITLE);
            if (subtitleConfig != null)
            {
                List<PicbookSubtitle> subtitles = new List<PicbookSubtitle>();
                JSONObject source = subtitleConfig.Source;
                int count = source.Count;
                // Rows are kept in table order, and StartSubtitle assumes that order is by
                // ascending time.
                for (int i = 0; i < count; i++)
                {
                    JSONObject row = source[i];
                    if ((int)row["picbook_id"].f == m_VideoGameManager.picturebookId)
                    {
                        PicbookSubtitle subtitle = new PicbookSubtitle
                        {
                            id = (int)row["id"].f,
                            picbook_id = (int)row["picbook_id"].f,
                            startTime = float.Parse(row["start_time"].str),
                            endTime = float.Parse(row["end_time"].str),
                            content = row["subtitle"].str
                        };
                        subtitles.Add(subtitle);
                    }
                }

                // Without rows for this book no subtitle timeline is started.
                if (subtitles.Count > 0)
                {
                    StartCoroutine(StartSubtitle(subtitles));
                }
            }
        }

        //按时间轴依次显示字幕
        private IEnumerator StartSubtitle(List<PicbookSubtitle> subtitle)
        {
            // Waits one frame before the timeline starts.
            yield return 0;
            float passedTime = 0f;
            int curSubtitleCount = subtitle.Count;
            for (int i = 0; i < curSubtitleCount; i++)
            {
                PicbookSubtitle curSub = subtitle[i];
                if (i == 0)
                {
                    yield return new WaitForSeconds(curSub.startTime);
                    passedTime = curSub.startTime;
                    SetSubtitleContent(curSub.content);
                }
                else
                {
                    PicbookSubtitle preSub = subtitle[i - 1];
                    // Example: lines at 1–3, 3.05–5 and 6–8 seconds: wait 1 and show A, gap 0.05
                    // so wait 2.05 and show B, gap 1 so wait 1.95 and clear, wait 1 and show C,
                    // then wait 2 and clear.
                    if (Mathf.Abs(curSub.startTime - preSub.endTime) < 0.1f)
                    {
                        yield return new WaitForSeconds(curSub.startTime - passedTime);
                        passedTime = curSub.startTime;
                        SetSubtitleContent(curSub.content);
                    }
                    else
                    {
                        yield return new WaitForSeconds(preSub.endTime - passedTime);
                        passedTime = preSub.endTime;
                        SetSubtitleContent("");
                        yield return new WaitForSeconds(curSub.startTime - passedTime);
                        passedTime = curSub.startTime;
                        SetSubtitleContent(curSub.content);
                    }

                    // After the last line, waits until its end time and clears the text.
                    if (i == curSubtitleCount - 1)
                    {
                        yield return new WaitForSeconds(curSub.endTime - passedTime);
                        passedTime = curSub.endTime;
                        SetSubtitleContent("");
                    }
                }
            }
        }
    }

    /// <summary>
    /// One timed subtitle row for a book, built in SetPicbookSubtitle; times are seconds from the
    /// start of the read-through.
    /// </summary>
    public class PicbookSubtitle
    {
        public int id;
        public int picbook_id;
        public float startTime;
        public float endTime;
        public string content;
    }
}
