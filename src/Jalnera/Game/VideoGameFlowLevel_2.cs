/*
 * Runs a level-two video lesson as a chain of callbacks, each step playing a named clip through
 * the inherited PlayVideo and passing along the next step. The introduction leads to a sound
 * recording, then three word recordings, then a three-round timed tap game, then the performance
 * game, and finally the children's song state. The inherited wordIndex counts first the words and
 * then the tap rounds, and it is reset between the two. The tap game takes results through the
 * VideoGameLevel1Result notice, and a timeout posts a false result into that same handler.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Jalnera.Game
{
    public class VideoGameFlowLevel_2 : VideoGameFlow
    {

        /// <summary>
        /// Mistake clips for words one to three; each list is passed to AnswerEnd for its word.
        /// </summary>
        List<string> wordMistakeVideos_1;
        List<string> wordMistakeVideos_2;
        List<string> wordMistakeVideos_3;

        private UnityEngine.Events.UnityAction actionWordRecord;

        private FramesTimer mLetterGameTimer;

        /// <summary>
        /// Set when a tap round ended by timeout rather than by a tap; only checked on the last
        /// round.
        /// </summary>
        private bool isTimeOut;

        /// <summary>
        /// Count of correct tap rounds, used as the star award after round three.
        /// </summary>
        private int gameResult;

        /// <summary>
        /// The step to run after the current tap-result clip: the next round, or ToGame after round
        /// three.
        /// </summary>
        private UnityEngine.Events.UnityAction wordGameAction;

        private FramesTimer loadingTimer;

        /// <summary>
        /// curWordId must hold a plain integer, because int.Parse throws FormatException otherwise.
        /// The value becomes the song id used at the end of the lesson.
        /// </summary>
        public override void VideoGameFlowStart(string currentWord , int videoGameReadyID , bool _isExperience = false)
        {
            base.VideoGameFlowStart(currentWord , videoGameReadyID , _isExperience);
            mProxyEnMissions.CurSongId = int.Parse(curWordId);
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
            wordMistakeVideos_2=new List<string>();
            wordMistakeVideos_3=new List<string>();

            wordMistakeVideos_1.Add("SC008_word_record_error_1_a");
            wordMistakeVideos_1.Add("SC008_word_record_error_1_b");
            wordMistakeVideos_1.Add("SC008_word_record_error_1_c");
            wordMistakeVideos_2.Add("SC010_word_record_error_2_a");
            wordMistakeVideos_2.Add("SC010_word_record_error_2_b");
            wordMistakeVideos_2.Add("SC010_word_record_error_2_c");
            wordMistakeVideos_3.Add("SC012_word_record_error_3_a");
            wordMistakeVideos_3.Add("SC012_word_record_error_3_b");
            wordMistakeVideos_3.Add("SC012_word_record_error_3_c");
        }

        void TeacherIntroduce()
        {
            CurLessonVideoType = LessonVideoType.Fullscreen;
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = false;
            PlayVideo("SC002_introduction", true, TeacherPronounce, false,SetTeacherIntroduceNext, false);
            m_VideoGameManager.FullScreenPlayerController.IsMute = true;
            Debug.Log("[VIDEO GAME FLOW LEVEL 2 : teacherIntroduce _]" + m_VideoGameManager.FullScreenPlayerController.IsMute);
        }

        void SetTeacherIntroduceNext()
        {
            mGameInstanceManager.StartGame(curVideoGameReadyId , isExperience);
            SetNextPlayVideo("SC003_phonetic_transcription");
        }

        void TeacherPronounce()
        {
            CurLessonVideoType = LessonVideoType.Threescreen;
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            HintExit();
            PlayVideo("SC003_phonetic_transcription", false, LetterRecordGame , false , null , true);
            StartHint("step_sc003");
        }

        /// <summary>
        /// Correct and mistake outcomes both lead to LetterRecordCorrect and then to the first
        /// word.
        /// </summary>
        void LetterRecordGame()
        {
            HintExit(true);
            PlayIdleVideo();
            m_CurStudyWord = wordStr;
            AnswerEnd(getStarVideos, getStarVideos, false, LetterRecordCorrect, RecordMistake, AddStar);
            StartRecordVoice(m_CurStudyWord , true);
        }

        void TryAgainLetterRecord()
        {
            AnswerEnd(correctVideos, correctVideos, false, TeacherWordShow, null, null);
            StartRecordVoice(m_CurStudyWord, true );
        }

        void RecordMistake()
        {
            LetterRecordCorrect();
        }

        void LetterRecordCorrect()
        {
            Correct();
            TeacherWordShow();
        }

        /// <summary>
        /// wordIndex goes up before the switch, so calls one to three play words one to three, each
        /// with its own hint step.
        /// </summary>
        void TeacherWordShow()
        {
            GameNext();  
            wordIndex++;
            switch (wordIndex)
            {
                case 1:
                    //教师发音词汇1
                    PlayVideo("SC007_learn_words_1", false, WordRecordGame, false, null, true);
                    StartHint("step_sc007");
                    break;
                case 2:
                    //教师发音词汇2
                    PlayVideo("SC009_learn_words_2", false, WordRecordGame, false, null, true);
                    StartHint("step_sc009");
                    break;
                case 3:
                    //教师发音词汇3
                    PlayVideo("SC011_learn_words_3", false, WordRecordGame, false, null, true);
                    StartHint("step_sc011");
                    break;
            }
        }

        /// <summary>
        /// actionWordRecord is chosen before recording: after the third word the tap game follows,
        /// and otherwise the next word. Word three uses the star clips in place of the plain
        /// correct clips.
        /// </summary>
        void WordRecordGame()
        {
            HintExit(true);
            PlayIdleVideo();
            if (wordIndex == 3)
            {
                actionWordRecord = LetterInteractionGame;
            }
            else
            {
                actionWordRecord = TeacherWordShow;
            }

            m_CurStudyWord = wsList[wordIndex - 1];
            m_CurStudyWordId = wsIdList[wordIndex - 1];

            StartRecordVoice(m_CurStudyWord);
            switch (wordIndex)
            {
                case 1:
                    AnswerEnd(correctVideos, wordMistakeVideos_1, false, WordCorrect, TryAgainWordRecord, AddStarOnlyWin);
                    break;
                case 2:
                    AnswerEnd(correctVideos, wordMistakeVideos_2, false, WordCorrect, TryAgainWordRecord, AddStarOnlyWin);
                    break;
                case 3:
                    AnswerEnd(getStarVideos, wordMistakeVideos_3, false, WordCorrect, TryAgainWordRecord, AddStarOnlyWin);
                    break;
            }
        }

        void WordCorrect()
        {
            Correct();
            actionWordRecord();
        }

        void WordMistake()
        {
            Mistake();
            actionWordRecord();
        }

        /// <summary>
        /// The second try lowers the word's score with CutWsScore and routes a second mistake to
        /// WordMistake. Each word therefore gets at most two tries before the flow moves on.
        /// </summary>
        void TryAgainWordRecord()
        {
            Mistake();
            CutWsScore(m_CurStudyWordId);
            PlayIdleVideo();
            if(wordIndex != 3)
                AnswerEnd(correctVideos, correctVideos, false, WordCorrect, WordMistake, AddStar);
            else 
                AnswerEnd(getStarVideos, getStarVideos, false, WordCorrect, WordMistake, AddStar);
            StartRecordVoice(m_CurStudyWord );
        }

        /// <summary>
        /// Resets wordIndex so the tap rounds count from 1, and subscribes the result handler
        /// before the rounds begin.
        /// </summary>
        void LetterInteractionGame()
        {
            wordIndex = 0;
            GameNext();
            PlayVideo("SC013_word_game_introduction" , false , LetterInteractionGameStart, false, null, true);
            mNoticeManager.Register(NoticeType.VideoGameLevel1Result , OnVideoGameLevelResult);
        }

        /// <summary>
        /// Input stays closed while the round clip starts. mLetterGameTimer then runs Gameing to
        /// open input and start the 10-second round timer. Round three also queues the game-entry
        /// clip.
        /// </summary>
        void LetterInteractionGameStart()
        {
            isTimeOut = false;
            GameNext();
            MouseInputer.Instance.CloseInput();
            wordIndex ++;
            UnityEngine.Events.UnityAction action = PlayIdleVideo;
            switch(wordIndex)
            {
                case 1:
                    PlayVideo("SC014_game_level_1", false, action, false, null, true);
                    break;
                case 2:
                    PlayVideo("SC015_game_level_2", false, action, false, null, true);
                    break;
                case 3:
                    PlayVideo("SC016_game_level_3", false, action, false, null, true);
                    SetToGameNext();
                    break;
            }
            mLetterGameTimer = new FramesTimer(3f , 1);
            mLetterGameTimer.Start(Gameing);
        }
        void Gameing()
        {
            MouseInputer.Instance.OpenInput();
            TimerTool(10f, TimerFinish , TimerUpdate , true , 0.05f );
        }

        void TimerUpdate(float t)
        {
        }

        /// <summary>
        /// Sends false through a pooled notice so a timeout is handled exactly like a wrong tap.
        /// The notice is returned to the pool after the call.
        /// </summary>
        void TimerFinish()
        {
            isTimeOut = true;
            CommonValueNotice<bool> result = Pooling<CommonValueNotice<bool>>.From();
            result.Call(NoticeType.VideoGameLevel1Result , false);
            Pooling<CommonValueNotice<bool>>.To(result);
        }

        /// <summary>
        /// Input and timer are stopped first so no second result lands during the feedback clip.
        /// Rounds one and two always move to the next round. Round three unsubscribes and awards
        /// gameResult stars: for example, right, wrong, right gives 2. A timeout on round three
        /// also calls GameNext an extra time.
        /// </summary>
        void OnVideoGameLevelResult(ref INotice param)
        {            
            MouseInputer.Instance.CloseInput();
            TimerEnd();
            CommonValueNotice<bool> result = (param as CommonValueNotice<bool>);
            wordGameAction = null;
            Debug.Log("点击结果: " + result.Value);
            if (result.Value)
            {
                gameResult ++;
                Correct();
                if (wordIndex == 3)
                {
                    mNoticeManager.Unregister(NoticeType.VideoGameLevel1Result , OnVideoGameLevelResult);
                    wordGameAction = ToGame;
                    AddStar(gameResult);
                    PlayVideo(getStarVideos , false , ()=>{WordGameCorrect();} , false , null);
                }
                else
                {
                    wordGameAction = LetterInteractionGameStart;
                     PlayVideo(correctVideos, false, wordGameAction, false, null);
                }
            }
            else
            {
                Mistake();
                CutWsScore(m_CurStudyWordId);
                if (wordIndex == 3)
                {
                    mNoticeManager.Unregister(NoticeType.VideoGameLevel1Result , OnVideoGameLevelResult);
                    wordGameAction = ToGame;
                    if(isTimeOut)
                    {
                        GameNext();
                    }
                    AddStar(gameResult);
                    PlayVideo(getStarVideos , false , ()=>{WordGameCorrect();} , false , null);
                }
                else
                {
                    wordGameAction = LetterInteractionGameStart;
                     PlayVideo(correctVideos, false, wordGameAction, false, null);
                }
            }
        }

        /// <summary>
        /// Reads wordGameAction when called, so it runs whatever step OnVideoGameLevelResult last
        /// stored.
        /// </summary>
        void WordGameCorrect()
        {
            wordGameAction();
        }

        void SetToGameNext()
        {
            SetNextPlayVideo("SC020_game_enter",true);
        }

        /// <summary>
        /// Marks the game passed, or reports experience lesson 2. It then resets wordIndex and
        /// plays the full-screen game-entry clip that leads into ToGameState.
        /// </summary>
        void ToGame()
        {
            if (!isExperience)
            {
                mGameInstanceManager.PassGame(curVideoGameReadyId);
            }
            else
            {
                ExperienceLesson(2);
            }
            wordIndex = 0;
            CurLessonVideoType = LessonVideoType.Fullscreen;
            PlayVideo("SC020_game_enter" , true , ToGameState , false , null , true);
        }
        void ToGameState()
        {
            mGameInstanceManager.DestroyGamePrefab(curVideoGameReadyId);

            Debug.Log("游戏开始");
            mNoticeManager.Register(NoticeType.PerformanceVideoGameEnd , GameFinish);
            GoToGameState();
        }

        /// <summary>
        /// Holds the song-entry clip muted behind the loading overlay until loadingTimer runs
        /// VideoGameEnd. AllVideoGameFinish follows after the clip.
        /// </summary>
        protected override void GameFinish(ref INotice param)
        {
            base.GameFinish(ref param);

            m_VideoGameManager.loading.SetActive(true);
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = false;
            PlayVideo("SC022_children_song_enter" , true , AllVideoGameFinish , false , null , false);
            m_VideoGameManager.FullScreenPlayerController.IsMute = true;

            loadingTimer = new FramesTimer(3.5f, 1);
            loadingTimer.Start(VideoGameEnd);
        }

        void VideoGameEnd()
        {
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = true;
            m_VideoGameManager.FullScreenPlayerController.PlayVideo();
            m_VideoGameManager.FullScreenPlayerController.IsMute = false;
            m_VideoGameManager.loading.SetActive(false);
        }

        /// <summary>
        /// Closes the player and moves to the children's song state, using the song id set in
        /// VideoGameFlowStart.
        /// </summary>
        void AllVideoGameFinish()
        {
            //播放完了，可以从这里去面板啦
            Debug.Log("视频课程结束!!!");
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            GoToChildrenSongState();
        }
    }
}
