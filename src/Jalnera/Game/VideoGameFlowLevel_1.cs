/*
 * Runs a level-one video lesson for one letter as a chain of callbacks: each step plays a named
 * clip through the inherited PlayVideo and hands it the next step to run. The chain goes from the
 * introduction to recording the letter, then finding the capital and small letter, then writing
 * both, then one recorded word, then the performance game, and finally the song clip and the study
 * report. Star counts, the click and error counters and the inherited wordIndex are shared across
 * steps. Steps that take player input subscribe to the VideoGameLevel1Result notice and
 * unsubscribe when their last round ends.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class VideoGameFlowLevel_1 : VideoGameFlow
    {
        /// <summary>
        /// Seconds allowed for each timed find or write round before its timeout handler runs.
        /// </summary>
        [SerializeField]
        float timedown = 20f;
        
        /// <summary>
        /// Mistake clips for the single word recording; rebuilt on every SetRandomVideos call.
        /// </summary>
        List<string> wordMistakeVideos_1;

        /// <summary>
        /// Wrong answers in the current find round; it sets that round's stars as 3 minus this
        /// count, never below 1. A timeout forces it to 3.
        /// </summary>
        private int curErrorNum;
        /// <summary>
        /// Step counter shared by the find game (1 means capital done, 2 means small done) and the
        /// write game (notice count 1 to 4). WriteWordIntroduce resets it to 0 between the two
        /// games.
        /// </summary>
        private int curClickIndex ;

        /// <summary>
        /// What to do once the word recording resolves, correct or not; WordRecordGame sets it to
        /// ToGame.
        /// </summary>
        private UnityEngine.Events.UnityAction actionWordRecord;

        /// <summary>
        /// Holds the delay that releases the song clip after GameFinish.
        /// </summary>
        private FramesTimer loadingTimer;

        public override void VideoGameFlowStart(string currentWord , int videoGameReadyID , bool _isExperience = false)
        {
            base.VideoGameFlowStart(currentWord , videoGameReadyID , _isExperience);
        }


        protected override void StartVideoLession()
        {
            base.StartVideoLession();
            TeacherIntroduce();
        }

        protected override void SetRandomVideos()
        {
            base.SetRandomVideos();

            wordMistakeVideos_1=new List<string>();

            wordMistakeVideos_1.Add("SC018_learn_letter_word_error");
        }


        /// <summary>
        /// Player playback is held and muted around this clip. SetTeacherIntroduceNext starts the
        /// game instance and queues the transcription clip, while TeacherPronounce moves to
        /// three-screen mode.
        /// </summary>
        void TeacherIntroduce()
        {
            CurLessonVideoType = LessonVideoType.Fullscreen;
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = false;
            PlayVideo("SC002_introduction",true,TeacherPronounce,false,SetTeacherIntroduceNext,false);
            m_VideoGameManager.FullScreenPlayerController.IsMute = true;
        }

        void SetTeacherIntroduceNext()
        {
            mGameInstanceManager.StartGame(curVideoGameReadyId , isExperience);
            SetNextPlayVideo("SC003_letter_transcription");
        }

        void TeacherPronounce()
        {
            CurLessonVideoType = LessonVideoType.Threescreen;
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            HintExit();
            PlayVideo("SC003_letter_transcription", false, LetterRecordGame , false , null , true);
            StartHint("step_sc003_v1");
        }

        /// <summary>
        /// Records the lesson word itself, wordStr. Correct and mistake outcomes both lead to
        /// LetterRecordCorrect, so the find game starts either way.
        /// </summary>
        void LetterRecordGame()
        {
            HintExit(true);
            PlayIdleVideo();
            m_CurStudyWord = wordStr;
            AnswerEnd(getStarVideos, getStarVideos, false, LetterRecordCorrect, RecordMistake, AddStar);
            StartRecordVoice(m_CurStudyWord);
        }

        void TryAgainLetterRecord()
        {
            AnswerEnd("SC006_pronunciation_correct_1", "SC006_pronunciation_correct_1", false, FindWordGameStart, null, null);
            StartRecordVoice(m_CurStudyWord , true);
        }

        /// <summary>
        /// Sends the mistake outcome into the same path as a correct answer.
        /// </summary>
        void RecordMistake()
        {

            LetterRecordCorrect();
        }



        void LetterRecordCorrect()
        {
            Correct();
            FindWordGameStart();
        }

        /// <summary>
        /// Input is closed right away and reopened only in the callback after the start clip. The
        /// result handler is registered here and stays registered through the small-letter round.
        /// On timeout, curErrorNum set to 3 gives that round 1 star, and FindLetterEnd still
        /// advances curClickIndex.
        /// </summary>
        void FindWordGameStart()
        {
            TimerEnd();
            GameNext();  
            PlayVideo("SC007_find_letter_game_start" , false, () => {

                MouseInputer.Instance.OpenInput();
                PlayIdleVideo();
                TimerTool(timedown, ()=> {
                    curErrorNum = 3;
                    FindLetterEnd();  
                    Mistake();
                }, TimerUpdate , true , 0.05f);
            } , false , null , true);
            mNoticeManager.Register(NoticeType.VideoGameLevel1Result , OnVideoGameLevelResult);
            MouseInputer.Instance.CloseInput();

            Debug.Log("找字母大小写游戏开始");
            curClickIndex = 0;
            curErrorNum = 0;
        }

        /// <summary>
        /// A true result ends the current round and stops its timer. A false result only counts an
        /// error, so the player can keep clicking until the timer runs out.
        /// </summary>
        void OnVideoGameLevelResult(ref INotice param)
        {
            bool result = (param as CommonValueNotice<bool>).Value;
            if (result)
            {
                TimerEnd();
                Correct();
                FindLetterEnd();
            }
            else
            {
                curErrorNum++;
                Mistake();
            }
        }

        /// <summary>
        /// Each finished round moves to the next one. A third call, with curClickIndex at 3,
        /// matches no branch.
        /// </summary>
        void FindLetterEnd()
        {
            MouseInputer.Instance.CloseInput();
            curClickIndex++;
            if (curClickIndex == 1)
            {
                FindBigLetterEnd();
            }
            else if(curClickIndex == 2)
            {
                FindSmallLetterEnd();
            }
        }

        /// <summary>
        /// Example: two wrong clicks, then a right one, gives 3 - 2 = 1 star. Zero errors gives 3
        /// stars.
        /// </summary>
        void FindBigLetterEnd()
        {
            int star = 3 - curErrorNum;
            if(star <= 0)
            {
                star = 1;
            }
            AddStar(star);

            PlayVideo("SC008_find_letter_game_pass",false,()=> {
                curErrorNum = 0;
                GameNext();
                PlayVideo("SC009_find_small_letter" , false , ()=> {
                    MouseInputer.Instance.OpenInput();
                    PlayIdleVideo();
                    TimerTool(timedown , ()=> {
                        curErrorNum = 3;
                        FindLetterEnd();
                        Mistake();
                    } , TimerUpdate , true , 0.05f);
                }, false, null, true);
                MouseInputer.Instance.CloseInput();

            } , false , null , true);
        }

        /// <summary>
        /// The result handler is removed here, which frees VideoGameLevel1Result for OnWriteResult,
        /// registered in WriteWordStart.
        /// </summary>
        void FindSmallLetterEnd()
        {
            int star = 3 - curErrorNum;
            if(star <= 0)
            {
                star = 1;
            }
            AddStar(star);
            PlayVideo("SC010_find_small_letter_game_pass", false, () => {
                WriteWordIntroduce();
            }, false, null, true);
            mNoticeManager.Unregister(NoticeType.VideoGameLevel1Result , OnVideoGameLevelResult);
        }

        void WriteWordIntroduce()
        {
            curClickIndex = 0;
            GameNext();
            PlayVideo("SC011_write_big_letter_auto", false, WriteWordStart, false, null, true);
        }

        void WriteWordStart()
        {
            Debug.Log("字母书写游戏开始");
            PlayIdleVideo();
            mNoticeManager.Register(NoticeType.VideoGameLevel1Result , OnWriteResult);
            GameNext();
        }



        /// <summary>
        /// Every notice here moves curClickIndex up by one. Odd counts (1, 3) start a drawing round
        /// with a timer, and even counts (2, 4) score the drawing just sent in, using the notice's
        /// bool. For example, the second notice, carrying true, gives Correct, the star for true
        /// and the capital pass clip. The fourth notice unsubscribes and leads on to the word step.
        /// </summary>
        void OnWriteResult(ref INotice param)
        {
            TimerEnd();
            curClickIndex++;
            CommonValueNotice<bool> result = (param as CommonValueNotice<bool>);
            Debug.Log("画完返回视频接受消息" + curClickIndex);
            switch(curClickIndex)
            {
                case 1:
                    //画大写
                    GameNext();
                    PlayVideo("SC012_write_big_letter" , false , ()=> {
                        MouseInputer.Instance.OpenInput();
                        PlayIdleVideo();
                        TimerTool(timedown , OutTime , TimerUpdate , true , 0.05f);
                    } , false , null , true);
                    MouseInputer.Instance.CloseInput();
                    break;
                case 2:
                    //拍手视频
                    if(result.Value)
                    {
                        Correct();
                    }
                    else
                    {
                        Mistake();
                    }
                    AddStar(result.Value);
                    PlayVideo("SC013_write_big_letter_pass", false , () => { GameNext();   PlayVideo("SC014_write_small_letter_auto", false, GameNext, false, null, true ); }, false, null, true);
                    break;
                case 3:
                    //画小写
                    GameNext();
                    PlayVideo("SC015_write_small_letter" , false , ()=> {
                        MouseInputer.Instance.OpenInput();
                        PlayIdleVideo();
                        TimerTool(timedown , OutTime , TimerUpdate , true , 0.05f);
                    } , false , null , true);
                    MouseInputer.Instance.CloseInput();
                    break;
                case 4:
                    //播放拍手视频
                    if(result.Value)
                    {
                        Correct();
                    }
                    else
                    {
                        Mistake();
                    }
                    AddStar(result.Value);
                    PlayVideo("SC016_write_small_letter_pass", false, () => { WriteLetterCorrect();  }, false, null, true);
                    mNoticeManager.Unregister(NoticeType.VideoGameLevel1Result , OnWriteResult);
                    break;
            }
            
        }

        void WriteLetterCorrect()
        {
            TeacherWordShow();
        }

        void TimerUpdate(float obj)
        {

        }

        /// <summary>
        /// A timeout in a drawing round scores it as a mistake with 1 star. For the capital round
        /// it moves curClickIndex to 2 itself, so the next notice (3) starts the small-letter
        /// round. For the small round it unsubscribes, the same as case 4 in OnWriteResult.
        /// </summary>
        void OutTime()
        {
            MouseInputer.Instance.CloseInput();
            Mistake();
            if (curClickIndex == 1)
            {
                curClickIndex++;
                AddStar(1);
                PlayVideo("SC013_write_big_letter_pass", false, () => { GameNext();   PlayVideo("SC014_write_small_letter_auto", false, GameNext, false, null, true ); }, false, null, true);
            }
            else if (curClickIndex == 3)
            {
                PlayVideo("SC016_write_small_letter_pass", false, () => { AddStar(1);WriteLetterCorrect();  }, false, null, true);
                mNoticeManager.Unregister(NoticeType.VideoGameLevel1Result , OnWriteResult);
            }
        }

        /// <summary>
        /// wordIndex is raised before the switch, so the first call plays word one. Only case 1
        /// plays a clip; values 2 and 3 do nothing.
        /// </summary>
        void TeacherWordShow()
        {
            GameNext();
            wordIndex++;
            switch (wordIndex)
            {
                case 1:
                    //教师发音词汇1
                    StartHint("step_sc017");
                    PlayVideo("SC017_learn_letter_word", false, WordRecordGame,false,null,true);
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
        }
        /// <summary>
        /// wsList and wsIdList are read at wordIndex - 1, so wordIndex must already be at least 1.
        /// The first try goes to TryAgainWordRecord on a mistake. The second try, in
        /// TryAgainWordRecord, goes to WordMistake, so the lesson moves on after two tries at most.
        /// </summary>
        void WordRecordGame()
        {
            HintExit(true);
            PlayIdleVideo();
            actionWordRecord = ToGame;

            m_CurStudyWord = wsList[wordIndex - 1];
            m_CurStudyWordId = wsIdList[wordIndex - 1];

            StartRecordVoice(m_CurStudyWord);
            switch (wordIndex)
            {
                case 1:
                    AnswerEnd("SC019_learn_letter_word_pass", wordMistakeVideos_1, false, WordCorrect, TryAgainWordRecord, AddStarOnlyWin);
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
            SetToGameNext();
        }

        void WordCorrect()
        {
            Correct();
            actionWordRecord();
        }

        void SetToGameNext()
        {
            SetNextPlayVideo("SC020_game_enter",true);
        }

        void TryAgainWordRecord()
        {
            Mistake();
            AnswerEnd("SC019_learn_letter_word_pass", "SC019_learn_letter_word_pass", false, WordCorrect,WordMistake, AddStar);
            StartRecordVoice(m_CurStudyWord);
        }

        void WordMistake()
        {
            Mistake();
            actionWordRecord();
        }

        /// <summary>
        /// Marks the game passed, or reports experience lesson 1. It then resets wordIndex for
        /// later use and plays the full-screen game-entry clip, which leads into ToGameState.
        /// </summary>
        void ToGame()
        {
            if (!isExperience)
            {
                mGameInstanceManager.PassGame(curVideoGameReadyId);
            }
            else
            {
                
                ExperienceLesson(1);
            }
            wordIndex = 0;
            CurLessonVideoType = LessonVideoType.Fullscreen;
            PlayVideo("SC020_game_enter" , true , ToGameState , false , null , true);
            HintExit(true);
        }
        /// <summary>
        /// GameFinish is subscribed before GoToGameState so that the notice ending the performance
        /// game is caught.
        /// </summary>
        void ToGameState()
        {
            mGameInstanceManager.DestroyGamePrefab(curVideoGameReadyId);

            Debug.Log("游戏开始");
            mNoticeManager.Register(NoticeType.PerformanceVideoGameEnd , GameFinish);
            GoToGameState();
        }

        protected override void GameFinish(ref INotice param)
        {
            base.GameFinish(ref param);

                // Builds a bundle path from the current lesson theme. For a theme whose string is
                // T, it loads "en_game_video2/game_v2_spine_T_2.ab" under load id 1.
                SimpleLoader loader = new SimpleLoader(){IsAutoRelease = true};
                loader.OnLoaded += SpineLoaded;
                //一个loadID对应一个ab包，一个ID对应一个bundle
                loader.AddLoad(1 , "en_game_video2/" + "game_v2_spine_" + mProxyEnMissions.CurLessonTheme.ToString() + "_2" + ".ab");
                loader.StartLoad();

            // The song clip is held muted behind the loading overlay. VideoGameEnd releases it
            // when loadingTimer fires, and AllVideoGameFinish runs after the clip.
            m_VideoGameManager.loading.SetActive(true);
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = false;
            PlayVideo("SC022_children_song_enter" , true , AllVideoGameFinish , false , null , false);
            m_VideoGameManager.FullScreenPlayerController.IsMute = true;

            loadingTimer = new FramesTimer(3.5f, 1);
            loadingTimer.Start(VideoGameEnd);
        }

        /// <summary>
        /// Passes the loaded bundle names to the game instance manager. It then detaches itself so
        /// the loader keeps no reference to this flow.
        /// </summary>
        void SpineLoaded(SimpleLoader obj)
        {
            //资源加载完成之后，容器管理资源，框架层
            mGameInstanceManager.AddRes(obj.LoadedABNames);
            obj.OnLoaded -= SpineLoaded;
        }

        void VideoGameEnd()
        {
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = true;
            m_VideoGameManager.FullScreenPlayerController.PlayVideo();
            m_VideoGameManager.FullScreenPlayerController.IsMute = false;
            m_VideoGameManager.loading.SetActive(false);
            StartHint("step_end", false );
        }

        /// <summary>
        /// Closes the player, clears hints and hands over to the study report state with argument
        /// 2.
        /// </summary>
        void AllVideoGameFinish()
        {
            //播放完了，可以从这里去面板啦
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            Debug.Log("视频课程结束!!!");
            HintExit();
            GoToStudyReportState(2);
        }
    }
}
