/*
 * Runs the follow-read mode of a picture book: each page plays its own audio, then a prompt clip,
 * then records the child's voice for a fixed time, scores the result, lights up to three stars and
 * turns the page. A session starts from a notice carrying the page list. Pages change either from
 * a timer after scoring or from horizontal swipes polled every frame, and both go through exit
 * tweens whose completion handlers load the next or previous entry. Timers and tweens call back
 * later, so most callbacks first check misFollowRead and tear down instead of continuing once the
 * mode has been left. On exit, per-page sentence scores are summed into a per-book total, and the
 * best total is kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;

using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;
using ZXing;
using Spine.Unity;
using Object = UnityEngine.Object;

namespace Jalnera.Game
{
    /// <summary>
    /// Drives one follow-read session over the picture, card text and page counter held by
    /// m_PicPanelCom. A session starts in OnClickFollowRead and ends in ToMainPanel, which also
    /// resets the page cursor for the next session.
    /// </summary>
    public class PicbookFollowReadCom : PicbookBase
    {
        /// <summary>
        /// 绘本进出时间
        /// </summary>
        [SerializeField, Range(0.1f, 2f), Header("绘本进出时间")] private float m_PicInOutTime = 1f;
        /// <summary>
        /// Length of one recording in seconds. Both the countdown fill tween and mVoiceInputTimer
        /// use it, so the fill bar empties at the moment input stops.
        /// </summary>
        [Header("进行录音时间")]
        private float m_VoiceInputTime = 4.8f;
         /// <summary>
         /// Pause after a result is shown before BookExitToLeft turns to the next page; used by
         /// ResetWaitTimer and by the null-report branch of OnGetTAIResult.
         /// </summary>
         private float m_VoiceOverWaitTime = 2.5f;

        public RectTransform btn_Goback;
        public RectTransform centerItem;
        public RectTransform leftItem;
        public RectTransform rightItem;
        public GameObject m_contentObj;

        public SkeletonAnimation m_LabaAnimation;

        public AudioClip m_followMe;

        public Text m_phoneText;

        public Button m_ShowClipData;

        private AudioClip tempClip;
        public AudioClip testClip;

        public  AudioSource tmp;


        /// <summary>
        /// Text sent with the start-recording notice. It is taken from the current page's
        /// cardContent, and a default phrase is filled in when that is empty.
        /// </summary>
        private string mWordContent = string.Empty;
        private string _sourceContent = string.Empty;

        /// <summary>
        /// path plus pathDot forms the file name passed with the stop-recording notice and read
        /// back in GetAssetData.
        /// </summary>
        public const string path = "picturebookfile/picturebookfile";
        public const string pathDot =  ".bin";

        [SerializeField]
        private UIEffectGroup m_Effects;

        /// <summary>
        /// True only between InitListenerAndOpenUI and ToMainPanel. Timer and tween callbacks test
        /// it, so work scheduled before leaving the mode tears down instead of running.
        /// </summary>
        public bool misFollowRead=false;

        [SerializeField]
        private AudioClip m_AutoClip;
        [SerializeField]
        private Text m_StarCount;
        [SerializeField]
        private GameObject[] m_Star;
        [SerializeField]
        private GameObject m_Maikefeng;
        [SerializeField]
        private GameObject m_cancelVoiceSprite;
        [SerializeField]
        private Button m_cancelVoiceSpriteBtn;
        [SerializeField]
        private Button m_LabaBtn;
        [SerializeField]
        private GameObject m_cancelVoiceImg;
        [SerializeField]
        private Material m_lastTimeMaterial;
        [SerializeField]
        private SkeletonGraphic m_leftDb;
        [SerializeField]
        private SkeletonGraphic m_rightDb;
        [SerializeField]
        private Image m_process;
        [SerializeField]
        private AudioSource m_StarAudio;

        /// <summary>
        /// Number of stars left unlit for the last result, from 0 to 2: 0 lights all three, 2
        /// lights one. OnShowEndMask reads it.
        /// </summary>
        private int _wincount;
        /// <summary>
        /// Increased by _wincount plus one each time OnShowEndMask shows a result; it is only
        /// written there.
        /// </summary>
        private int starCount;
        private Tweener last_tweener;
        /// <summary>
        /// Timers of the reading chain. mPlayFollowMeTimer waits out the page audio,
        /// mStartVoiceWaitTimer waits out the prompt clip, mVoiceInputTimer ends recording and
        /// mVoiceWaitTimer turns the page after a result.
        /// </summary>
        private FramesTimer mStartVoiceWaitTimer;
        private FramesTimer mVoiceInputTimer;
        private FramesTimer mVoiceWaitTimer;
        private FramesTimer mPlayFollowMeTimer;
        private int mWordId;
        private List<PicbookModuleData> bookList;
        private PicbookModuleData curPicbookUnit;
        /// <summary>
        /// Counts shown pages in the order visited, starting at 1. It is written to
        /// curPicbookUnit.index and shown as the numerator of the page counter.
        /// </summary>
        private int bookIndex;
        private float score;
        private IAssessmentReport curReport;
        /// <summary>
        /// True from the moment a start-recording notice is sent until a result arrives or
        /// recording is cut off. While it is true, resets send OnStopAbnormal and
        /// OnStartVoiceSentence refuses to start again.
        /// </summary>
        private bool isInRecording;
        /// <summary>
        /// Gates swipe handling in CheckTouch. It is set once a page has finished entering and
        /// cleared by ResetVoice and by the swipe itself, so one swipe turns at most one page.
        /// </summary>
        private bool canSlider;
        private Vector2 lastPos;
        private Vector2 currentPos;
        /// <summary>
        /// Direction already acted on during the current touch, so a long drag in one direction
        /// fires only once. It is reset when the touch ends and whenever a page tween starts.
        /// </summary>
        private slideVector currentVector;
        /// <summary>
        /// Seconds accumulated while the finger moves, compared with offsetTime so that movement is
        /// sampled in short windows.
        /// </summary>
        private float timer;

        /// <summary>
        /// Subscribes OnClickFollowRead, the entry point of a session, to the follow-read notice.
        /// </summary>
        public void RegisterItemNotice()
        {
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_PICBOOK_FOLLOWREAD, OnClickFollowRead);
        }

        public void UnRegisterItemNotice()
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_PICBOOK_FOLLOWREAD, OnClickFollowRead);
        }

        /// <summary>
        /// m_Effects is initialised here, before OpenUI can start its enter effect.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_Effects.Init();
        }
       public override void OpenUI()
        {
            base.OpenUI();
            if (m_Effects != null)
            {
                m_Effects.StartEffect("FollowPanelEnter");
            }
        }

        /// <summary>
        /// Unregisters the entry notice, reclaims the recording timers, removes both button
        /// listeners and drops references. curPicbookUnit is passed to Utils.Reclaim before it is
        /// cleared.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_PICBOOK_FOLLOWREAD, OnClickFollowRead);
            DisposeAllTimerAndToNull();
            m_Effects?.Clean();        
            m_Effects = null;
            testClip = null;
            tmp = null;
           

            m_as = null;

            m_StarCount = null;
            Utils.Reclaim(ref m_Star);
            m_Maikefeng = null;
            m_cancelVoiceSprite = null;

            m_cancelVoiceSpriteBtn.onClick.RemoveAllListeners();
            m_LabaBtn.onClick.RemoveAllListeners();
            m_cancelVoiceSpriteBtn = null;
            m_LabaBtn = null;
            m_cancelVoiceImg = null;
            m_lastTimeMaterial = null;
            m_leftDb = null;
            m_rightDb = null;
            m_process = null;
            curReport = null;
            last_tweener = null;
            Utils.Reclaim(curPicbookUnit);
            curPicbookUnit = null;
            bookList = null;
            curPicbookUnit = null;
        }

        /// <summary>
        /// Forces the component back to idle. It leaves follow-read mode, puts a fresh notice with
        /// no path and no callback on the modules proxy, runs the same teardown as ToMainPanel and
        /// restores the fixed anchored positions of the panel parts.
        /// </summary>
        public void ResetItem()
        {
            misFollowRead = false;
            m_contentObj.SetActive(false);
            ResetAllTimer();
            m_PicPanelCom.m_picBook.DOKill();
            // Replacing the notice drops the one StartVoiceInputOnSentenceType may have stored
            // with OnGetTAIResult as its callback.
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).tempPbFollowReadData= new VoiceRecordingOverNotice() ;
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).tempPbFollowReadData.isSaveInDisk = false;
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).tempPbFollowReadData.path = string.Empty;
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).tempPbFollowReadData.getTAIResult = null;
            ResetVoice();
            ToMainPanel();
            m_Panel.SetActive(false);
            btn_Goback.anchoredPosition = new Vector2(171f, -11f);
            m_Panel_right.anchoredPosition = new Vector2(-227f, -375f);
            m_Panel_bottom.anchoredPosition = Vector3.up * 27f;

            centerItem.anchoredPosition = new Vector2(0f, -55f);
            leftItem.anchoredPosition = new Vector2(84f, 69f);
            rightItem.anchoredPosition = new Vector2(-135f, 94f);


        }
        /// <summary>
        /// Opens and activates the panel, starts per-frame swipe polling and attaches the two
        /// button listeners. ToMainPanel undoes each of these. UnityEvent listeners stack, so
        /// entering twice without passing through ToMainPanel would call each handler twice.
        /// </summary>
        private void InitListenerAndOpenUI()
        {
            OpenUI();
            gameObject.SetActive(true);
            Singletons<GameUpdater>.Instance.Add(CheckTouch);
            m_LabaBtn.onClick.AddListener(OnMicoreBtnClick);
            m_cancelVoiceSpriteBtn.onClick.AddListener(OnStopVoiceBtnClick);

            m_PicPanelCom.m_CardContent.gameObject.SetActive(true);
            // The retry button stays disabled until a recording actually starts.
            m_LabaBtn.interactable = false;
            // isAutoPlay is kept false while Renege runs and is only switched on afterwards.
            m_PicPanelCom.isAutoPlay = false;
            
            m_PicPanelCom.Renege();

            m_PicPanelCom.isAutoPlay = true;
            m_PicPanelCom.isFollowRead = true;
            misFollowRead = true;
            ResetVoiceButton();
        }

        /// <summary>
        /// Entry point of a session. The notice goes back to its pool as soon as its list is taken,
        /// so the list is the only thing kept from it. Paging begins at indexInList, which is 2 in
        /// a fresh session, so the first two entries are never shown; mResCount is the count of the
        /// rest. Example: a list of 7 gives mResCount 5, with pages at indices 2 to 6 numbered 1/5
        /// to 5/5.
        /// </summary>
        public void OnClickFollowRead(ref INotice param)
        {
            CommonValueNotice<List<PicbookModuleData>> notice = param as CommonValueNotice<List<PicbookModuleData>>;
            bookList = notice.Value;
            Pooling<CommonValueNotice<List<PicbookModuleData>>>.To(notice);
            InitListenerAndOpenUI();
            if (bookList != null)
            {
                mResCount = bookList.Count-2;
                curPicbookUnit = bookList[indexInList];
                bookIndex++;
                curPicbookUnit.index = bookIndex;
                mWordContent = curPicbookUnit.cardContent;
                m_PicPanelCom.m_CardContent.text = curPicbookUnit.cardContent;
                mWordId = curPicbookUnit.wordId;
                // contentType 0 hides the extra content object; any other type shows it.
                if (curPicbookUnit.contentType == 0)
                {
                    m_contentObj.SetActive(false);
                }
                else
                {
                    m_contentObj.SetActive(true);
                }
                // OnPicEnterFinish runs when the opening page animation ends.
                m_PicPanelCom.PlayOriginPicbook(curPicbookUnit, mResCount, OnPicEnterFinish);
               
            }
            // All stars start hidden, even when the list is null.
            for(int i=0; i < m_Star.Length; i++)
            {
                m_Star[i].SetActive(false);
            }
        }
 
        //入场结束之后
        public void OnPicEnterFinish()
        {
            // Runs after the first page has entered. Types 0 and 1 have nothing to read, so they
            // only start the wait timer that turns the page. Type 2 starts the audio, prompt and
            // recording chain. Other types do nothing, which leaves swiping as the only way on.
            if (!misFollowRead)
            {
                ResetVoice();
                return;
            }
            canSlider = true;
            switch (curPicbookUnit.contentType)
            {
                case 0:
                    OnFirstPageEnterFinish();
                    break;
                case 1:
                    OnFirstPageEnterFinish();
                    break;
                case 2:
                    OnStartVoiceSentence();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same as PageNoDataHandle, except that it reclaims only two timers. ResetWaitTimer then
        /// reclaims and restarts mVoiceWaitTimer itself.
        /// </summary>
        private void OnFirstPageEnterFinish()
        {
            Utils.Reclaim(mVoiceInputTimer);
            Utils.Reclaim(mStartVoiceWaitTimer);
            ResetWaitTimer();
            ResetStarUI();
            Singletons<Tester>.Instance.Log(-1, "此页面无数据! ");

        }

        /// <summary>
        /// Fills a report with one ReportWord per word of a fixed phrase. Each word is marked as
        /// mismatched when Random.Range(0,10) returns 6 to 9, so each word has a 4 in 10 chance of
        /// being marked.
        /// </summary>
        private void SetAutoWord(IAssessmentReport assessmentReport)
        {
            assessmentReport.ReportWords = new List<ReportWord>();
            string[] words = "A is for apple".Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                var _word = new ReportWord();
                _word.Content = words[i];
                if(UnityEngine.Random.Range(0,10)>5)
                {
                    _word.Mismatch = true;
                }
                assessmentReport.ReportWords.Add(_word);
            }
        }
        //语音返回结果
        private void OnGetTAIResult(IAssessmentReport _assessmentReport)
        {
            // Result callback, handed over both with the stop notice and through
            // tempPbFollowReadData. Outside follow-read mode it only tears down. Otherwise it
            // resets the recording UI, scores the report, colours its words and schedules the page
            // turn. A null report is replaced by one with accuracy 70, two mismatches and
            // generated words; in that case the turn is scheduled directly and tmp is given
            // testClip.
            Singletons<Tester>.Instance.Log(-1, "OnGetTAIResult 方法调用");
            if (!misFollowRead)
            {
                Utils.Reclaim(mVoiceInputTimer);
                ResetVoice();
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "misFollowRead 为true 正常流程");
                ResetVoice();
                 m_cancelVoiceSpriteBtn.interactable = false;
                if (_assessmentReport != null)
                {
                    curReport = _assessmentReport;
                    OnGetVoiceResult(_assessmentReport);
                    ShownWord(_assessmentReport);
                    ResetWaitTimer();
                }
                else
                {
                    Singletons<Tester>.Instance.Log(-1, "_assessmentReport 为空 new 一个");

                    _assessmentReport = new AssessmentReport();
                    _assessmentReport.MismatchCount = 2;
                    _assessmentReport.PronAccuracy = 70;
                    curReport = _assessmentReport;
                    SetAutoWord(_assessmentReport);
                    ShownWord(_assessmentReport);
                    OnGetVoiceResult(_assessmentReport);
                    tmp.clip = testClip;
                    mVoiceWaitTimer = new FramesTimer(m_VoiceOverWaitTime, 1, false);
                    mVoiceWaitTimer.Start(BookExitToLeft, null, 1f);
                }

            }
            // Cleared on every path, after the result has been handled.
            isInRecording = false;
        }

        /// <summary>
        /// Rebuilds the card text as rich text. Mismatched words are wrapped in red colour tags,
        /// words are separated by single spaces, and the trailing space is trimmed. Example:
        /// matched "I" and mismatched "ran" give "I &lt;color=red&gt;ran&lt;/color&gt;". A null or
        /// empty word list leaves the existing text untouched.
        /// </summary>
        public void ShownWord(IAssessmentReport report)
        {
            if (report.ReportWords == null || report.ReportWords.Count == 0)
            {
                Singletons<Tester>.Instance.Log(-1, "要显示的单词为空! ");
                return;
            }
            m_PicPanelCom.m_CardContent.text = "";
            for (int i = 0; i < report.ReportWords.Count; i++)
            {
                ReportWord word = report.ReportWords[i];
                if (word.Mismatch)
                {
                    m_PicPanelCom.m_CardContent.text +="<color=red>" + word.Content + "</color> ";
                }
                else
                {
                    m_PicPanelCom.m_CardContent.text += string.Concat(word.Content, " ");
                }
            }
            m_PicPanelCom.m_CardContent.text = m_PicPanelCom.m_CardContent.text.TrimEnd();
        }

        /// <summary>
        /// Reads the report saved under path plus pathDot, shows its words, plays its audio through
        /// tmp at full volume and schedules the page turn. The first log reads curReport.AudioUrl,
        /// so curReport must be set before this is called.
        /// </summary>
        public void GetAssetData()
        {
            Singletons<Tester>.Instance.Log(-1,"要播放的音频url : " + curReport.AudioUrl);
            m_phoneText.text = "";
            var assessmentReport = VoiceInputContainer.GetAssessmentReport(string.Concat(path, pathDot));
            ShownWord(assessmentReport);
            tmp.volume =1f;
            tmp.clip = assessmentReport.GetAudioClip();
            tmp.Play();
            ResetWaitTimer();
        }
        /// <summary>
        /// Reclaims any pending wait timer and starts a new one that calls BookExitToLeft after
        /// m_VoiceOverWaitTime. Outside follow-read mode the fresh timer is reclaimed at once and
        /// the panel is reset. Every path that shows a result, or a page with nothing to read,
        /// moves on through here.
        /// </summary>
        private void ResetWaitTimer()
        {
            Utils.Reclaim(mVoiceWaitTimer);
            mVoiceWaitTimer = new FramesTimer(m_VoiceOverWaitTime, 1, false);
            mVoiceWaitTimer.Start(BookExitToLeft,null, 1f);
            if (!misFollowRead)
            {
                Utils.Reclaim(mVoiceWaitTimer);
                ResetVoice();
                return;
            }
        }

        /// <summary>
        /// Manual stop. It resets without OnStopAbnormal and then ends recording through
        /// OnStopVoice, so the stop notice is still sent with OnGetTAIResult as its callback.
        /// </summary>
        public void OnStopVoiceBtnClick()
        {
            Singletons<Tester>.Instance.Log(-1, "点击停止按钮，停止录音");
            ResetVoiceNormal();
            OnStopVoice();
        }

        /// <summary>
        /// Retry button. It cancels any recording in progress, then restarts the current page.
        /// Types 0 and 1 only restart the page-turn wait; type 2 replays the page audio and prompt,
        /// then records again.
        /// </summary>
        public void OnMicoreBtnClick()
        {
            m_LabaBtn.interactable = false;
            Singletons<Tester>.Instance.Log(-1, "点击麦克风，重复录音");
            m_PicPanelCom.m_picBook.DOKill();
             ResetVoice();
            if (isInRecording)
            {
              "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
              isInRecording = false;
            }

            switch (curPicbookUnit.contentType)
            {
              
                case 0:
                    ResetAllTimer();
                    ResetWaitTimer();
                    break;
                case 1:
                    ResetAllTimer();
                    ResetWaitTimer();
                    break;
                case 2:
                    OnStartVoiceSentence();
                    break;
                default:
                    break;
            }
        }

        [SerializeField]
        private AudioSource m_as;
        /// <summary>
        /// List position of the current page. Index 2 is the first shown page, and ToMainPanel puts
        /// the cursor back to 2.
        /// </summary>
        private int indexInList = 2;
       
        
        //开始录音（句子）
        private void OnStartVoiceSentence()
        {

            // First step of the reading chain. The page's own clip is loaded into m_as when there
            // is one; otherwise m_as keeps its previous clip, which still sets the first wait, so
            // m_as must hold a clip here. Example: a 3 s clip gives a 3.5 s wait before
            // OnPlayFollowMeTimerOver.
            if (curPicbookUnit.audioClip != null && curPicbookUnit.contentType>0)
            {
                m_as.clip = curPicbookUnit.audioClip;

            }
            // A second start while recording is ignored, before any animation or timer changes.
            if (isInRecording)
            {
               
                Singletons<Tester>.Instance.Log(-1, "正在录音，不要重复录音");
                return;
            }
            Singletons<Tester>.Instance.Log(-1, "OnStartVoiceSentence");
            m_LabaAnimation.AnimationState.ClearTracks();
            m_LabaAnimation.AnimationState.SetAnimation(0, "xiaolaba_luyin_01", true);
            if (!misFollowRead)
            {
                m_PicPanelCom.m_picBook.DOKill();
                ResetVoice();
                return;
            }

            for (int i = 0; i < m_Star.Length; i++)
            {
                m_Star[i].SetActive(false);
            }
            // The countdown bar is refilled for the new recording.
            m_process.fillAmount = 1f;
            // Playback starts only if m_as is not already playing, so a clip that is still running
            // is not restarted.
            if(!m_as.isPlaying)
            {
                m_as.Play();
            }

            mPlayFollowMeTimer = new FramesTimer(m_as.clip.length + 0.5f, 1, false);
            mPlayFollowMeTimer.Start(OnPlayFollowMeTimerOver, null, 1f);
            
        }


        /// <summary>
        /// Second step. It switches the speaker animation to idle and, if the page has its own
        /// clip, plays m_followMe through m_as. It then waits that clip's length plus 0.5 s before
        /// recording starts; for example, a 1.2 s prompt gives a 1.7 s wait. If the mode has been
        /// left, the timer is created but never started.
        /// </summary>
        private void OnPlayFollowMeTimerOver()
        {
            m_LabaAnimation.AnimationState.ClearTracks();
            m_LabaAnimation.AnimationState.SetAnimation(0, "xiaolaba_daiji", false);
            if (curPicbookUnit.audioClip != null)
            {
                m_as.Stop();
                m_as.clip = m_followMe;

                m_as.Play();
            }

            mStartVoiceWaitTimer = new FramesTimer(m_as.clip.length+0.5f, 1, false);
            if (!misFollowRead)
            {
                m_PicPanelCom.m_picBook.DOKill();
                ResetVoice();
                return;
            }
            mStartVoiceWaitTimer.Start(StartVoiceInputOnSentenceType, null, 1f);
        }

        /// <summary>
        /// Word-level variant of starting input, with the same UI and timing as the sentence
        /// variant. Its notice carries 0 instead of 1 right after tmp and passes mWordId. It stores
        /// no callback notice on the proxy, and its timer ends in StopVoiceInput.
        /// </summary>
        private void StartVoiceInputOnWordType()
        {
            if (mWordContent.IsNullOrEmpty())
            {
                mWordContent = "Talking";
            }
            "OnStartVoice".Var(tmp).Var(0).Var(0).Var(1f).Var(1).Var(mWordContent).Var(mWordId).VarEnd<INotice>("Notice", null, false);


            StartVoiceUI();
            m_process.DOFillAmount(0f, m_VoiceInputTime);
            m_cancelVoiceSpriteBtn.interactable = true;
            m_LabaBtn.interactable = true;

            mVoiceInputTimer = new FramesTimer(m_VoiceInputTime, 1, false);
            isInRecording = true;
            if (!misFollowRead)
            {
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
                Utils.Reclaim(mVoiceInputTimer);
                m_PicPanelCom.m_picBook.DOKill();
                ResetVoice();
                return;
            }
            mVoiceInputTimer.Start(StopVoiceInput, null, 1f);

        }
        /// <summary>
        /// Timer end of a word recording. It ends the recording through OnStopVoice unless the mode
        /// has been left.
        /// </summary>
        private void StopVoiceInput()
        {
            last_tweener = null;
            if (!misFollowRead)
            {
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
                Utils.Reclaim(mVoiceInputTimer);
                ResetVoice();
                return;
            }
            OnStopVoice();
        }

        /// <summary>
        /// Third step for sentences. It tells the recorder to start and stores a pooled,
        /// not-saved-to-disk VoiceRecordingOverNotice on the modules proxy with OnGetTAIResult as
        /// getTAIResult. It then starts the recording UI and countdown and arms mVoiceInputTimer.
        /// Example: with 4.8 s, the fill bar drains from 1 to 0 just as the timer fires.
        /// </summary>
        private void StartVoiceInputOnSentenceType()
        {
            // A fixed fallback text is used when the page has no card text.
            if (mWordContent.IsNullOrEmpty())
            {
                mWordContent = "My Talking";
            }
             "OnStartVoice".Var(tmp).Var(1).Var(0).Var(1f).Var(1).Var(mWordContent).Var(0).VarEnd<INotice>("Notice", null, false);

            VoiceRecordingOverNotice notice = Pooling<VoiceRecordingOverNotice>.From();
            notice.isSaveInDisk = false;
            notice.path = string.Empty;
            notice.getTAIResult = OnGetTAIResult;
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).tempPbFollowReadData = notice;

             StartVoiceUI(); 
            m_process.DOFillAmount(0f, m_VoiceInputTime);
            m_cancelVoiceSpriteBtn.interactable = true;
           
            m_LabaBtn.interactable = true;

            mVoiceInputTimer = new FramesTimer(m_VoiceInputTime, 1, false);
            isInRecording = true;
            if (!misFollowRead)
            {
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
                Utils.Reclaim(mVoiceInputTimer);
                m_PicPanelCom.m_picBook.DOKill();
                ResetVoice();
                return;
            }
            mVoiceInputTimer.Start(OnVoiceInputTimerOver, null, 1f);
        }
        /// <summary>
        /// Timer end of a sentence recording; handled the same way as StopVoiceInput.
        /// </summary>
        private void OnVoiceInputTimerOver()
        {
            last_tweener = null;
            if (!misFollowRead)
            {
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
                Utils.Reclaim(mVoiceInputTimer);
                ResetVoice();
                return;
            }
            OnStopVoice();
        }
        /// <summary>
        /// Ends recording. It restores the idle UI and rewinds the panel, then sends the stop
        /// notice with the file name and OnGetTAIResult as the result callback. Outside the mode it
        /// sends OnStopAbnormal instead, so no result is requested.
        /// </summary>
        private void OnStopVoice()
        {
            Singletons<Tester>.Instance.Log(-1, "绘本中的OnStopVoice");
           
            SetBookToStart();
            if (!misFollowRead)
            {
                Utils.Reclaim(mVoiceInputTimer);
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
                m_PicPanelCom.m_picBook.DOKill();
                ResetVoice();
                return;
            }
           
            "OnStopVoice".Var(false).Var(path + pathDot).Var<Action<IAssessmentReport>>(OnGetTAIResult).VarEnd<INotice>("Notice", null, false);
        }

        /// <summary>
        /// Turns the report into a star count according to its evaluation type and shows the stars;
        /// other types change neither stars nor score. Only sentence results reach the stored
        /// per-page score.
        /// </summary>
        public void OnGetVoiceResult(IAssessmentReport report)
        {
            switch (report.EvalType)
            {
                //判断单词
                case AssessmentType.EVALTYPE_WORD:
                    SetWordWinCount(ref report); OnShowEndMask();
                    break;
                //判断句子
                case AssessmentType.EVALTYPE_SENTENCE:
                    SetScentenseWinCount(ref report);
                    OnShowEndMask();
                    break;
                default:
                    break;
            }
        }

       
        /// <summary>
        /// Word rating by PronAccuracy: above 85 leaves 0 stars unlit, above 60 up to 85 leaves 1,
        /// and 60 or less leaves 2. Example: 72 falls in the middle band, so two stars light.
        /// </summary>
        private void SetWordWinCount(ref IAssessmentReport report)
            {
            if (report.PronAccuracy > 85)
            {
                _wincount = 0;
            }
            else if (report.PronAccuracy > 60 & report.PronAccuracy <= 85)
            {
                _wincount = 1;
            }
            else if (report.PronAccuracy <= 60)
            {
                _wincount = 2;
            }
        }
        /// <summary>
        /// Sentence rating by mismatched words. None gives score 3 and all stars, one gives 2 and
        /// two stars, two or more give 1 and one star, and an empty word list scores 0 with one
        /// star. A negative MismatchCount matches no branch, so the score stays 0 and _wincount
        /// keeps its previous value.
        /// </summary>
        private void SetScentenseWinCount(ref IAssessmentReport report)
        {
            int _curScore=0;
            //是空的时候
            if (report.ReportWords == null || report.ReportWords.Count == 0)
            {
                _curScore = 0;
                _wincount = 2;
            }//没有一个读错的情况
            else if (report.MismatchCount == 0)
            {
                _curScore = 3;
                _wincount = 0;
            }
            else if (report.MismatchCount == 1)
            {
                _curScore = 2;
                _wincount = 1;
            }
            else if (report.MismatchCount >= 2)
            {
                _curScore = 1;
                _wincount = 2;
            }
            SetOnePictureScore(_curScore);
        }

        private void SetOnePictureScore(int _curScore)
        {
            Singletons<Tester>.Instance.Log(-1,("warning: 绘本评分："+ _curScore.ToString()));
            UpdateBookScoreData(_curScore);
        }

        /// <summary>
        /// Stores the page score under the page's pb_id in the session dictionary, overwriting any
        /// earlier attempt, so only the last attempt per page counts. Pages of type 0 and a null
        /// current page are not stored.
        /// </summary>
        private void UpdateBookScoreData(int _curScore)
        {
            var _dicPicbookScore = ProxyEnMission.CurPicbookReadingScore;

            int _curPicbookId = 0;

            if (curPicbookUnit != null && curPicbookUnit.contentType != 0)
            {
                _curPicbookId = curPicbookUnit.pb_id;
                if (_dicPicbookScore.IsContainsKey(_curPicbookId))
                {
                    _dicPicbookScore[_curPicbookId] = _curScore;
                }
                else
                {
                    _dicPicbookScore.Put(_curPicbookId, _curScore);
                }
                Singletons<Tester>.Instance.Log(-1, ("warning: 现在绘本评分："+ _curPicbookId.ToString()+ "  ...  "+ _dicPicbookScore[_curPicbookId].ToString()));
            }
        }

        /// <summary>
        /// Closes a book. It sums and clears the session's page scores, records the sum under
        /// pbtype_id in the proxy, keeps the best total in PlayerPrefs and broadcasts a score
        /// update. The proxy entry is written before SaveNewTotal runs, so it holds this session's
        /// sum even when PlayerPrefs keeps a higher one.
        /// </summary>
        private void SaveOneBookScore()
        {
            var _dicScore = ProxyEnMission.TotalOnePicbookReadingScore;
            int _curKey = curPicbookUnit.pbtype_id;

            // The PlayerPrefs key is the child id followed directly by the book type id, so best
            // totals are kept per child and book type.
            string curUserKey = ProfileProxy.ChildID + curPicbookUnit.pbtype_id.ToString();


            int _total = ParseScore();
            if (_dicScore.IsContainsKey(_curKey))
            {
                _dicScore[_curKey] = _total;
            }
            else
            {
                _dicScore.Put(_curKey, _total);
            }

            SaveNewTotal(curUserKey, ref _total);

            NoticeManagerExtensions.Dispatch(Consts.NOTICE_UPDATE_PICBOOKE_SCORE, false);
        }
        /// <summary>
        /// Keeps the larger of the stored and new totals. Example: stored 9 and new 7 leave 9 on
        /// disk and set total to 9; stored 5 and new 7 write 7. PlayerPrefs.Save is called on every
        /// path.
        /// </summary>
        private void SaveNewTotal(string curUserKey, ref int total)
        {
            if (PlayerPrefs.HasKey(curUserKey))
            {
                int _score = PlayerPrefs.GetInt(curUserKey);
                if (_score > total)
                {
                    total = _score;
                }
                else
                {
                    PlayerPrefs.SetInt(curUserKey, total);
                }
            }
            else
            {
                PlayerPrefs.SetInt(curUserKey, total);
            }

            PlayerPrefs.Save();
        }
        /// <summary>
        /// Sums all per-page scores of the session and then clears them, so the next book starts
        /// from zero. Example: pages scored 3, 2 and 1 give 6.
        /// </summary>
        private int ParseScore()
        {
            var ScoreDictionary = ProxyEnMission.CurPicbookReadingScore;
            var temp = ScoreDictionary.Values;

            int perScore = temp.Count;
            int tempCount = 0;
            for (int i = 0; i < perScore; i++)
            {
                tempCount += temp[i];
            }
            ScoreDictionary.Clear(false);
            return tempCount;
        }
        /// <summary>
        /// Restarts the star sound and lights stars from index 2 down to _wincount, each scaling
        /// from 8 to 1.1 over 0.5 s. Example: _wincount 1 lights stars 2 and 1. m_Star needs at
        /// least three entries.
        /// </summary>
        private void OnShowEndMask()
        {
            if (_wincount >= 0)
            {
                if (m_StarAudio.isPlaying)
                {
                    m_StarAudio.Stop();
                }
                m_StarAudio.Play();
            }
            for (int i = 2; i >= _wincount; i--)
            {
                if (i < 0)
                {
                    break;
                }
                m_Star[i].SetActive(true);
                m_Star[i].transform.localScale = new Vector3(8f, 8f, 8f);
                m_Star[i].transform.DOScale(Vector3.one * 1.1f,0.5f);
            }
            starCount += _wincount + 1;
        }

        /// <summary>
        /// Slides the picture off to the left; when the tween ends, OnToLeftFinish loads the next
        /// entry. Reached from the wait timer after a result and from a left swipe.
        /// </summary>
        public void BookExitToLeft()
        {
            Singletons<Tester>.Instance.Log(-1, "绘本跟读 往左滑");
            ResetVoiceButton();
            currentVector = slideVector.nullVector;
            Image pic = m_PicPanelCom.m_picBook;
            Text cardContent = m_PicPanelCom.m_CardContent;
            Text cardIndex = m_PicPanelCom.m_CardIndex;
            pic.transform.DOMoveX(-40f, m_PicInOutTime).OnComplete(OnToLeftFinish);
           
        }

        /// <summary>
        /// Slides the picture off to the right, towards the previous entry. On the first shown page
        /// the session is closed first; ToMainPanel then clears misFollowRead, so OnToRightFinish
        /// only resets when the tween ends.
        /// </summary>
        public void BookExitToRight()
        {
            ResetVoiceButton();
            currentVector = slideVector.nullVector;
            Image pic = m_PicPanelCom.m_picBook;
            Text cardContent = m_PicPanelCom.m_CardContent;
            Text cardIndex = m_PicPanelCom.m_CardIndex;
            if(indexInList==2)
            {
                SaveOneBookScore();
                ResetAllTimer();
                ToMainPanel();
            }
            pic.transform.DOMoveX(40f, m_PicInOutTime).OnComplete(OnToRightFinish);
        }
        /// <summary>
        /// Moves the cursor forward after the exit tween. Past the last entry, the book is scored
        /// and the session closed; otherwise the next entry's picture, text, counter and content
        /// object are applied. SetPicToStart and BookEnter run in both cases. Example: with 7
        /// entries, leaving index 6 makes the cursor 7, which closes the book.
        /// </summary>
        private void OnToLeftFinish()
        {
            Image pic = m_PicPanelCom.m_picBook;
            Text cardContent = m_PicPanelCom.m_CardContent;
            Text cardIndex = m_PicPanelCom.m_CardIndex;

            if (!misFollowRead)
            {
                ResetVoice();
                return;
            }
            currentVector = slideVector.nullVector;
            if (curPicbookUnit != null)
            {
                indexInList++;
               
                if (indexInList >= bookList.Count)
                {
                    SaveOneBookScore();
                    ResetVoice();
                    ToMainPanel();
                }
                else
                {
                    curPicbookUnit = bookList[indexInList];
                    pic.sprite = curPicbookUnit.cardImg;
                    cardContent.text = curPicbookUnit.cardContent;
                    bookIndex++;
                    curPicbookUnit.index = bookIndex;
                    mWordContent = curPicbookUnit.cardContent;
                    mWordId = curPicbookUnit.wordId;    

                    if (curPicbookUnit.contentType == 0)
                    {
                        m_contentObj.SetActive(false);
                    }
                    else
                    {
                        m_contentObj.SetActive(true);
                    }
                    cardIndex.text = curPicbookUnit.index + "/" + mResCount;
                }
            }
            m_PicPanelCom.SetPicToStart();
            BookEnter();

        }

        /// <summary>
        /// Mirror of OnToLeftFinish moving backwards. Going below index 2 closes the book;
        /// otherwise the previous entry is applied and bookIndex counts down. The picture is placed
        /// with SetPicToEnd before it enters.
        /// </summary>
        private void OnToRightFinish()
        {
            Image pic = m_PicPanelCom.m_picBook;
            Text cardContent = m_PicPanelCom.m_CardContent;
            Text cardIndex = m_PicPanelCom.m_CardIndex;

            if (!misFollowRead)
            {
                ResetVoice();
                return;
            }


            if (curPicbookUnit != null)
            {
                indexInList--;
                if (indexInList < 2)
                {
                    SaveOneBookScore(); 
                    ResetVoice();
                    ToMainPanel();
                }
                else
                {
                    curPicbookUnit = bookList[indexInList];
                    pic.sprite = curPicbookUnit.cardImg;
                    cardContent.text = curPicbookUnit.cardContent;
                    bookIndex--;
                    curPicbookUnit.index = bookIndex;
                    mWordContent = curPicbookUnit.cardContent;
                    mWordId = curPicbookUnit.wordId;

                    if (curPicbookUnit.contentType == 0)
                    {
                        m_contentObj.SetActive(false);
                    }
                    else
                    {
                        m_contentObj.SetActive(true);
                    }
                    cardIndex.text = curPicbookUnit.index + "/" + mResCount;
                }
            }
            m_PicPanelCom.SetPicToEnd();
            BookEnter();
        }
        /// <summary>
        /// Slides the picture to the x of m_CenterPos's anchored position, then continues in
        /// OnBookEnterFinish.
        /// </summary>
        public void BookEnter()
        {
            ResetVoiceButton();
            currentVector = slideVector.nullVector;
            Image pic = m_PicPanelCom.m_picBook;
            var CenterPos = m_PicPanelCom.m_CenterPos;
            float x = CenterPos.anchoredPosition.x;
            pic.transform.DOMoveX(x, m_PicInOutTime).OnComplete(OnBookEnterFinish);
        }
        private void OnBookEnterFinish()
        {

            // Same dispatch as OnPicEnterFinish, used for every later page; swipes are re-enabled
            // once the page is in place.
            if (!misFollowRead)
            {
                ResetVoice();
                return;
            }
            canSlider = true;
            switch (curPicbookUnit.contentType)
            {
                case 0:
                    PageNoDataHandle();
                    break;
                case 1:
                    PageNoDataHandle();
                    break;
                case 2:
                    OnStartVoiceSentence();
                    break;
                default:
                    break;
            }
           
        }
        /// <summary>
        /// Pages with nothing to read: the stars are hidden and the page turns by itself after
        /// m_VoiceOverWaitTime.
        /// </summary>
        private void PageNoDataHandle()
        {
            ResetAllTimer();
            ResetWaitTimer();
            ResetStarUI();
            Singletons<Tester>.Instance.Log(-1, "此页面无数据"); 
        }
        /// <summary>
        /// Gives the mic area its recording look. It hides m_Maikefeng, shows the cancel parts and
        /// both looping side animations, and tweens the material's _Angle to 0 over 4.1 s.
        /// </summary>
        private void StartVoiceUI()
        {
            last_tweener = m_lastTimeMaterial.DOFloat(0f, "_Angle", 4.1f);
            m_Maikefeng.SetActive(false);
            if(m_cancelVoiceImg != null)
            {
                m_cancelVoiceImg.SetActive(true);
            }
            m_cancelVoiceSprite.SetActive(true);
            m_rightDb.gameObject.SetActive(true);
            m_leftDb.gameObject.SetActive(true);
            m_rightDb.AnimationState.SetAnimation(0, "bolang_3", true);
            m_leftDb.AnimationState.SetAnimation(0, "bolang_3", true);
            last_tweener = m_lastTimeMaterial.DOFloat(0f, "_Angle", 4.1f);
        }
        /// <summary>
        /// Undoes StartVoiceUI. It disables the retry button, restores the idle look, sets _Angle
        /// back to 6.28, resets the side animations and stops m_as, which also cuts any page or
        /// prompt audio.
        /// </summary>
        private void ResetVoiceUI()
        {
            m_LabaBtn.interactable = false;
            if (m_Maikefeng != null)
            {
                m_Maikefeng.SetActive(true);
            }
            if (m_cancelVoiceImg != null)
            {
                m_cancelVoiceImg.SetActive(false);
            }
            m_lastTimeMaterial.SetFloat("_Angle", 6.28f);
            if (m_rightDb != null && m_leftDb != null)
            {
                m_rightDb.gameObject.SetActive(false);
                m_leftDb.gameObject.SetActive(false);

                if (m_rightDb.AnimationState != null && m_leftDb.AnimationState != null)
                {
                    m_rightDb.AnimationState.SetAnimation(0, "animation", false);
                    m_leftDb.AnimationState.SetAnimation(0, "animation", false);
                }
            }
            if(m_as != null)
            {
                m_as.Stop();
            }
        }
        /// <summary>
        /// Called when recording ends: idle UI, a full countdown bar, and the panel rewound through
        /// RenegeWithoutVisible.
        /// </summary>
        private void SetBookToStart()
        {
            ResetVoiceUI();
            m_process.DOKill();
            m_process.fillAmount = 1f;
            m_PicPanelCom.RenegeWithoutVisible();
        }
        private void ResetStarUI()
        {
            for (int i = 0; i < m_Star.Length; i++)
            {
                m_Star[i].SetActive(false);
                m_Star[i].transform.localScale = Vector3.one * 1.1f;
            }
        }
        /// <summary>
        /// Teardown shared by most exit paths. It reclaims all timers, kills panel and picture
        /// tweens, blocks swipes and aborts a live recording with OnStopAbnormal. It also restores
        /// the idle UI, refills the bar, clears the last report and hides the stars. It does not
        /// leave follow-read mode; ToMainPanel does that.
        /// </summary>
        private void ResetVoice()
        {
            ResetAllTimer();
            m_PicPanelCom.DOKill();
            m_PicPanelCom.m_picBook.DOKill();
            canSlider = false;
            if (isInRecording)
            {
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
            }
            isInRecording = false;
            ResetVoiceUI();
            ResetVoiceButton();
            m_process.DOKill();
            m_process.fillAmount = 1f;
            _wincount = 0;
            curReport = null;
            ResetStarUI();
            m_cancelVoiceSpriteBtn.interactable = false;
        }
        /// <summary>
        /// Same as ResetVoice but sends no OnStopAbnormal. Used when the child stops recording by
        /// hand, which is followed by a normal OnStopVoice.
        /// </summary>
        private void ResetVoiceNormal()
        {
            ResetAllTimer();
            m_PicPanelCom.DOKill();
            m_PicPanelCom.m_picBook.DOKill();
            canSlider = false;
            isInRecording = false;
            ResetVoiceUI();
            ResetVoiceButton();
            m_process.DOKill();
            m_process.fillAmount = 1f;
            _wincount = 0;
            curReport = null;
            ResetStarUI();
            m_cancelVoiceSpriteBtn.interactable = false;
        }
        
        private void ToMainPanel()
        {
            // Ends the session. It tears down, stops swipe polling, leaves follow-read mode and
            // rewinds the panel. It resets the cursor to 2 and the page number to 0, removes the
            // button listeners, sets Time.timeScale to 1 and sends the exit notice. Callbacks
            // still pending see misFollowRead as false afterwards and stop.
            ResetVoice();
            Singletons<GameUpdater>.Instance.Remove(CheckTouch);
            misFollowRead = false;
            Utils.Reclaim(mPicStopTimer);
            m_PicPanelCom.isFollowRead = false;
            m_PicPanelCom.isAutoPlay = false;        
           
            m_PicPanelCom.Renege();
            curPicbookUnit = null;
            indexInList = 2;
            bookIndex = 0;
            m_Panel.SetActive(false);
            m_LabaBtn.onClick.RemoveListener(OnMicoreBtnClick);
            m_cancelVoiceSpriteBtn.onClick.RemoveListener(OnStopVoiceBtnClick);
            Time.timeScale = 1f;
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_GAME_PICBOOK_EXIT);
        }

        /// <summary>
        /// Reclaims all four timers of the reading chain; each step creates its timer afresh.
        /// </summary>
        private void ResetAllTimer()
        {
            Utils.Reclaim(mVoiceInputTimer);
            Utils.Reclaim(mStartVoiceWaitTimer);
            Utils.Reclaim(mVoiceWaitTimer);          
            Utils.Reclaim(mPlayFollowMeTimer);
        }
        private void DisposeAllTimerAndToNull()
        {
            Utils.Reclaim(mVoiceInputTimer);
            Utils.Reclaim(mStartVoiceWaitTimer);
            Utils.Reclaim(mVoiceWaitTimer);
            mVoiceInputTimer = null;
            mStartVoiceWaitTimer = null;
            mVoiceWaitTimer = null;
        }
        private void ResetVoiceButton()
        {
            m_cancelVoiceSpriteBtn.interactable = false;
        }


        /// <summary>
        /// Minimum seconds of finger movement between two position samples in CheckTouch.
        /// </summary>
        public float offsetTime=0.01f;
        private int testNum = 5;
            /// <summary>
            /// Direction of the swipe already acted on during the current touch.
            /// </summary>
            private enum slideVector
            {
                nullVector,
                left,
                right
            }

        /// <summary>
        /// Polled each frame while registered with GameUpdater, and only with exactly one touch. A
        /// horizontal change of more than 120 pixels to the left turns to the next page; more than
        /// 120 to the right turns to the previous one. Example: a finger moving from x 500 to 360
        /// gives -140, a left swipe. Clearing canSlider before acting keeps it to one turn until
        /// the next page has entered.
        /// </summary>
        private void CheckTouch(int frame)
        {
            if (!canSlider) return;
            if (Input.touchCount==1)
            {
                //step 1 手指处于 Began 状态时，记录 Touch 的信息（lastPos、currentPos）
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    lastPos = Input.touches[0].position;
                    currentPos = Input.touches[0].position;
                    timer = 0;
                }

                //step 2 手指处于 Moved 状态时，记录 currentPosition 信息，以及计量 Input.touches[0] 的滑动距离（lastPos-currentPos）
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    currentPos = Input.touches[0].position;
                    timer+= Time.deltaTime;
                    if (timer > offsetTime)
                    {
                        if (currentPos.x - lastPos.x < -120)
                        {
                            // Ignores a repeat of the direction already handled in this touch.
                            if (currentVector == slideVector.left&&currentVector != slideVector.right)
                            {
                                return;
                            }
                            currentVector = slideVector.left;
                            if (canSlider)
                            {
                                canSlider = false;
                                UpdateBookDataInleft();
                            }
                        }

                        if (currentPos.x - lastPos.x > 120)
                        {
                            if (currentVector == slideVector.right && currentVector != slideVector.left)
                            {
                                return;
                            }
                            currentVector = slideVector.right;
                            if (canSlider)
                            {
                                canSlider = false;
                                UpdateBookDataInRight();
                            }
                        }

                        // The sample point moves on after every window, so the 120-pixel threshold
                        // applies to movement within one window rather than to the whole drag.
                        lastPos = currentPos;
                        timer = 0;
                    }
                   
                }

                //step 3 手指处于 Ended 状态时，重置滑动方向
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    currentVector = slideVector.nullVector;
                }
            }



        }
        
        /// <summary>
        /// Right swipe: aborts any live recording, tears down and slides back to the previous
        /// entry.
        /// </summary>
        private void UpdateBookDataInRight()
        {           
            ClearVoiceInput();
            ResetVoice();
            BookExitToRight();
        }
        /// <summary>
        /// Left swipe: same teardown, then slides on to the next entry.
        /// </summary>
        private void UpdateBookDataInleft()
        {            
            ClearVoiceInput();
            ResetVoice();
            BookExitToLeft();
        }

        /// <summary>
        /// Sends OnStopAbnormal only while recording is live, then clears the flag so that
        /// ResetVoice, which runs next, does not send it again.
        /// </summary>
        private void ClearVoiceInput()
        {
            if (isInRecording)
            {
                "OnStopAbnormal".Var(0).VarEnd<INotice>("Notice", null, false);
                isInRecording = false;
            }
        }
       
        #region getter
        /// <summary>
        /// Fetched on first use and then cached; ProfileProxy below follows the same pattern.
        /// </summary>
        private ProxyEnMissions ProxyEnMission
        {
            get
            {
                if (mProxyEnMissison == null)
                {
                    mProxyEnMissison = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                }
                return mProxyEnMissison;
            }
        }
        private ProxyEnMissions mProxyEnMissison;

        private ProfileProxy ProfileProxy
        {
            get
            {
                if (mProfileProxy == null)
                {
                    mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                }
                return mProfileProxy;
            }
        }

        private ProfileProxy mProfileProxy;
        #endregion
    }
}
