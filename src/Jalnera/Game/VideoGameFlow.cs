/*
 * Runs one video-lesson session. VideoGameFlowStart resets per-session state, looks up the data
 * proxies, builds the feedback video lists and then branches on game type and level. It either
 * plays a greeting scene before a transfer or review start, or moves straight to the in-game or
 * children-song state through the transfer UI. While videos play, subclasses drive answers with
 * PlayVideo, AnswerEnd and StartRecordVoice, and the recording ends in EndRecordVoice and
 * OnGetVoiceResult. These methods share the recording flags, the score and the answer callbacks,
 * so AnswerEnd must store its videos and callbacks before a recording result arrives. Each GoTo
 * method registers a one-shot notice handler and then opens the transfer UI, and that handler sets
 * the next FSM state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.AppointerIOC;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game{
    /// <summary>
    /// 视频游戏流程
    /// </summary>
    public class VideoGameFlow : MonoBehaviour{
        #region field
        /// <summary>
        /// Part of the file name for the saved recording, for example "Record_" + word + ".bin".
        /// This class never assigns it.
        /// </summary>
        [SerializeField]
        protected string m_CurStudyWord = "";
        /// <summary>
        /// Sent as m_WordID in every start-voice notice.
        /// </summary>
        [SerializeField]
        protected int m_CurStudyWordId;
        /// <summary>
        /// Mapped through GetReadyId from the id passed to VideoGameFlowStart. Mistake and Correct
        /// use it to look up the game foundation that receives the answer counts.
        /// </summary>
        public int curVideoGameReadyId;
        /// <summary>
        /// Set back to 0 at the start of each session.
        /// </summary>
        protected int wordIndex;
        [SerializeField]
        protected string curWordId;
        [SerializeField]
        protected RectTransform recordVoiceTimer;
        [SerializeField]
        protected SkeletonGraphic mic;
        [SerializeField]
        protected Button micStop;
        [SerializeField]
        protected Image voiceTimerImage;
        [SerializeField]
        protected VideoGameManager m_VideoGameManager;
        /// <summary>
        /// Root of the greeting scene. ShowSC001Scene fades it in, and it is deactivated once the
        /// video lesson or the game takes over.
        /// </summary>
        public RectTransform SC001_Scene;
        public Image SC001_Scene_Bg;
        protected NoticeManager mNoticeManager;
        protected GameInstanceManager mGameInstanceManager;
        protected ProxyEnMissions mProxyEnMissions;
        protected ProfileProxy mProfileProxy;
        protected List<string> correctVideos;
        protected List<string> mistakeVideos;
        protected List<string> getStarVideos;
        /// <summary>
        /// Looked up lazily on the first transition to the game or to the study report, then
        /// reused.
        /// </summary>
        private MissionFSMComponent missionFSM;
        /// <summary>
        /// Looked up lazily on the first transition to the children-song state.
        /// </summary>
        private AppFSMComponent appFSMComponent;
        private LessonGameFlowDataOperater mFlowDataOperater;
        protected GameFoundation mCurGame;
        /// <summary>
        /// Copied into the game state parameter and the study report parameter when those
        /// transitions run.
        /// </summary>
        protected bool isExperience;
        private LessonVideoType mLessonVideoType;
        /// <summary>
        /// The setter has a side effect. Assigning Threescreen starts face checking on the manager,
        /// and assigning any other value stops it, even when the value has not changed.
        /// </summary>
        public LessonVideoType CurLessonVideoType{
            get{
                return this.mLessonVideoType;
            }
            set{
                this.mLessonVideoType = value;
                if (this.mLessonVideoType == LessonVideoType.Threescreen){
                    this.m_VideoGameManager.StartCheckFace();
                    return;
                }
                this.m_VideoGameManager.EndCheckFace();
            }
        }
        [SerializeField]
        private float playNameDelay = 0.2f;

        /// <summary>
        /// Kept so that OnDestroy can kill the intro fade before its OnComplete runs a callback on
        /// a destroyed object.
        /// </summary>
        private Tweener idleShotscreenTween;

        #endregion field



        #region public
        /// <summary>
        /// 开始视频流程
        /// </summary>
        /// <param name="currentWord">当前课程</param>
        /// <param name="videoGameReadyID">准备 ID</param>
        public virtual void VideoGameFlowStart(string currentWord, int videoGameReadyID, bool _isExperience = false){
            isExperience = _isExperience;
            // Cleared so that Mistake and Correct look up the game foundation again for this
            // session's ready id.
            mCurGame = null;
            mGameInstanceManager = Singletons<GameInstanceManager>.Instance;
            // The star total restarts at zero. Each AddStar call adds to it.
            mGameInstanceManager.LessonStar = 0;
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(ModuleCode.Missions);
            mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(ModuleCode.Profile);
            if (mProfileProxy != null)
            {
                Debug.Log("Children Name is " + mProfileProxy.ChildNickName);
            }
            UIService<UIManager>.Instance.DestroyView<UIWidget>("TransferStudyTitleWidget");
            if (mFlowDataOperater == null){
                mFlowDataOperater = new LessonGameFlowDataOperater();
            }
            wordIndex = 0;
            curWordId = currentWord;
            // The incoming id is turned into a string and translated by the mission data operator.
            // The translated id is the one used for later foundation lookups.
            curVideoGameReadyId = mProxyEnMissions.MissionDataOperater.GetReadyId(videoGameReadyID.ToString());
            m_VideoGameManager.InitPlayerControllers();

            mNoticeManager = Singletons<NoticeManager>.Instance;
            // Removed again in VideoGameEnd after it first fires, and also in OnDestroy.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_VIDEO_GAME_END, VideoGameEnd);
            
            // Rebuilds the feedback lists before any answer can be handled, so lists from an
            // earlier session never carry over.
            SetRandomVideos();
            // Levels 3 and 4 skip filling the word and sentence lists, so wsList, wordStr and
            // wsIdList keep whatever values they already had.
            if (m_VideoGameManager.curLevel != 4 && m_VideoGameManager.curLevel != 3)
            {
                mProxyEnMissions.WordsDataOperater.FillWSListByWordID(ref wordStr, ref curWordId, ref wsList);
                wsIdList = Singletons<AllLettersData>.Instance.GetWsIdFromWord(Int32.Parse(curWordId));
            }
            // Game type 5 plays the greeting, then Transfer for levels 1–3 or ReviewStart for
            // level 4. Type 1 enters the game state, type 7 enters the children-song state, and
            // type 3 reacts only at level 4. Any other value leaves the flow idle after setup.
            int gameType = mProxyEnMissions.GameType;
            switch (gameType)
            {
                case 5:
                    if (m_VideoGameManager.curLevel == 1 || m_VideoGameManager.curLevel == 2 || m_VideoGameManager.curLevel == 3)
                    {
                        PlayLessionInitVideo(Transfer);
                    }
                    else if (m_VideoGameManager.curLevel == 4)
                    {
                        PlayLessionInitVideo(ReviewStart);
                    }
                    break;
                case 1:
                    mGameInstanceManager.SetGameSort(1);
                    // Only type 1 listens for the normal game finish. GameFinish unregisters
                    // itself, and OnDestroy unregisters it as well.
                    mNoticeManager.Register(Consts.NOTICE_GAME_NORMAL_FINISH, GameFinish);
                    GoToGameState();
                    break;
                case 7:
                    GoToChildrenSongState();
                    break;
                case 3:
                    if (m_VideoGameManager.curLevel == 4)
                    {
                        PlayLessionInitVideo(ReviewStart);
                    }

                    break;
            }
        }

        /// <summary>
        /// Unity calls this with false when the app resumes. The current player is then told to
        /// play again so that a paused video continues.
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            if (isPause == false)
            {
                INotice tempiNotice = null;
                VideoErrorPause(ref tempiNotice);
            }
        }

        /// <summary>
        /// The ref INotice signature matches the notice-handler form. Here it is only called
        /// directly, with a null notice, and it does nothing if the manager or the current player
        /// is missing.
        /// </summary>
        private void VideoErrorPause(ref INotice param)
        {
            if (m_VideoGameManager != null)
            {
                if (m_VideoGameManager.currentVideoPlayer != null)
                {
                    m_VideoGameManager.currentVideoPlayer.PlayVideo();
                }
            }
        }

        /// <summary>
        /// 播名字发声音
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="delay"></param>
        /// <returns></returns>
        private IEnumerator PlayNameSound(string childName, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (string.IsNullOrEmpty(childName))
            {
                childName="Aaron";
            }
            Debug.Log("play name "+childName);
            SoundNotice mAudioNotice = Pooling<SoundNotice>.From();
            mAudioNotice.ResourcePath = "lesson_start_audio";
            mAudioNotice.PlayAudio("Hello_"+childName, false);
            Pooling<SoundNotice>.To(mAudioNotice);
        }
        /// <summary>
        /// Sets the type to Greet, which stops face checking. The background and the optional
        /// CanvasGroup are then made fully opaque in one step after a 0.1-second delay.
        /// </summary>
        private void ShowSC001Scene()
        {
            CurLessonVideoType = LessonVideoType.Greet;
            SC001_Scene_Bg.DOFade(1, 0f).SetDelay(0.1f);
            CanvasGroup temp = SC001_Scene.GetComponent<CanvasGroup>();
            if (temp != null)
            {
                temp.DOFade(1, 0f).SetDelay(0.1f);
            }
        }
        /// <summary>
        /// 开始视频进程
        /// 告诉videoGameManager开始播放视频
        /// videoGameManager拿到player的path
        /// player播放
        /// </summary>
        /// <param name="callback"></param>
        private void PlayLessionInitVideo(UnityAction callback)
        {
            ShowSC001Scene();
            // The idle screenshot fades in over 0.3 seconds after a 5-second delay, so the
            // callback runs about 5.3 seconds after this call. The tween is stored so that
            // OnDestroy can kill it.
            idleShotscreenTween = m_VideoGameManager.idle_shotscreen.DOFade(1, 0.3f).SetDelay(5f)
                .OnComplete(() =>
                {
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Moves the video plane under this object, closes the background and hides the greeting
        /// scene. Subclasses can override it to prepare more before playback.
        /// </summary>
        protected virtual void StartVideoLession()
        {
            m_VideoGameManager.SetVideoPlaneParentAndCloseBG(transform);
            SC001_Scene.gameObject.SetActive(false);
        }

        /// <summary>
        /// The review path skips the transfer UI. It prepares the lesson at once through
        /// StudyWayNextStep, shows the loading view for 2 seconds, then starts playback the same
        /// way the transfer completion does.
        /// </summary>
        private void ReviewStart()
        {
            INotice temp = null;
            StudyWayNextStep(ref temp);
            m_VideoGameManager.loading.SetActive(true);
            StartCoroutine(ReviewVideoStart());
        }

        private IEnumerator ReviewVideoStart()
        {
            yield return new WaitForSeconds(2f);
            m_VideoGameManager.loading.SetActive(false);
            INotice temp = null;
            StartPlayFromTransferOver(ref temp);
        }

        /// <summary>
        /// Registers two steps before opening the transfer UI. NOTICE_STUDY_WAY_NEXT prepares the
        /// video lesson, and the attribute-declared notice on StartPlayFromTransferOver starts
        /// playback. Registration comes first so that neither notice is missed.
        /// </summary>
        private void Transfer()
        {
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_STUDY_WAY_NEXT, StudyWayNextStep);
            IOCExtensions.AddNotices(StartPlayFromTransferOver);
            StudyWayTransfer(0, 1, true);
        }
        /// <summary>
        /// One-shot handler: it unregisters itself before preparing the lesson, so a repeated
        /// notice does not rebuild the scene.
        /// </summary>
        private void StudyWayNextStep(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_STUDY_WAY_NEXT, StudyWayNextStep);
            StartVideoLession();
        }

        /// <summary>
        /// Opens the transfer view with this object as owner and with the step, type, mask flag and
        /// current level. The return button is turned off until the target step turns it back on
        /// through GameReturnOpen(true).
        /// </summary>
        protected void StudyWayTransfer(int _curStep,int _transferType,bool _ismask)
        {
            TransferViewProcessUnitUIArg viewUIArg = new TransferViewProcessUnitUIArg();
            viewUIArg.TransferType = _transferType;
            viewUIArg.CurStep = _curStep;
            viewUIArg.IsMask = _ismask;
            viewUIArg.Level = m_VideoGameManager.curLevel;
            UIService<UIManager>.Instance.OpenUI(this, viewUIArg);
            m_VideoGameManager.GameReturnOpen(false);
        }

        [RegisterNotification(NoticeID.TransitionToMV1Over, true, Usage.ProxyCmd.Game, false)]
        private void StartPlayFromTransferOver(ref INotice param)
        {
            StartCoroutine(DelayStartPlay());
        }

        private IEnumerator DelayStartPlay()
        {
            yield return new WaitForSeconds(0.3f); //切换动画结束
            // The full-screen player is allowed to play, then started and unmuted, before the
            // VideoStart hook runs.
            m_VideoGameManager.FullScreenPlayerController.IsCanPlay = true;
            m_VideoGameManager.FullScreenPlayerController.PlayVideo();
            m_VideoGameManager.FullScreenPlayerController.IsMute = false;
            VideoStart();
            // Chooses the opening hint by level. Level 1 uses step_sc001_v1, level 2 uses
            // step_sc001, and level 4 uses ws_id_timing only when the game sort is 1. Level 3 gets
            // no hint.
            switch (m_VideoGameManager.curLevel)
            {
                case 1:
                    StartHint("step_sc001_v1",false);
                    break;
                case 2:
                    StartHint("step_sc001",false);
                    break;
                case 4:
                    if (mProxyEnMissions.GetCurGameSort() == 1){
                        StartHint("ws_id_timing",false,4);
                    }
                    break;
            }
            // Turns back on the return button that StudyWayTransfer turned off.
            m_VideoGameManager.GameReturnOpen(true);
        }

        /// <summary>
        /// Empty hook that runs right after the full-screen video starts playing.
        /// </summary>
        protected virtual void VideoStart(){
        }

        /// <summary>
        /// 设置每个课程的正确错误视频
        /// </summary>
        protected virtual void SetRandomVideos()
        {
            // All three lists are created anew. For levels 3 and 4 they stay empty, and
            // mistakeVideos is never filled here. Passing an empty list to a random-pick overload
            // throws, because Random.Range(0, 0) returns 0 and index 0 does not exist.
            correctVideos = new List<string>();
            mistakeVideos = new List<string>();
            getStarVideos = new List<string>();
            if (m_VideoGameManager.curLevel != 3 && m_VideoGameManager.curLevel != 4)
            {
                //双击正确
                correctVideos.Add("SC018_correct_judge_1");
                correctVideos.Add("SC018_correct_judge_3");
                correctVideos.Add("SC018_correct_judge_4");
                correctVideos.Add("SC018_correct_judge_5");
                correctVideos.Add("SC018_correct_judge_6");
                correctVideos.Add("SC018_correct_judge_7");
                correctVideos.Add("SC018_correct_judge_8");

                //点亮星星
                getStarVideos.Add("SC006_pronunciation_correct_1");
                getStarVideos.Add("SC006_pronunciation_correct_2");
            }

        }
        /// <summary>
        /// 播放待机视频
        /// </summary>
        protected void PlayIdleVideo()
        {
            // Windowed, looping, with no completion callback, so it plays until another video
            // replaces it.
            PlayVideo("SC001_Idle_1", false, null, true);
        }
        /// <summary>
        /// 开始录音
        /// </summary>
        protected void StartRecordVoice(string _word, bool _isReturn = false)
        {
            // Face checking is paused while recording. EndRecordVoice restarts it if the lesson
            // type is still Threescreen.
            m_VideoGameManager.EndCheckFace();
            // When true, no start-voice notice is sent, and the result is later treated as correct
            // without any scoring.
            isReturn = _isReturn;
            isRecording = true;
            // MicRecord runs when the one-shot appear animation finishes, and switches the mic to
            // the looping record state.
            mic.AnimationState.SetAnimation(0, "1_chuxian", false).Complete += MicRecord;
            // 5-second window ticked every 0.03 seconds with no countdown clock shown. When
            // elapsed time reaches 5, EndRecordVoice runs unless TimerEnd has stopped the timer
            // first.
            TimerTool(5f,EndRecordVoice,TimerUpdate,false,0.03f);
            //播放倒计时音效
            PlaySound("video_lesson_siri");
            if (!isReturn)
            {
                VoiceAttributeNotice voiceAttributeNotice = new VoiceAttributeNotice();
                voiceAttributeNotice.mAudio = null;
                // Level 3 asks for evaluation mode 1 and all other levels ask for mode 0. The word
                // content is the same in both branches.
                if (m_VideoGameManager.curLevel == 3)
                {
                    voiceAttributeNotice.m_WordContent =_word;
                    voiceAttributeNotice.m_EvalMode = 1;
                }
                else
                {
                    voiceAttributeNotice.m_WordContent = _word;
                    voiceAttributeNotice.m_EvalMode = 0;
                }
                voiceAttributeNotice.m_ModeType = 1;
                voiceAttributeNotice.m_ScoreCoeff = 1;
                voiceAttributeNotice.m_StorageMode = 1;
                voiceAttributeNotice.m_WordID = m_CurStudyWordId;
                voiceAttributeNotice.SetNoticeName(Consts.NOTICE_CENTER_GAME_START_VOICE);
                mNoticeManager.SendNotice(voiceAttributeNotice);
            }
        }

        /// <summary>
        /// Sends the same start-voice notice as StartRecordVoice, but without the mic animation,
        /// the timer or the isReturn and isRecording flags.
        /// </summary>
        private void StartPhoneMicRecord(string _word)
        {
            VoiceAttributeNotice voiceAttributeNotice = new VoiceAttributeNotice();
            voiceAttributeNotice.mAudio = null;
            if (m_VideoGameManager.curLevel == 3)
            {
                voiceAttributeNotice.m_WordContent = _word;
                voiceAttributeNotice.m_EvalMode = 1;
            }
            else
            {
                voiceAttributeNotice.m_WordContent = _word;
                voiceAttributeNotice.m_EvalMode = 0;
            }
            voiceAttributeNotice.m_ModeType = 1;
            voiceAttributeNotice.m_ScoreCoeff = 1;
            voiceAttributeNotice.m_StorageMode = 1;
            voiceAttributeNotice.m_WordID = m_CurStudyWordId;
            voiceAttributeNotice.SetNoticeName(Consts.NOTICE_CENTER_GAME_START_VOICE);
            mNoticeManager.SendNotice(voiceAttributeNotice);
        }

        /// <summary>
        /// mic出现
        /// </summary>
        /// <param name="trackEntry"></param>
        private void MicRecord(Spine.TrackEntry trackEntry)
        {
            // Shows the stop button, detaches this handler and loops the record animation until
            // EndRecordVoice replaces it.
            micStop.gameObject.SetActive(true);
            mic.AnimationState.Complete -= MicRecord;
            mic.AnimationState.SetAnimation(0, "3_kaishiluyin", true);
        }

        /// <summary>
        /// 头上加星星
        /// </summary>
        /// <param name="starNum"></param>
        /// <param name="starEnd"></param>
        protected void AddStar(int starNum = 1, UnityAction starEnd = null)
        {
            Debug.Log("ADD STAR NUM :"+starNum);
            // Updates the star display and the session total together, so LessonStar matches what
            // was shown.
            m_VideoGameManager.AddStar(starNum, starEnd);
            mGameInstanceManager.LessonStar += starNum;
        }
        /// <summary>
        ///  只看输赢,赢加3颗星
        /// </summary>
        /// <param name="r"></param>
        protected void AddStar(bool r, UnityAction starEnd = null)
        {
            // Fits the UnityAction<bool, UnityAction> shape that AnswerEnd accepts. A correct
            // answer gives 3 stars and a wrong one gives 1.
            if (r)
            {
                AddStar(3,starEnd);
            }
            else
            {
                AddStar(1,starEnd);
            }
        }

        /// <summary>
        /// A correct answer gives 3 stars. A wrong one gives none but still calls starEnd, so the
        /// caller's next step runs either way.
        /// </summary>
        protected void AddStarOnlyWin(bool r, UnityAction starEnd = null)
        {
            if (r)
            {
                AddStar(3,starEnd);
            }
            else
            {
                starEnd?.Invoke();
            }
        }

        #endregion

        #region 录音相关
        
        /// <summary>
        /// 录音计时器
        /// </summary>
        bool isRecording = false;
        //是否跳过结果等待,直接播放视频
        private bool isReturn = false;
        /// <summary>
        /// 计时器
        /// </summary>
        private FramesTimer recordTimer;
        //是否返回结果
        private bool isRecordResult = false;
        /// <summary>
        /// 倒计时进度
        /// </summary>
        /// <param name="_t"></param>
        private void TimerUpdate(float _t)
        {
            // Elapsed seconds over the fixed 5-second window; for example 2.5 gives a fill of 0.5.
            // The 5 must match the total passed to TimerTool in StartRecordVoice.
            var amout = _t / 5f;
            voiceTimerImage.fillAmount = amout;
        }
        /// <summary>
        /// Can be reached from the timer's completion or called from outside. The isRecording guard
        /// makes sure only the first call per recording does any work.
        /// </summary>
        public void EndRecordVoice()
        {
            if (isRecording == false)
            {
                return;
            }
            if (CurLessonVideoType == LessonVideoType.Threescreen)
            {
                m_VideoGameManager.StartCheckFace();
            }
            // Stops the countdown coroutine without its completion callback, so a manual stop does
            // not call this method a second time when the timer runs out.
            TimerEnd();
            micStop.gameObject.SetActive(false);
            mic.AnimationState.SetAnimation(0, "4_luwan+xiaoshi", false);
            // Cleared so that whichever comes first, the real result or the timeout, is handled,
            // and the other is ignored.
            isRecordResult = false;
            if (!isReturn)
            {
                // Starts the fallback timer before sending the stop notice, so RecordTimeout can
                // supply a score if the result callback never arrives.
                recordTimer = new FramesTimer(10, 1, false);
                recordTimer.Start(RecordTimeout);
                VoiceRecordingOverNotice voiceRecordingOverNotice = new VoiceRecordingOverNotice();
                voiceRecordingOverNotice.isSaveInDisk = true;
                voiceRecordingOverNotice.getTAIResult = OnGetVoiceResult;
                if (m_VideoGameManager.curLevel == 3)
                {
                    // Level 3 recordings are saved under a separate file-name prefix from the
                    // other levels.
                    voiceRecordingOverNotice.path = "Record_picbook_" + m_CurStudyWord + ".bin";
                }
                else
                {
                    voiceRecordingOverNotice.path = "Record_" + m_CurStudyWord + ".bin";
                }

                voiceRecordingOverNotice.SetNoticeName(Consts.NOTICE_CENTER_GAME_STOP_VOICE);
                mNoticeManager.SendNotice(voiceRecordingOverNotice);
            }
            else
            {
                // With isReturn set there is nothing to score. A null result is handled at once
                // and still counts as correct because of the isReturn check.
                OnGetVoiceResult(null);
            }

            // In the isReturn branch, OnGetVoiceResult has already finished synchronously by the
            // time this flag is cleared.
            this.isRecording = false;
        }

        private void RecordTimeout()
        {
            // Runs only if no result has arrived. The made-up report scores 50, which is below the
            // pass mark of 60, so the mistake feedback plays unless isReturn is set.
            if(isRecordResult == false)
            {
                Debug.Log("录音回调超时 10 秒未执行,强制跳过,执行下一步");
                AssessmentReport assessmentReport = new AssessmentReport();
                assessmentReport.SuggestedScore = 50f;
                OnGetVoiceResult(assessmentReport);
            }
        }
        /// <summary>
        /// 录音分数
        /// </summary>
        private float score;
        /// <summary>
        /// Lowers the stored score for that id by one with no lower bound here; for example 0
        /// becomes −1.
        /// </summary>
        public void CutWsScore(int wsId)
        {
            int wordScore = Singletons<AllLettersData>.Instance.GetWsScore(wsId);
            Singletons<AllLettersData>.Instance.SetWsScore(wsId, wordScore - 1);
        }
        /// <summary>
        /// 获取录音结果
        /// </summary>
        /// <param name="obj"></param>
        private void OnGetVoiceResult(IAssessmentReport obj)
        {
            // The first result wins. A real result that arrives after the timeout, or a timeout
            // after a real result, is dropped here.
            if (this.isRecordResult)
            {
                Debug.Log("录音返回结果用时超过 10 秒,不处理");
                return;
            }

            if(this.recordTimer != null)
            {
                this.recordTimer.Stop();
            }
            this.isRecordResult = true;

            //如果不是系统返回
            if (obj != null)
            {
                // The suggested score is used as is. A null report scores 0.
                score = obj.SuggestedScore;
                Debug.Log("获得分数:" + score);
            }
            else
            {//系统返回为 null
                score = 0f;
                Debug.Log("录音返回结果为 null");
            }
            // Pass mark is 60: a score of 60 passes and 59.5 fails. isReturn always passes. The
            // answer callbacks set by AnswerEnd must not be null, because they are invoked when
            // the feedback video ends.
            if (this.score >= 60 || this.isReturn)
            {
                Debug.Log("录音正确");
                //播放正确反馈
                if (this.addStarCallback == null)
                {
                    this.PlayVideo(this.correctVideoName, this.isFullScreen, () =>
                    {//完成后回调
                        this.answerCorrectCallback.Invoke();
                    });
                }
                else
                {
                    // Stars are awarded before the feedback video starts, with no continuation.
                    // The answer callback runs only when the video finishes.
                    this.addStarCallback(true, null);
                    this.PlayVideo(this.correctVideoName, this.isFullScreen, () =>
                    {//完成后回调
                        this.answerCorrectCallback.Invoke();
                    });
                }
            }
            else if (this.score < 60)
            {
                Debug.Log("录音错误");
                //播放错误反馈
                if (this.addStarCallback == null)
                {
                    this.PlayVideo(this.mistakeVideoName, this.isFullScreen, () =>
                    {//完成后回调
                        this.answerMistakeCallback.Invoke();
                    });
                }
                else
                {
                    this.addStarCallback(false, null);
                    this.PlayVideo(this.mistakeVideoName, this.isFullScreen, () =>
                    {//完成后回调
                        this.answerMistakeCallback.Invoke();
                    });
                }
            }
        }

        #endregion

        #region 对话相关

        /// <summary>
        /// 对话结束
        /// </summary>
        /// <param name="_correctVideoName"></param>
        /// <param name="_mistakeVideoName"></param>
        /// <param name="_isFullScreen"></param>
        /// <param name="_correctCallback"></param>
        /// <param name="_mistakeCallback"></param>
        protected void AnswerEnd(string _correctVideoName, string _mistakeVideoName, bool _isFullScreen, UnityAction _correctCallback, UnityAction _mistakeCallback = null, UnityAction<bool,UnityAction> _addStar = null)
        {
            // Stores the feedback for the next recording result. If the mistake callback is
            // omitted, the correct callback is used for both outcomes. AddStar(bool, UnityAction)
            // or AddStarOnlyWin can be passed as _addStar.
            correctVideoName = _correctVideoName;
            mistakeVideoName = _mistakeVideoName;
            addStarCallback = _addStar;
            isFullScreen = _isFullScreen;
            answerCorrectCallback = _correctCallback;
            answerMistakeCallback = _mistakeCallback == null ? _correctCallback : _mistakeCallback;
        }
        /// <summary>
        /// 对话结束
        /// </summary>
        /// <param name="_correctVideoName"></param>
        /// <param name="_mistakeVideoName"></param>
        /// <param name="_isFullScreen"></param>
        /// <param name="_correctCallback"></param>
        /// <param name="_mistakeCallback"></param>
        protected void AnswerEnd(List<string> _correctVideosName, List<string> _mistakeVideosName, bool _isFullScreen, UnityAction _correctCallback, UnityAction _mistakeCallback = null, UnityAction<bool,UnityAction> _addStar = null)
        {
            //选择正确视频
            var ran = Random.Range(0, _correctVideosName.Count);
            string _correctVideoName = _correctVideosName[ran];
            ran = Random.Range(0, _mistakeVideosName.Count);
            string _mistakeVideoName = _mistakeVideosName[ran];

            AnswerEnd(_correctVideoName, _mistakeVideoName, _isFullScreen, _correctCallback, _mistakeCallback, _addStar);
        }
        /// <summary>
        /// 对话结束
        /// </summary>
        /// <param name="_correctVideosName"></param>
        /// <param name="_mistakeVideoName"></param>
        /// <param name="_isFullScreen"></param>
        /// <param name="_correctCallback"></param>
        /// <param name="_mistakeCallback"></param>
        protected void AnswerEnd(string _correctVideoName, List<string> _mistakeVideosName, bool _isFullScreen, UnityAction _correctCallback, UnityAction _mistakeCallback = null, UnityAction<bool,UnityAction> _addStar = null)
        {
            //选择正确视频
            var ran = Random.Range(0, _mistakeVideosName.Count);
            string _mistakeVideoName = _mistakeVideosName[ran];

            AnswerEnd(_correctVideoName, _mistakeVideoName, _isFullScreen, _correctCallback, _mistakeCallback, _addStar);
        }
        /// <summary>
        /// 对话结束
        /// </summary>
        /// <param name="_correctVideosName"></param>
        /// <param name="_mistakeVideoName"></param>
        /// <param name="_isFullScreen"></param>
        /// <param name="_correctCallback"></param>
        /// <param name="_mistakeCallback"></param>
        protected void AnswerEnd(List<string> _correctVideosName, string _mistakeVideoName, bool _isFullScreen, UnityAction _correctCallback, UnityAction _mistakeCallback = null, UnityAction<bool,UnityAction> _addStar = null)
        {
            //选择正确视频
            var ran = Random.Range(0, _correctVideosName.Count);
            string _correctVideoName = _correctVideosName[ran];

            AnswerEnd(_correctVideoName, _mistakeVideoName, _isFullScreen, _correctCallback, _mistakeCallback, _addStar);
        }

        #endregion
        /// <summary>
        /// 游戏下一关
        /// </summary>
        protected void GameNext()
        {
            // Broadcasts the request to move on and leaves the handling to listeners of
            // NOTICE_VIDEO_GAME_NEXT.
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_NEXT);
        }
        /// <summary>
        /// 答错了
        /// </summary>
        protected void Mistake(int _count = 1)
        {
            // Looks up the game foundation once per session, by the ready id, and adds the count
            // to its mistake total.
            if (mCurGame == null)
            {
                mCurGame = mGameInstanceManager.GetGameFoundation(curVideoGameReadyId);
            }

            mCurGame.DataMistake += _count;
        }
        /// <summary>
        /// 答对了
        /// </summary>
        protected void Correct(int _count = 1)
        {
            // Same lazy lookup as Mistake, but it adds to the correct total.
            if (mCurGame == null)
            {
                mCurGame = mGameInstanceManager.GetGameFoundation(curVideoGameReadyId);
            }

            mCurGame.DataCorrect += _count;
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="soundName">音效名字</param>
        public void PlaySound(string soundName)
        {
            m_VideoGameManager.PlaySound(soundName);
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="videoName">视频名</param>
        /// <param name="isFullscreen"></param>
        /// <param name="playedEvent"></param>
        /// <param name="_isLoop"></param>
        /// <param name="changeCpmplete">切换视频完成事件</param>
        protected void PlayVideo(string videoName, bool isFullscreen, UnityAction playedEvent, bool _isLoop = false, UnityAction changeCpmplete = null, bool _isPlay = true)
        {
            // The change-complete handler is replaced on every call, and passing null clears any
            // earlier one.
            m_VideoGameManager.VideoPlaneChangeComplete = changeCpmplete;
            if (isFullscreen)
            {
                m_VideoGameManager.VideoFullScreen();
            }
            else
            {
                m_VideoGameManager.VideoWindow(false);
            }
            // Loop, played callback, clip and mute are all applied to currentVideoPlayer as it
            // stands after the screen-mode call above.
            m_VideoGameManager.currentVideoPlayer.IsLoop = _isLoop;
            m_VideoGameManager.currentVideoPlayer.VideoPlayed = playedEvent;
            string path = m_VideoGameManager.SetVideoUrl(videoName);
            m_VideoGameManager.currentVideoPlayer.ChangeVideoClip(path ,_isPlay );
            m_VideoGameManager.currentVideoPlayer.IsMute = false;
        }

        //跳转到3 1波浪驻足
        private void PlayWaveVideo(UnityAction playedEvent)
        {
            // Switches to window mode with true and plays without changing IsLoop, so the previous
            // loop setting stays in effect.
            m_VideoGameManager.VideoWindow(true);
            m_VideoGameManager.currentVideoPlayer.VideoPlayed = playedEvent;
            string ver;
            // Builds the folder and file suffix. Level 3 uses the picture id, level 4 uses only
            // the level, and other levels add the theme. For example, level 1 with theme 2 gives
            // "_common_v1_2/SC001_Idle_wave_v1_2.mp4" under the video path.
            if (m_VideoGameManager.curLevel == 3)
            {
                ver = $"_v{m_VideoGameManager.curLevel}_{m_VideoGameManager.pic_common_id}";
            }
            else if (m_VideoGameManager.curLevel == 4)
            {
                ver = $"_v{m_VideoGameManager.curLevel}";
            }
            else
            {
                ver = $"_v{m_VideoGameManager.curLevel}_{m_VideoGameManager.gameTheme}";
            }
            m_VideoGameManager.currentVideoPlayer.ChangeVideoClip($"{VideoNameConsts.videoPath}_common{ver}/SC001_Idle_wave{ver}.mp4", true);
            m_VideoGameManager.currentVideoPlayer.IsMute = false;
        }

        /// <summary>
        /// 开始小o提示
        /// </summary>
        protected void StartHint(string _stepName,bool isLittleO = true,int _level = -1)
        {
            // Borrows a pooled notice, starts the hint and returns the notice to the pool at once.
            // The default level of −1 is passed through as is.
            LittleOHintNotice littleOHintNotice = Pooling<LittleOHintNotice>.From();
            littleOHintNotice.StartHint(_stepName,isLittleO,_level);
            Pooling<LittleOHintNotice>.To(littleOHintNotice);
        }
        /// <summary>
        /// 小o提示退出
        /// </summary>
        protected void HintExit(bool isLittleO = true,int _level = -1)
        {
            LittleOHintNotice littleOHintNotice = Pooling<LittleOHintNotice>.From();
            littleOHintNotice.ExitHint( isLittleO,_level);
            Pooling<LittleOHintNotice>.To(littleOHintNotice);
        }

        /// <summary>
        /// 读取下一个路径
        /// </summary>
        /// <param name="_nextVideoName"></param>
        protected void SetNextPlayVideo(string _nextVideoName,bool isFullscreen = false)
        {
            // Only queues the next clip on the manager; it does not start playback.
            if (isFullscreen)
            {
                m_VideoGameManager.SetNextVideoWithFullScreen(_nextVideoName);
            }
            else
            {
                m_VideoGameManager.SetNextVideoWithWindow(_nextVideoName);
            }
        }
        
        /// <summary>
        /// 随机播放视频
        /// </summary>
        /// <param name="_randomVideo">随机列表</param>
        /// <param name="isFullscreen"></param>
        /// <param name="playedEvent"></param>
        protected void PlayVideo(List<string> _randomVideo, bool isFullscreen, UnityAction playedEvent, bool _isLoop = false, UnityAction changeCpmplete = null)
        {
            string videoName = "";
            // Picks a random entry, excluding the upper bound. Then the named overload is called
            // with _isPlay left at true.
            int ran = Random.Range(0, _randomVideo.Count);
            videoName = _randomVideo[ran];
            PlayVideo(videoName, isFullscreen, playedEvent, _isLoop, changeCpmplete);
        }
        #region 限时功能
        /// <summary>
        /// 计时
        /// </summary>
        /// <param name="_totalTime"></param>
        /// <param name="_onComplete">计时完成委托</param>
        /// <param name="_onUpdate">计时更新委托</param>
        /// <param name="isOpenClock">是否开启计时器倒计时显示</param>
        /// <param name="_interval"></param>
        public void TimerTool(float _totalTime, Action _onComplete, Action<float> _onUpdate, bool isOpenClock, float _interval = 1.0f)
        {
            // All timers share the isTimer flag. A second TimerTool call while one is running, or
            // a TimerEnd call, affects every running Timer loop.
            isTimer = true;
            StartCoroutine(Timer(_totalTime, _onComplete, _onUpdate, _interval));
            if (isOpenClock)
            {
                ShowClock(true);
            }
        }

        /// <summary>
        /// Set only when a Timer loop reaches its total. It decides whether the completion callback
        /// fires.
        /// </summary>
        private bool isTimerEnd = false;
        private bool isTimer = false;
        /// <summary>
        /// 停止计时(放弃计时回调)
        /// </summary>
        public void TimerEnd()
        {
            Debug.Log("计时结束");
            // Clearing both flags makes the loop stop after its current wait and skip the
            // completion callback.
            isTimerEnd = false;
            isTimer = false;
            ShowClock(false);
        }
        private IEnumerator Timer(float _totalTime, Action _onComplete, Action<float> _onUpdate, float _interval)
        {
            float t = 0;
            while (isTimer)
            {
                // Time moves forward before the first update, so the first callback gets the
                // interval and not 0. With a total of 5 and an interval of 1, updates get 1 to 5
                // and the callback fires after only 4 waits, about 4 seconds.
                t += _interval;
                // The countdown bar moves only while ShowClock(true) is in effect. The update
                // callback runs either way.
                if (isShowClock)
                {
                    var amout = t / _totalTime;
                    m_VideoGameManager.videoGameTimeDown.timeDownProgress.fillAmount = amout;
                }
                _onUpdate?.Invoke(t);
                if (t >= _totalTime)
                {
                    isTimerEnd = true;
                    isTimer = false;
                }
                else
                {
                    yield return new WaitForSeconds(_interval);
                }
            }

            // Fires only when the total was reached. It then hides the clock, even if no clock was
            // shown.
            if (_onComplete != null && isTimerEnd == true)
            {
                _onComplete();
                ShowClock(false);
            }
            yield return 0;
        }

        bool isShowClock = false;
        /// <summary>
        /// 展示计时器
        /// </summary>
        /// <param name="_isOpen"></param>
        public void ShowClock(bool _isOpen = true)
        {
            // Showing resets the bar to empty and slides the model to y −50 over 0.3 seconds.
            // Hiding slides it back to y 50.
            isShowClock = _isOpen;
            if (_isOpen)
            {
                m_VideoGameManager.videoGameTimeDown.timeDownProgress.fillAmount = 0;
                m_VideoGameManager.videoGameTimeDown.timeDownModel.DOAnchorPosY(-50, 0.3f);
            }
            else
            {
                m_VideoGameManager.videoGameTimeDown.timeDownModel.DOAnchorPosY(50, 0.3f);
            }
        }

        #endregion

        /// <summary>
        /// 游戏结束
        /// </summary>
        /// <param name="param"></param>
        private void VideoGameEnd(ref INotice param)
        {
            // One-shot: it unregisters before calling the finish hook, so a repeated end notice
            // has no effect.
            mNoticeManager.Unregister(Consts.NOTICE_VIDEO_GAME_END,VideoGameEnd);
            VideoGameFinish();
        }
        
        /// <summary>
        /// 视频游戏结束
        /// </summary>
        protected virtual void VideoGameFinish()
        {
            // Hook for subclasses; the base version only logs.
            Debug.Log("视频游戏结束!!");
        }
        /// <summary>
        /// 游戏结束
        /// </summary>
        /// <param name="param"></param>
        protected virtual void GameFinish(ref INotice param)
        {
            // Unregisters, exits the hint and puts the video plane back under this object with the
            // greeting scene hidden. Overrides should call the base version to keep this cleanup.
            mNoticeManager.Unregister(Consts.NOTICE_GAME_NORMAL_FINISH, GameFinish);
            HintExit(true,-1);
            m_VideoGameManager.SetVideoPlaneParentAndCloseBG(transform);
            SC001_Scene.gameObject.SetActive(false);
        }

        protected virtual void Update()
        {

        }

        /// <summary>
        /// 进入游戏状态
        /// </summary>
        protected void GoToGameState()
        {
            // Closes the windowed player first so that it is not left playing behind the transfer
            // view.
            m_VideoGameManager.windowScreenPlayerController.CloseVideo();
            IOCExtensions.AddNotices(StudyWayNextStepToGame);
            StudyWayTransfer(1, 1, false);
        }

        [RegisterNotification(NoticeID.InGameNormalOpen, true, Usage.ProxyCmd.Game, false)]
        private void StudyWayNextStepToGame(ref INotice param)
        {
            // Shows the loading view, then points the mission FSM's next state at the normal-game
            // transition. missionFSM.StateParam must be a MissionTransitionStateParam, otherwise
            // the as-cast yields null and the assignment below throws.
            IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", true, "GetSetBoolNotice", "");
            Debug.Log("开启游戏状态");
            if (missionFSM == null)
            {
                missionFSM = FinessECS.SearchComponent<MissionFSMComponent>("missionFSM");
            }
            missionFSM.TransferToNextState = MissionStateName.Transition_Normal;
            if (mGameInstanceManager == null)
            {
                mGameInstanceManager = Singletons<GameInstanceManager>.Instance;
            }
            GameNormalStateParam paramNormal = Pooling<GameNormalStateParam>.From();
            // The parameter comes from the pool and carries every game foundation, this video
            // manager, the flow data operator and the experience flag.
            paramNormal.allGameFoundationList = mGameInstanceManager.AllGameList.Values;
            paramNormal.videoGamePage = m_VideoGameManager;
            paramNormal.gameFlowDataOperater = mFlowDataOperater;
            paramNormal.isExperience = isExperience;
            MissionTransitionStateParam transitionParam = missionFSM.StateParam as MissionTransitionStateParam;
            transitionParam.stateParam = paramNormal;
            transitionParam.transitionViewType = 2;
            CloseCamera();
            m_VideoGameManager.GameReturnOpen(true);
            // Unloads the resources held for the current lesson step once the game state is set
            // up.
            mGameInstanceManager.UnLoadPerRes(mGameInstanceManager.CurLessonStep);
        }

        /// <summary>
        /// 去到欢唱状态
        /// </summary>
        protected void GoToChildrenSongState()
        {
            // Logs the switch, registers the handler and opens transfer step 2 with the mask, in
            // that order.
            Singletons<Tester>.Instance.Log(LogFilterTag.OtherLog, "log: Children song play in lesson process");
            
            IOCExtensions.AddNotices(StudyWayNextStepToChildrenSong);
            StudyWayTransfer(2, 1, true);
        }

        [RegisterNotification(NoticeID.InGameNormalOpen, true, Usage.ProxyCmd.Game, false)]
        private void StudyWayNextStepToChildrenSong(ref INotice param)
        {
            IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", true, "GetSetBoolNotice", "");
            if (appFSMComponent == null)
            {
                // Uses the app FSM, unlike the game and report paths, which use the mission FSM.
                // Its StateParam must also be a MissionTransitionStateParam.
                appFSMComponent = FinessECS.FindComponent<AppFSMComponent>("appFSM");
            }
            appFSMComponent.TransferToNextState = AppTransitionType.TransferToMission;
            ChildrenSongStateParam stateParam = new ChildrenSongStateParam();
            stateParam.StateChanger = this;
            MissionTransitionStateParam transitionSTateParam = appFSMComponent.StateParam as MissionTransitionStateParam;
            transitionSTateParam.stateParam = stateParam;
            if (m_VideoGameManager != null)
            {
                m_VideoGameManager.GameReturnOpen(true);
            }
            // Shuts down the camera, the frame textures and the video views, because the
            // children-song state does not use this page.
            CloseVideoManager();
            mGameInstanceManager.UnLoadPerRes(mGameInstanceManager.CurLessonStep);
        }

        /// <summary>
        /// 进入学习报告状态
        /// </summary>
        /// <param name="index"></param>
        protected void GoToStudyReportState(int index = 2)
        {
            // The transfer step defaults to 2 and can be overridden by the caller. The report
            // handler is registered before the transfer UI opens.
            IOCExtensions.AddNotices(StudyWayNextStepToStudyReport);
            StudyWayTransfer(index, 1, false);
        }

        [RegisterNotification(NoticeID.InGameNormalOpen, true, Usage.ProxyCmd.Game, false)]
        private void StudyWayNextStepToStudyReport(ref INotice param)
        {
            IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", true, "GetSetBoolNotice", "");
            if (missionFSM == null)
            {
                missionFSM = FinessECS.SearchComponent<MissionFSMComponent>("missionFSM");
            }
            ProxyEnMissions proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(ModuleCode.Missions);
            // Without the missions proxy the FSM state is left unchanged, but the return button
            // and the video cleanup still run.
            if (proxyEnMissions != null)
            {
                Debug.Log("当前结束课程 ID: " + proxyEnMissions.CurStudyWordId);
                MissionStudyReportParam reportParam = new MissionStudyReportParam
                {
                    currentWord = proxyEnMissions.CurStudyWordId,
                    isExperience = isExperience,
                    level = m_VideoGameManager.curLevel
                };
                missionFSM.StateParam = reportParam;
                missionFSM.StateName = MissionStateName.StudyReport;
            }
            if (m_VideoGameManager != null)
            {
                m_VideoGameManager.GameReturnOpen(true);
            }
            CloseVideoManager();
        }

        #region utility
        /// <summary>
        /// 关闭所有video相关
        /// </summary>
        private void CloseVideoManager()
        {
            // Closes the camera and clears frame textures on both players; a missing player is
            // skipped. Then it destroys the widget and the page views.
            CloseCamera();
            m_VideoGameManager.FullScreenPlayerController?.CleanFrameTex();
            m_VideoGameManager.windowScreenPlayerController?.CleanFrameTex();
            UIService<UIManager>.Instance.DestroyView<UIWidget>("GameUIComponentWidget");
            UIService<UIManager>.Instance.DestroyView<UIPage>("VideoGameManager");
        }
        /// <summary>
        /// 获取时间计划，service
        /// </summary>
        /// <param name="confName"></param>
        /// <param name="_id"></param>
        /// <param name="picflow"></param>
        /// <returns></returns>
        public List<float> GetTimeConfig(int confName, string _id, string picflow)
        {
            // Returns null when no table model exists for confName, and otherwise the parsed list,
            // which may be empty. StartTiming logs an error for a null list.
            List<float> _timeList = null;
            ModelConfigBase _model = mProxyEnMissions.GetTabelModel(confName);
            if (_model != null)
            {
                string _timeStr = "";
                _model.GetValue(ref _timeStr, _id, picflow);
                _timeList = GetTimeList(_timeStr);
            }

            return _timeList;
        }

        public List<float> GetTimeList(string _timelist)
        {
            List<float> _returnList = new List<float>();
            // Splits on semicolons and drops entries that do not parse. For example "1.5;x;3"
            // gives [1.5, 3], and an empty string gives an empty list.
            string[] times = _timelist.Split(';');
            foreach (var t in times)
            {
                if (float.TryParse(t, out float _t))
                {
                    _returnList.Add(_t);
                }
            }
            return _returnList;
        }

        public void StartTiming(List<float> timingList, Action action, float delay = 0)
        {
            if (timingList == null)
            {
                Debug.LogError("TIMING LIST IS NULL");
                return;
            }
            // Each call clears the stop flag. One coroutine per entry starts at once and waits
            // entry + delay; for example [1, 3] with a delay of 0.5 fires at 1.5 and 3.5 seconds.
            isStopTiming = false;
            foreach (var t in timingList)
            {
                StartCoroutine(TimeingAction(t + delay, action));
                Debug.Log(t);
            }

        }

        /// <summary>
        /// Setting this to true suppresses every pending timed action. The coroutines still wait
        /// out their delay but skip the action.
        /// </summary>
        public bool isStopTiming = false;

        private IEnumerator TimeingAction(float _t, Action action)
        {
            yield return new WaitForSeconds(_t);
            Debug.Log("TIMING START : " + _t);
            if (action != null && !isStopTiming)
            {
                action();
            }
        }

        /// <summary>
        /// 体验课
        /// </summary>
        /// <param name="lesson"></param>
        public void ExperienceLesson(int lesson)
        {
            // Sets the mission data for an experience lesson by number. For numbers outside 1–4 no
            // data is set, but SetGameSort(1) still runs.
            switch (lesson)
            {
                case 1:
                    mGameInstanceManager.SetProxyEnMissionData(MissionType.LITTLE_LESSON_TEN_WORD_PICTURE, mProxyEnMissions.GroupID, "1001", 1,
                        "100014",mProxyEnMissions.Words);
                    break;
                case 2:
                    mGameInstanceManager.SetProxyEnMissionData(MissionType.WORD_LESSON, mProxyEnMissions.GroupID, "2001", 1,
                        "100011",mProxyEnMissions.Words);
                    break;
                case 3:
                    int expID = mGameInstanceManager.CurPicbookExperienceID;
                    string idStr;
                    // Pads the experience id to two digits. For example 7 gives lesson "7007" and
                    // model "700007", while 12 gives "7012" and "700012". Ids of 100 or more are
                    // not padded, so 123 gives "70123".
                    if (expID < 10)
                    {
                        idStr = "0" + expID.ToString();
                    }
                    else
                    {
                        idStr = expID.ToString();
                    }
                    string lessonID = "70" + idStr;
                    string normalModelID = "7000" + idStr;
                    mGameInstanceManager.SetProxyEnMissionData(MissionType.WORD_LESSON, mProxyEnMissions.GroupID, lessonID, 1,
                        normalModelID,mProxyEnMissions.Words);
                    break;
                case 4:
                    mGameInstanceManager.SetProxyEnMissionData(MissionType.WORD_LESSON, mProxyEnMissions.GroupID, "7001", 1,
                        "100015",mProxyEnMissions.Words);
                    break;
            }

            mGameInstanceManager.SetGameSort(1);
        }

        public void OpenCamera()
        {
            // Turns on the camera plane before opening the camera. CloseCamera does not turn the
            // plane off again.
            m_VideoGameManager.cameraPlane.SetActive(true);
            m_VideoGameManager.m_Cam.OpenCam();
        }

        public void CloseCamera()
        {
            m_VideoGameManager.m_Cam.CloseCam();
        }
        #endregion


        #region 选卡游戏/推花游戏 replace data


        //随机提取WORD 和句子
        protected List<string> wsList;
        /// <summary>
        /// wsIdList and wordStr are filled in VideoGameFlowStart from curWordId, for levels other
        /// than 3 and 4.
        /// </summary>
        protected List<int> wsIdList;
        protected string wordStr;
        #endregion
        
        #region 奖励星星动效相关
        /// <summary>
        /// The fields in this region are set by AnswerEnd and read by OnGetVoiceResult when a
        /// recording result or timeout arrives.
        /// </summary>
        protected string correctVideoName;
        protected string mistakeVideoName;
        protected bool isFullScreen;
        protected UnityAction answerCorrectCallback;
        protected UnityAction answerMistakeCallback;
        /// <summary>
        /// Optional star step run before the feedback video, with the pass result and a null
        /// continuation.
        /// </summary>
        protected UnityAction<bool,UnityAction> addStarCallback;
        #endregion
        
        private void OnDestroy()
        {
            // Killing the intro fade keeps its completion callback from running after this object
            // is gone. The notice registrations that outlive it are then removed.
            if (idleShotscreenTween != null)
            {
                idleShotscreenTween.Kill();
            }
            IOCExtensions.RemoveNotices(StudyWayNextStepToStudyReport);
            IOCExtensions.RemoveNotices(StudyWayNextStepToGame);
            IOCExtensions.RemoveNotices(StudyWayNextStepToChildrenSong);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_NORMAL_FINISH, GameFinish);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_VIDEO_GAME_END,VideoGameEnd);
        }

        /// <summary>
        /// 是否是体验课
        /// </summary>
        /// <returns></returns>
        public bool GetIsExperience()
        {
            // Returns the flag given to VideoGameFlowStart, or false before any session starts.
            return this.isExperience;
        }
    }
}
