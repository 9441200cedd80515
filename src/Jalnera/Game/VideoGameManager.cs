/*
 * Runs one video-driven lesson page, in four variants picked by the passed level: 1, 2, 3 (the
 * picture-book path) and 4. On open, VideoGameManager reads a VideoGamePageParam, clears other
 * pages, and resolves the theme, border and video plane size. It then hands control to the
 * VideoGameFlow for that level, which calls back into its public methods to switch between
 * full-screen and window players, queue clips, award stars and open the return UI. Lesson pause
 * and continue notices drive a camera face-check overlay that freezes Time.timeScale and runs its
 * tweens on unscaled time. VideoGameSourceReader loads clips by name from asset bundles, and
 * VideoNameConsts builds the name lists and disk folders those clips come from.
 */
#define G_LOG
using Jalnera;
using Jalnera.AppointerIOC;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Applications.View;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;
using Jalnera.Applications.SDK;
using Jalnera.AppointerIOC.IOC;
using System;
using Jalnera.Framework.Components.Cores;
using System.Text;
using LocalPlayer = global::VideoPlayerController;
using RenderHeads.Media.AVProVideo;
using Game.Components.TenonGameFacade.VideoGame2;
using Jalnera.Applications.Components;
namespace Jalnera.Game
{

    /// <summary>
    /// A UI page that owns the lesson's video players, camera plane, star rewards and face-check
    /// overlay, and exposes them to the current VideoGameFlow.
    /// </summary>
    public class VideoGameManager : UIPage
    {
        /// <summary>
        /// Selects the video border and the common-video folder. For levels 1 and 2 it comes from
        /// the proxy's letter theme; for levels 3 and 4 it is 0. SetBorder maps 1 to 4, and 0 also
        /// maps to the zoo border.
        /// </summary>
        public int gameTheme;
        public Text tatle;
        public Text lessonIndex;
        public GameObject cameraPlane;
        public Image cameraBorder;
        public Canvas micCanvas;
        public GameObject cam_star;
        public GameObject check_face;
        public GameObject check_face_ignore;
        /// <summary>
        /// Shown only while the face-check prompt is idling, so the child can skip the check;
        /// hidden again on continue and on open.
        /// </summary>
        public Button ignoreCheckFaceBtn;     // 忽略检测按钮
        /// <summary>
        /// Plays the chuxian, stand_2, stand and xiaoshi animations of the face overlay. Their
        /// Complete callbacks chain the pause and continue sequences.
        /// </summary>
        public SkeletonGraphic face_anim;
        public SkeletonGraphic check_anim;   //检测有无人脸动画挂件
        /// <summary>
        /// Camera controller; its readyAnim flag is cleared while overlay animations run and set
        /// again once they reach a resting state.
        /// </summary>
        public UseCameraController m_Cam;//摄像机
        
        public GameObject bg;
        public GameObject loading;

        public Sprite farmBorder;
        public Sprite magicBorder;
        public Sprite zooBorder;
        public Sprite seaBorder;

        /// <summary>
        /// Assigned in the inspector; none of this class's methods touch it.
        /// </summary>
        public Image idle_shotscreen;
        public Image videoFullBG;
        public Image cam_border;
        public Mask videoMask;

        /// <summary>
        /// Handed to the sound system in SetAudioClipList, so PlaySound names such as Lesson_Pause
        /// and get_star_1 are expected to resolve against these clips.
        /// </summary>
        public List<AudioClip> sounds;

        /// <summary>
        /// Searched linearly by GetVideoClipFromId; the first entry whose videoId matches wins.
        /// </summary>
        public List<VideoManagerList> videoManagerLists;

        public Text m_StarNumStr_Normal;  // 右侧数量文件
        public Text m_StarNumStr_Picbook;	// 右侧数量文件
        public Image m_StarMask_Normal;    // 得到星星遮罩
        public Image m_StarMask_Picbook;   // 得到星星遮罩
        
        /// <summary>
        /// The player that resume and pause act on. VideoFullScreen and VideoWindow reassign it, so
        /// it follows the last plane the flow asked for.
        /// </summary>
        [HideInInspector] public VideoPlayerController currentVideoPlayer;

        /// <summary>
        /// Shared layout and player settings. It is passed by ref to all three view effects, so
        /// their edits and this class's edits reach the same instance.
        /// </summary>
        [SerializeField] private VideoGameManagerDef m_VideoGameManagerDef;
        [SerializeField] private ViewProcessComponent m_FullScreenViewPrcess;
        [SerializeField] private ViewProcessComponent m_WindowScreenViewPrcess;
        [SerializeField] private ViewProcessComponent m_PicViewPrcess;

        /// <summary>
        /// Indexed by curLevel minus one: element 0 is the level 1 flow, element 3 the level 4
        /// flow.
        /// </summary>
        [SerializeField] private List<VideoGameFlow> m_VideoGameFlows;

        private ProxyEnMissions mProxyEnMissions;

        /// <summary>
        /// Passed to each view effect's AddCompleteEvent. Before the VideoPlaneChangeComplete
        /// setter runs it is null.
        /// </summary>
        private UnityAction mVideoPlaneChangeComplete;
        private VideoGameFlow mCurrentVideoGameFlow;
        public string curWordId;
        /// <summary>
        /// 1 and 2 are the letter and word lessons, 3 is the picture-book path and 4 uses the fixed
        /// _v4 common folder; many branches below switch on it.
        /// </summary>
        public int curLevel;
        public int curVideoGameReadyId;
        /// <summary>
        /// Used in the non-common video folder for level 3 and as the row key for pic_common_id.
        /// </summary>
        public int picturebookId; //绘本ID,对应表4.5 common_id为3
        private bool isExperience;
        public IUIAgent mPicturebookUI;
        /// <summary>
        /// Read from the picture-book quick-game table in InitView and used only to name the
        /// common-video folder for level 3.
        /// </summary>
        public int pic_common_id;
        public SkeletonGraphic taoxin_anim; // 课中挑战动画

        public VideoGameTimeDown videoGameTimeDown;
        private ITalkingDataSDK _sdk;
        private string _className;
        
        /// <summary>
        /// Seconds handed to FaceEffectStart's timer, and so spacing the repeated no-face prompts;
        /// GetDetectFaceConfig may overwrite it.
        /// </summary>
        private float hintInterval = 3f;   // 提示间隔时间
        /// <summary>
        /// Once checkFaceNum reaches this value, continuing from a pause turns face checking off
        /// for the rest of the page.
        /// </summary>
        private int maxDetectCount = 20;   // 最大检测次数


        /// <summary>
        /// 课程是否暂停
        /// </summary>
        private bool inputerState;

        /// <summary>
        /// Captured in VideoGamePause so VideoGameContinue only resumes a player that was actually
        /// playing when the pause hit.
        /// </summary>
        private bool isPlaying;     //当前视频是否播放中


        //v1.3.0 星星动画
        public GameObject picStar;
        public SkeletonGraphic getStarAnim_Normal;  // 关卡中会星星动画
        public SkeletonGraphic getStarAnim_Picture; // 绘本中会星星动画
        public Transform starPos_Normal;
        public Transform starPos_Picture;
        /// <summary>
        /// Reset to 0 by AddStar and incremented by each LoadStar, giving the suffix of the
        /// get_star_N sound, so three stars play get_star_1, get_star_2 and get_star_3.
        /// </summary>
        private int starIndex;
        /// <summary>
        /// Holds stars spawned by LoadStar until StarAnim destroys them all and clears the list at
        /// the end of a reward.
        /// </summary>
        private List<SkeletonGraphic> allStar;

        private int mStarNum;
        /// <summary>
        /// The setter also writes the count into the picture-book label when curLevel is 3 and into
        /// the normal label otherwise. Setting it before curLevel is known would update the wrong
        /// label.
        /// </summary>
        public int StarNum
        {
            set
            {
                mStarNum = value;
                if (curLevel != 3)
                {
                    m_StarNumStr_Normal.text = mStarNum.ToString();
                }
                else
                {
                    m_StarNumStr_Picbook.text = mStarNum.ToString();
                }
            }
            get
            {
                return mStarNum;
            }
        }

        /// <summary>
        /// Created on the first OpenGameUI call and then reused, with only its event argument and
        /// open flag refreshed.
        /// </summary>
        private IUIAgent mGameUIAgent;
        /// <summary>
        /// Remembers the last visibility GameReturnOpen asked for, so WaitCheckGameCom can apply it
        /// to a widget that appears later.
        /// </summary>
        private bool curGameComState = false;
        private UIWidget gameCom;

        /// <summary>
        /// Order matters here. isCheckFace must be set true before GetDetectFaceConfig so the
        /// config can override it. Notices are registered before any video starts. The flow starts
        /// last because it needs curLevel, curWordId and the players prepared by InitView.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Clears a pause flag that may be left over on the shared GameInstanceManager; both
            // notice handlers use it as their guard.
            GameInstanceManager.Instance.IsLessonPause = false;
            isCheckFace = true;

            // If the config or its lesson_detect_config node is missing, the defaults stay:
            // checking on, 3 second interval, 20 continues.
            GetDetectFaceConfig();

            ignoreCheckFaceBtn.gameObject.SetActive(false);   //忽略提示按钮隐藏（默认为false）
            // checkFaceNum counts completed continues for this page only and starts from zero on
            // every open.
            checkFaceNum = 0;
            
            _sdk = SDKManager.Instance.GetSDK<ITalkingDataSDK>();

            NoticeManager.Instance.Register(Consts.NOTICE_LESSON_PAUSE, LessonPause);   //监听课程暂停
            NoticeManager.Instance.Register(Consts.NOTICE_LESSON_CONTINUE, LessonContinue);  //监听继续游戏
            NoticeManager.Instance.Register(Consts.NOTICE_LESSON_BACK, LessonBack);  //监听游戏返回

            // arg is passed by ref but only read; it must be a VideoGamePageParam.
            InitView(ref arg);
            
            // Shows the return widget, creating it through OpenGameUI if the UI manager does not
            // have it yet.
            GameReturnOpen(true);

            SetAudioClipList();

            CheckAndStartGameVideoFlow();

            "CloseMainBGM".Appoints<INotice>("Notice");
        }

        #region 人脸检测处理


        /// <summary>
        /// 获取人脸检测配置信息
        /// </summary>
        void GetDetectFaceConfig()
        {
            // 读取人脸检测配置
            var localConfig = AssetBundlesManager.Instance.GetClientConfig("LocalSystem");
            // GetClientConfig returns a node that is indexed by key; each lookup is null-checked
            // before going deeper.
            if (localConfig != null)
            {
                localConfig = localConfig["lesson_detect_config"];
                if (localConfig!= null)
                {
                    isCheckFace = localConfig["is_detect"].b;
                    hintInterval = localConfig["hint_interval"].f;
                    // max_pause_count is read as a float and truncated, so 20.9 gives 20.
                    maxDetectCount = (int) localConfig["max_pause_count"].f;
                }
            }
        }
        

        /// <summary>
        /// 课程继续
        /// </summary>
        void LessonContinue(ref INotice param)
        {
            // A continue notice that arrives without a pause is ignored; this keeps the counter
            // and animations in step with LessonPause.
            if (!GameInstanceManager.Instance.IsLessonPause)
                return;
            
            // Stops the repeating no-face prompt started by FaceEffectStart before the overlay is
            // dismissed.
            faceTimer.Dispose();
            checkFaceNum++;

            // With maxDetectCount 20, the twentieth continue ends the camera check and clears
            // isCheckFace, so StartCheckFace does nothing afterwards.
            if (checkFaceNum >= maxDetectCount)
            {
                EndCheckFace();
                isCheckFace = false;
            }
            
            
            Debug.Log("课程继续");

            ignoreCheckFaceBtn.gameObject.SetActive(false);   //检测完人脸隐藏提示按钮

            // Cleared while the xiaoshi animation plays; FaceAnimComplete sets it back to true.
            m_Cam.readyAnim = false;
            GameInstanceManager.Instance.IsLessonPause = false;
            PlaySound("Lesson_Continue");

            // The rest of the resume work happens in FaceAnimComplete, after this animation
            // finishes.
            face_anim.AnimationState.SetAnimation(0, "xiaoshi", false).Complete += FaceAnimComplete;
            check_anim.gameObject.SetActive(false);
        }

        /// <summary>
        /// Second half of a continue. It restores the return widget, input, mic sorting and
        /// playback, then shrinks the camera back to its window.
        /// </summary>
        void FaceAnimComplete(TrackEntry trackEntry)
        {
            m_Cam.readyAnim = true;

            face_anim.AnimationState.Complete -= FaceAnimComplete;
            face_anim.gameObject.SetActive(false);

            GameReturnOpen(true);

            // Input is reopened only if it was open when LessonPause closed it, so a lesson step
            // that had input off stays that way.
            if (inputerState)
            {
                // 解开继续标识
                MouseInputer.Instance.OpenInput();
            }
            micCanvas.overrideSorting = true;

            // Time.timeScale is restored here, at the end of the exit animation, and not when the
            // continue notice arrives.
            VideoGameContinue();

            CamWindowScreen();

            cam_star?.SetActive(true);
        }

        /// <summary>
        /// Restores the time scale and restarts currentVideoPlayer only if VideoGamePause found it
        /// playing.
        /// </summary>
        void VideoGameContinue()
        {
            Time.timeScale = 1f;
            if (isPlaying)
            {
                currentVideoPlayer.PlayVideo();
            }
        }

        /// <summary>
        /// 课程暂停
        /// </summary>
        void LessonPause(ref INotice param)
        {
            // A repeated pause notice while already paused is ignored, so the saved input state
            // and playback flag are not overwritten.
            if (GameInstanceManager.Instance.IsLessonPause)
                return;

            // 关闭返回按钮
            GameReturnOpen(false);

            // Cleared so the overlay animations can run; FaceAnimIdle sets it again once the idle
            // loop starts.
            m_Cam.readyAnim = false;
            GameInstanceManager.Instance.IsLessonPause = true;

            Debug.Log("课程暂停");

            micCanvas.overrideSorting = false;

            // Saved before closing input; FaceAnimComplete reads it on continue.
            inputerState = MouseInputer.Instance.IsOpenInput;
            MouseInputer.Instance.CloseInput();

            // Started before VideoGamePause sets Time.timeScale to 0. Its tweens use
            // SetUpdate(true), DOTween's timescale-independent mode, so they still run.
            CamFullScreen();

            VideoGamePause();

            cam_star?.SetActive(false);
        }

        /// <summary>
        /// Freezes scaled time and pauses currentVideoPlayer if it was playing, keeping that flag
        /// for VideoGameContinue.
        /// </summary>
        void VideoGamePause()
        {
            Time.timeScale = 0f;
            // Read from the player itself, so a clip that had already ended or was paused is not
            // restarted on continue.
            isPlaying = currentVideoPlayer.IsPlaying;

            if (isPlaying)
            {
                currentVideoPlayer.PauseVideo();
            }

        }

        /// <summary>
        /// 课程中返回
        /// </summary>
        void LessonBack(ref INotice param)
        {
            // Unregisters itself first, so a second back notice does not run CloseVideoGame again.
            NoticeManager.Instance.Unregister(Consts.NOTICE_LESSON_BACK, LessonBack);
            CloseVideoGame();
        }

        #endregion
        
        /// <summary>
        /// Prepares the page state from the parameter: it clears competing views, resolves lesson
        /// data and theme, sets the border, sizes the canvas, wires the view effects, and picks
        /// camera and player layout by level.
        /// </summary>
        void InitView(ref IUIEventArg arg)
        {
            bg.SetActive(true);

            // Each of these views is destroyed, if present, so only this page and its own widgets
            // stay.
            UIService<UIManager>.Instance.DestroyView<UIWidget>("GameUIComponentWidget", true);
            UIService<UIManager>.Instance.DestroyView<UIWidget>("LessonsDecsWidget", true);
            UIService<UIManager>.Instance.DestroyView<UIWidget>("GameSettlement", true);
            UIService<UIManager>.Instance.DestroyView<UIWidget>("GameFlowWidget", true);
            UIService<UIManager>.Instance.DestroyView<UIPage>("CashBackRulesPage", true);
            UIService<UIManager>.Instance.DestroyView<UIPage>("ShopPage", true);
            UIService<UIManager>.Instance.DestroyView<UIPage>("LessonsPage", true);
            UIService<UIManager>.Instance.DestroyView<UIPage>("LoginPage", true);
            UIService<UIManager>.Instance.DestroyView<UIPage>("ExperienceLessonPage", true);


            // MainestPage is only hidden, not destroyed.
            var mainPage = UIService<UIManager>.Instance.GetView<UIPage>("MainestPage", false);

            if (mainPage)
            {
                mainPage.IsVisable = false;
            }

            UIService<UIManager>.Instance.DestroyView<IView>("EvaluatingPage", true);


            // The proxy is fetched before any table lookups below.
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);

            // The as cast gives null for any other argument type, and the field reads below would
            // then throw.
            var tVideoGamePageParam = arg as VideoGamePageParam;

            curWordId = tVideoGamePageParam.currentWord;
            curLevel = tVideoGamePageParam.level;

            picturebookId = tVideoGamePageParam.picturebookId;

            isExperience = tVideoGamePageParam.isExperience;

            mPicturebookUI = tVideoGamePageParam.mPicturebookUI;

            curVideoGameReadyId = tVideoGamePageParam.curVideoGameReadyId;

            //添加字母学习调试信息
            Tester.Instance.Log(-1, GExtension.Append("当前学习的字母为: ", tVideoGamePageParam.currentWord, ", LEVEL: ",
                curLevel.ToString()));

            

#region 关卡信息初始化
            // Resets the visible star counter. curLevel is already set, so the correct label is
            // written.
            StarNum = 0;

            int tempWordID = 0;
            // Looks up word_id for the current word in the hint table and stores it on the proxy
            // as LetterLessonWsID.
            var tempModelConfigBase = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEOGAMA_HINT);

            if (tempModelConfigBase != null)
            {
                tempModelConfigBase.GetValue(ref tempWordID, curWordId, "word_id");
                mProxyEnMissions.LetterLessonWsID = tempWordID;
                Debug.Log("当前字母学习的单词为:" + tempWordID);
            }

            string gameName = "";
            int wordIndex = 0;
            var wordGameConfig = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD);
            if (wordGameConfig != null)
            {
                // Uses the first entry of the proxy's Words list, so the title and lesson number
                // come from that word, not from curWordId.
                wordGameConfig.GetValue(ref gameName, mProxyEnMissions.Words[0], "w_name");
                wordGameConfig.GetValue(ref wordIndex, mProxyEnMissions.Words[0], "word_sort");
            }

            _sdk.OnBegin(gameName);
            _className = gameName;

            // Level 1 shows Lv1 and every other level shows Lv2; with word_sort 5 the label reads
            // "Lv1 Lesson5".
            string levelStr = curLevel == 1 ? "1" : "2";
            if (lessonIndex != null)
            {
                lessonIndex.text = "Lv" + levelStr + " " + "Lesson" + wordIndex;
            }
#endregion

            // Levels other than 1 to 4 leave gameTheme unchanged.
            if (mProxyEnMissions != null)
            {
                //判断游戏类型类型，配置选择器
                if (curLevel == 1)
                {
                    // curWordId must parse as an integer for levels 1 and 2, or int.Parse throws
                    // FormatException.
                    gameTheme = mProxyEnMissions.GetLetterTheme(int.Parse(curWordId));
                }
                else if (curLevel == 2)
                {
                    gameTheme = mProxyEnMissions.GetLetterTheme(int.Parse(curWordId));
                }
                else if (curLevel == 3) //绘本
                {
                    // For the picture-book path, picturebookId is the row key and common_id
                    // selects the shared video folder used in SetVideoUrl.
                    var temptableCommon_Orm = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICTUREBOOK_QUICK_GAME);
                    temptableCommon_Orm.GetValue(ref pic_common_id, picturebookId.ToString(),
                        "common_id"); //获取绘本视频的common_id
                    gameTheme = 0;
                }
                else if (curLevel == 4) //儿歌
                {
                    gameTheme = 0;
                }
            }

            if (tatle!=null)
            {
                tatle.text = gameName;
            }

            // Must run after gameTheme is final; an unmapped theme leaves both borders with a null
            // sprite.
            SetBorder(gameTheme);       //设置视频外框

            //准备视频资源
            var canvas = mUIMgr.UIRootTransform.GetComponent<RectTransform>();
            // fullSize holds the root canvas size. The camera layout math in FullScreenComplete
            // and CamWindowScreen scales from it.
            m_VideoGameManagerDef.fullSize = canvas.rect.size;

            // Adds the plane-change callback to all three view effects and resets the video plane
            // to the centered window layout.
            InitViewProcess();
            
            picStar.SetActive(false);
            
            //视频相关的东西，都放置在这段代码处理
            #region 视频逻辑处理

            if (curLevel != 3 && curLevel != 4)  //非绘本的时候摄像机才需要工作
            {
                cameraPlane.SetActive(true);
                m_Cam.OpenCam();
            }


            // The picture-book path uses a 104 by 100 plane rendered into picTexture; every other
            // level uses 133 by 100 into windowTexture. This overrides the 133 by 100 that
            // InitVideoPlane just set.
            if (curLevel != 3)
            {
                m_VideoGameManagerDef.videoPlane.sizeDelta = new Vector2(133, 100);
                m_VideoGameManagerDef.avproWin.TargetTexture = m_VideoGameManagerDef.windowTexture;
            }
            else
            {
                m_VideoGameManagerDef.videoPlane.sizeDelta = new Vector2(104f, 100f);
                m_VideoGameManagerDef.avproWin.TargetTexture = m_VideoGameManagerDef.picTexture;
            }
            #endregion
        }

        /// <summary>
        /// Gives each of the three view processes the shared def and the current complete callback,
        /// then lays out the video plane.
        /// </summary>
        void InitViewProcess()
        {
            InitViewUnit(ref m_FullScreenViewPrcess);
            InitViewUnit(ref m_WindowScreenViewPrcess);
            InitViewUnit(ref m_PicViewPrcess);

            InitVideoPlane();
        }

        void InitViewUnit(ref ViewProcessComponent target)
        {
            IVideoGameViewEffect mCenterEffect = AddViewUnitCompleteEventAndGetEffect(ref target);
            mCenterEffect.SetVideoGameFullScreenDef(ref m_VideoGameManagerDef);
        }

        /// <summary>
        /// Expects each component's view unit EnterEffect to implement IVideoGameViewEffect; any
        /// other effect type leaves the cast result null.
        /// </summary>
        IVideoGameViewEffect AddViewUnitCompleteEventAndGetEffect(ref ViewProcessComponent target)
        {
            var mViewUnit = target.GetViewUnitComp<ViewUnitComponent>();
            var mCenterEffect = mViewUnit.EnterEffect as IVideoGameViewEffect;
            mCenterEffect.AddCompleteEvent(mVideoPlaneChangeComplete);
            return mCenterEffect;
        }

        /// <summary>
        /// The flow list must hold an entry for every level used. For a level outside 1 to Count,
        /// the indexer throws ArgumentOutOfRangeException before the null check is reached.
        /// </summary>
        void CheckAndStartGameVideoFlow()
        {
            mCurrentVideoGameFlow = m_VideoGameFlows[curLevel - 1];
            if (mCurrentVideoGameFlow != null)
            {
                mCurrentVideoGameFlow.VideoGameFlowStart(curWordId, curVideoGameReadyId, isExperience);
            }
        }

        void SetAudioClipList()
        {
            "ActiveAudioList".Var(sounds).VarEnd<ISoundNotice>("SoundNotice");
        }

        #region 设置各种
        /// <summary>
        /// Theme 1 is magic, 2 sea, 3 farm, and both 4 and 0 zoo; the same sprite goes to the video
        /// border and the camera border.
        /// </summary>
        void SetBorder(int theme)
        {
            Sprite s = null;
            switch (theme)
            {
                case 1:
                    s = magicBorder;
                    break;
                case 2:
                    s = seaBorder;
                    break;
                case 3:
                    s = farmBorder;
                    break;
                case 4:
                    s = zooBorder;
                    break;
                    
                case 0:
                    s = zooBorder;
                    break;
                    
            }

            m_VideoGameManagerDef.videoBorder.sprite = s;
            cam_border.sprite = s;
        }
        
#endregion

        #region 中间的播放容器

        /// <summary>
        /// currentVideoPlayer is switched even when the plane is already full screen; only the view
        /// transition is skipped.
        /// </summary>
        public void VideoFullScreen()
        {
            currentVideoPlayer = m_VideoGameManagerDef.avproFull;
            if (m_VideoGameManagerDef.curVideoPlaneType == VideoPlaneType.FullScreen)
                return;
            m_FullScreenViewPrcess.EnterView();
        }

        /// <summary>
        /// With isWave true, only the active player changes to the window player and the plane
        /// stays as it is.
        /// </summary>
        public void VideoWindow(bool isWave = false)
        {
            currentVideoPlayer = m_VideoGameManagerDef.avproWin;
            if (isWave)
                return;

            // The picture-book path enters its own view process and plane type; other levels use
            // the window-screen process.
            if (curLevel == 3)
            {
                if (m_VideoGameManagerDef.curVideoPlaneType == VideoPlaneType.PictureBook)
                    return;

                m_PicViewPrcess.EnterView();
            }
            else
            {
                if (m_VideoGameManagerDef.curVideoPlaneType == VideoPlaneType.WindowScreen)
                    return;

                m_WindowScreenViewPrcess.EnterView();
            }
        }

        /// <summary>
        /// 通过视频id获取视频片段
        /// </summary>
        /// <param name="_videoId"></param>
        /// <returns></returns>
        public VideoClip GetVideoClipFromId(string _videoId)
        {
            // Linear scan; returns null when no entry has the given id.
            int listCount = videoManagerLists.Count;

            for (int i = 0; i < listCount; i++)
            {
                if (videoManagerLists[i].videoId == _videoId)
                {
                    return videoManagerLists[i].video;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Null when the def or its full-screen player is not assigned, so callers such as
        /// CloseVideoGame use the null-conditional operator.
        /// </summary>
        public VideoPlayerController FullScreenPlayerController
        {
            get
            {
                if (m_VideoGameManagerDef != null && m_VideoGameManagerDef.avproFull != null)
                {
                    return m_VideoGameManagerDef.avproFull;
                }

                return null;
            }
        }

        public VideoPlayerController windowScreenPlayerController
        {
            get
            {
                if (m_VideoGameManagerDef != null && m_VideoGameManagerDef.avproWin != null)
                {
                    return m_VideoGameManagerDef.avproWin;
                }

                return null;
            }
        }

        /// <summary>
        /// Setting this stores the callback and adds it again to all three view effects. Set it
        /// before a plane change if that change should report completion.
        /// </summary>
        public UnityAction VideoPlaneChangeComplete
        {
            get { return mVideoPlaneChangeComplete; }
            set
            {
                mVideoPlaneChangeComplete = value;
                AddViewUnitCompleteEventAndGetEffect(ref m_FullScreenViewPrcess);
                AddViewUnitCompleteEventAndGetEffect(ref m_WindowScreenViewPrcess);
                AddViewUnitCompleteEventAndGetEffect(ref m_PicViewPrcess);
            }
        }

        public void CloseBG()
        {
            bg.SetActive(false);
        }

        /// <summary>
        /// Both players get the same InitVideo arguments, so full screen and window start from the
        /// same state.
        /// </summary>
        public void InitPlayerControllers()
        {
            m_VideoGameManagerDef.avproWin.InitVideo(false, false);
            m_VideoGameManagerDef.avproFull.InitVideo(false, false);
        }


        /// <summary>
        /// Puts the plane under the mask with centered anchors and pivot at 133 by 100, and enables
        /// only the window player's UGUI display.
        /// </summary>
        void InitVideoPlane()
        {
            var tTransform = m_VideoGameManagerDef.videoPlane;
            tTransform.SetParent(videoMask.transform);
            m_VideoGameManagerDef.avproWin.m_DisplayUGUI.enabled = true;
            m_VideoGameManagerDef.avproFull.m_DisplayUGUI.enabled = false;
            m_VideoGameManagerDef.videoPlane.anchorMax = new Vector2(0.5f, 0.5f);
            m_VideoGameManagerDef.videoPlane.anchorMin = new Vector2(0.5f, 0.5f);
            m_VideoGameManagerDef.videoPlane.pivot = new Vector2(0.5f, 0.5f);
            m_VideoGameManagerDef.videoPlane.sizeDelta = new Vector2(133, 100);
            m_VideoGameManagerDef.videoPlane.anchoredPosition = Vector2.zero;
        }

        public void SetVideoPlaneParentAndCloseBG(Transform p)
        {
            var rt = m_VideoGameManagerDef.videoPlane;
            rt.SetParent(p);
            rt.localScale = Vector3.one;
            // Fixed sibling slot 3 under the new parent. The background is closed in the same
            // call.
            rt.SetSiblingIndex(3);
            CloseBG();
        }

        /// <summary>
        /// Resolves the name to a file path with SetVideoUrl, loads it into the full-screen player,
        /// and then pauses and mutes it using pauseVideoDelayTime.
        /// </summary>
        public void SetNextVideoWithFullScreen(string nextVideoName)
        {
            nextVideoName = SetVideoUrl(nextVideoName);

            var infoController = m_VideoGameManagerDef.avproFull;
            // Changing the clip happens before the pause and mute, so those calls apply to the new
            // clip.
            infoController.ChangeVideoClip(nextVideoName, true);
            infoController.PauseVideo(m_VideoGameManagerDef.pauseVideoDelayTime, true);
            infoController.IsMute = true;
        }

        /// <summary>
        /// Same as SetNextVideoWithFullScreen but on the window player.
        /// </summary>
        public void SetNextVideoWithWindow(string nextVideoName)
        {
            nextVideoName = SetVideoUrl(nextVideoName);

            var infoController = m_VideoGameManagerDef.avproWin;
            infoController.ChangeVideoClip(nextVideoName, true);
            infoController.PauseVideo(m_VideoGameManagerDef.pauseVideoDelayTime, true);
            infoController.IsMute = true;
        }

        /// <summary>
        /// 设置视频路径
        /// </summary>
        public string SetVideoUrl(string videoName)
        {
            //判断是否为共享视频
            if (VideoNameConsts.GetCommonVideoNameList(curLevel).Contains(videoName))
            {
                // Common clips live in a shared folder keyed by level and theme, or by level and
                // common_id for the picture-book path, or by level alone for level 4.
                string levelString;
                if (curLevel == 3)
                {
                    levelString = "_v" + curLevel + "_" + pic_common_id;
                }
                else
                {
                    if (curLevel == 4)
                    {
                        levelString = "_v" + curLevel;
                    }
                    else
                    {
                        levelString = "_v" + curLevel + "_" + gameTheme;
                    }
                }

                // Example: level 2, theme 3 and SC001_Idle_1 give videoPath +
                // "_common_v2_3/SC001_Idle_1_v2_3.mp4"; the folder suffix is also appended to the
                // file name.
                videoName = VideoNameConsts.videoPath + "_common" + levelString + "/" +
                            videoName + levelString +
                            ".mp4";
            }
            else
            {
                // Clips specific to one lesson are keyed by level and word id, or by level and
                // picturebookId for the picture-book path.
                string levelString;

                if (curLevel == 3)
                {
                    levelString = "_v" + curLevel + "_" + picturebookId;
                }
                else
                {
                    levelString = "_v" + curLevel + "_" + curWordId;
                }
                // Example: level 2, word "12" and SC002_introduction give videoPath +
                // "_v2_12/SC002_introduction_v2_12.mp4".
                videoName = VideoNameConsts.videoPath + levelString + "/" + videoName +
                            levelString + ".mp4";
            }


            return videoName;

        }

        /// <summary>
        /// Forwards to the running flow; OnOpen must have started a flow first.
        /// </summary>
        public void StopRecord()
        {
            mCurrentVideoGameFlow.EndRecordVoice();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            // Makes LessonsPage visible again after this page closes.
            UIService<UIManager>.Instance.GetView<UIPage>("LessonsPage", false).IsVisable = true;
        }

        #region 人脸检测逻辑
        /// <summary>
        /// Set true on open, then possibly changed by config. Cleared for good by the ignore
        /// buttons or by reaching maxDetectCount.
        /// </summary>
        private bool isCheckFace;  // 课程是否人脸检测
        /// <summary>
        /// Cached on first use by CamFullScreen or CamWindowScreen.
        /// </summary>
        private RectTransform m_CamPlane;
        /// <summary>
        /// Created in FaceEffectStart each time the prompt reaches its idle loop and disposed on
        /// continue or close.
        /// </summary>
        private FramesTimer faceTimer;
        private int checkFaceNum;
        private ProfileProxy mProfileProxy;
        
        /// <summary>
        /// Read by StartCheckFace; the flow can check it before asking for face detection.
        /// </summary>
        public bool IsCheckFace
        {
            get { return isCheckFace; }
        }


        /// <summary>
        /// Does nothing once checking is disabled, so ignored or exhausted checks never restart the
        /// camera detector.
        /// </summary>
        public void StartCheckFace()
        {
            if (IsCheckFace)
            {
                m_Cam?.StartCheck();
            }
        }

        public void EndCheckFace()
        {
            m_Cam?.EndCheck();
        }

        /// <summary>
        /// Asks the UI manager to hide other views while this page is open.
        /// </summary>
        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.HideOther;
            }
        }

        /// <summary>
        /// Pause step one: it brings the camera plane to the top and grows it to 1.13 times its
        /// size in 0.12 s. A 400 by 300 plane becomes 452 by 339, then FullScreenComplete runs.
        /// </summary>
        void CamFullScreen()
        {
            // childCount - 1 is the last sibling, so the camera draws over the rest of the page.
            cameraPlane.transform.SetSiblingIndex(transform.childCount - 1);
            if (m_CamPlane == null)
            {
                m_CamPlane = cameraPlane.GetComponent<RectTransform>();
            }
            var targetSize = m_CamPlane.sizeDelta;

            var v2 = m_CamPlane.sizeDelta;

            var ffs = v2 * 1.13f;
            // Tweens a local copy and writes it each update, re-zeroing x so the plane stays
            // centered horizontally while it grows.
            DOTween.To(() => targetSize, x => targetSize = x,
                    ffs, 0.12f)
                .SetEase(Ease.OutCubic)
                .OnUpdate(() =>
                {
                    m_CamPlane.sizeDelta = targetSize;
                    m_CamPlane.anchoredPosition = new Vector2(0, m_CamPlane.anchoredPosition.y);
                })
                .OnComplete(FullScreenComplete)
                .SetUpdate(true);


            // Fades the camera border out over the same 0.12 s; SetUpdate(true) keeps it running
            // after timeScale drops to 0.
            DOTweenModuleUI.DOFade(cameraBorder, 0, 0.12f).SetUpdate(true);
        }

        /// <summary>
        /// Pause step two. It snaps the camera to a canvas-based size, fades in the full background
        /// behind it, and tweens pivot, anchors and offsets to a centered plane stretched top to
        /// bottom. Then it opens the face-check overlay.
        /// </summary>
        void FullScreenComplete()
        {
            var canvasSize = m_VideoGameManagerDef.fullSize;
            Vector2 offsetV2 = new Vector2(1.33f, 0.88f);

            Vector2 targetPivot = new Vector2(0.5f, 0.5f);
            Vector2 targetAnchorMin = new Vector2(0.5f, 0);
            Vector2 targetAnchorMax = new Vector2(0.5f, 1);

            // With a canvas height of 1080, the size becomes 1080 × 1.33 × 0.88 ≈ 1264 by 1080 ×
            // 0.88 = 950.4.
            m_CamPlane.sizeDelta = new Vector2(canvasSize.y * offsetV2.x * offsetV2.y, canvasSize.y * offsetV2.y);
            m_CamPlane.anchoredPosition = new Vector2(0, m_CamPlane.anchoredPosition.y);

            var durching = 0.12f;
            
            videoFullBG.gameObject.SetActive(true);
            // childCount - 2 places the background just under the camera plane, which
            // CamFullScreen made the last child.
            videoFullBG.transform.SetSiblingIndex(transform.childCount - 2);
            DOTweenModuleUI.DOFade(videoFullBG, 1, durching).SetUpdate(true);

            // All five tweens share the 0.12 s duration and InCubic ease so pivot, anchors and
            // offsets arrive together.
            Vector2 pivot = m_CamPlane.pivot;
            DOTween.To(() => pivot, x => pivot = x,
                    targetPivot, durching)
                .SetEase(Ease.InCubic)
                .OnUpdate(() => { m_CamPlane.pivot = pivot; })
                .SetUpdate(true);

            Vector2 anchorMin = m_CamPlane.anchorMin;
            DOTween.To(() => anchorMin, x => anchorMin = x,
                    targetAnchorMin, durching)
                .SetEase(Ease.InCubic)
                .OnUpdate(() => { m_CamPlane.anchorMin = anchorMin; })
                .SetUpdate(true);

            Vector2 anchorMax = m_CamPlane.anchorMax;
            DOTween.To(() => anchorMax, x => anchorMax = x,
                    targetAnchorMax, durching)
                .SetEase(Ease.InCubic)
                .OnUpdate(() => { m_CamPlane.anchorMax = anchorMax; })
                .SetUpdate(true);

            Vector2 offsetMin = m_CamPlane.offsetMin;
            DOTween.To(() => offsetMin, x => offsetMin = x,
                    Vector2.zero, durching)
                .SetEase(Ease.InCubic)
                .OnUpdate(() => { m_CamPlane.offsetMin = offsetMin; })
                .SetUpdate(true);

            Vector2 offsetMax = m_CamPlane.offsetMax;
            DOTween.To(() => offsetMax, x => offsetMax = x,
                    Vector2.zero, durching)
                .SetEase(Ease.InCubic)
                .OnUpdate(() =>
                {
                    m_CamPlane.offsetMax = offsetMax;
                    m_CamPlane.anchoredPosition = new Vector2(0, m_CamPlane.anchoredPosition.y);
                    // Each update the width is reset to 1.33 times the current height, keeping
                    // that ratio while the offsets shrink to zero.
                    m_CamPlane.sizeDelta = new Vector2(m_CamPlane.rect.height * offsetV2.x, m_CamPlane.sizeDelta.y);
                })
                .OnComplete(() =>
                {
                    // The overlay goes on top, and the chuxian animation's completion leads to
                    // FaceAnimShowEnd.
                    check_face.SetActive(true);
                    check_face.transform.SetSiblingIndex(transform.childCount - 1);
                    face_anim.gameObject.SetActive(true);
                    face_anim.AnimationState.SetAnimation(0, "chuxian", false).Complete += FaceAnimShowEnd;
                    check_anim.gameObject.SetActive(true);
                })
                .SetUpdate(true);
        }

        /// <summary>
        /// After the entrance animation, it plays the first no-face prompt, which ends in
        /// FaceAnimIdle.
        /// </summary>
        void FaceAnimShowEnd(TrackEntry trackEntry)
        {
            face_anim.AnimationState.Complete -= FaceAnimShowEnd;
            NoneFaceEffect(FaceAnimIdle);
        }

        /// <summary>
        /// Settles the overlay into the looping stand animation, marks the camera ready, shows the
        /// ignore button and starts the repeating prompt timer.
        /// </summary>
        void FaceAnimIdle(TrackEntry trackEntry)
        {
            face_anim.AnimationState.Complete -= FaceAnimIdle;
            face_anim.AnimationState.SetAnimation(0, "stand", true);
            m_Cam.readyAnim = true;
            
            ignoreCheckFaceBtn.gameObject.SetActive(true);   //检测完人脸显示提示按钮
            FaceEffectStart();
        }
        
        
        /// <summary>
        /// Resume step: it hides the overlay, anchors the camera to the top-right corner, restores
        /// the border and shrinks the plane from canvas height by 0.88 in 0.12 s. WindowsComplete
        /// runs after that.
        /// </summary>
        public void CamWindowScreen()
        {
            check_face.SetActive(false);
            check_face_ignore.SetActive(false);

            if (m_CamPlane == null)
            {
                m_CamPlane = cameraPlane.GetComponent<RectTransform>();
            }

            // Pivot (1, 0) with both anchors at (1, 1), so the size and position below are
            // measured from the top-right corner.
            m_CamPlane.pivot = new Vector2(1, 0);
            m_CamPlane.anchorMin = Vector2.one;
            m_CamPlane.anchorMax = Vector2.one;

            DOTweenModuleUI.DOFade(cameraBorder, 1, 0.12f).SetUpdate(true);

            var canvasSize = m_VideoGameManagerDef.fullSize;
            Vector2 offsetV2 = new Vector2(1.44f, 0.88f);
            // With a 1920 by 1080 canvas, the start size is 1555.2 by 1080.
            Vector2 sizeDelta = new Vector2(canvasSize.y * offsetV2.x, canvasSize.y);

            m_CamPlane.sizeDelta = sizeDelta;
            // For that canvas, x is (1555.2 - 1920) / 2 = -182.4.
            m_CamPlane.anchoredPosition = new Vector2((canvasSize.y * offsetV2.x - canvasSize.x) / 2, 0);

            // Target size is the start size times 0.88, 1368.576 by 950.4 for a 1080-high canvas.
            var targetSize = new Vector2(canvasSize.y * offsetV2.x * offsetV2.y,
                canvasSize.y * offsetV2.y);

            DOTween.To(() => sizeDelta, x => sizeDelta = x,
                    targetSize, 0.12f)
                .SetEase(Ease.InCubic)
                .OnUpdate(() => { m_CamPlane.sizeDelta = sizeDelta; })
                .OnComplete(WindowsComplete)
                .SetUpdate(true);
        }

        /// <summary>
        /// Resume step two: it fades out and hides the full background, then snaps the camera to a
        /// fixed small window with a short shrink-in, and finally sends it to the back.
        /// </summary>
        void WindowsComplete()
        {
            videoFullBG.transform.SetSiblingIndex(1);
            DOTweenModuleUI.DOFade(videoFullBG, 0, 0.12f).SetUpdate(true).OnComplete(() =>
            {
                videoFullBG.gameObject.SetActive(false);
            });
            
            // Width is 290 × 1.33 = 385.7. The plane starts 1.14 times larger, at about 439.7 by
            // 330.6, and shrinks to 385.7 by 290.
            float tempTargetHeight = 290;
            float tempTargetWidth = tempTargetHeight * 1.33f;
            // Fixed y of -600 from the top-right anchor set in CamWindowScreen.
            m_CamPlane.anchoredPosition = new Vector2(0, -600);
            m_CamPlane.sizeDelta = new Vector2(tempTargetWidth, tempTargetHeight) * 1.14f;

            var sizeDelta = m_CamPlane.sizeDelta;
            // On completion the camera plane becomes the first sibling, below the other page
            // content.
            DOTween.To(() => sizeDelta, x => sizeDelta = x,
                    new Vector2(tempTargetWidth, tempTargetHeight), 0.12f)
                .SetEase(Ease.OutCubic)
                .OnUpdate(() => { m_CamPlane.sizeDelta = sizeDelta; })
                .OnComplete(() => { cameraPlane.transform.SetSiblingIndex(0); })
                .SetUpdate(true);
        }

        /// <summary>
        /// Plays the Lesson_Pause sound and the one-shot stand_2 animation, then calls the given
        /// delegate on completion. Both the first prompt and each timer repeat pass FaceAnimIdle.
        /// </summary>
        void NoneFaceEffect(Spine.AnimationState.TrackEntryDelegate _faceCom)
        {
            m_Cam.readyAnim = false;
            PlaySound("Lesson_Pause");

            face_anim.gameObject.SetActive(true);
            face_anim.AnimationState.SetAnimation(0, "stand_2", false).Complete += _faceCom;
        }

        void FaceEffectStart()
        {
            // The timer is built from hintInterval; each time it fires it replays the no-face
            // prompt, which returns to FaceAnimIdle and starts a new timer.
            faceTimer = new FramesTimer(hintInterval, 1, true);
            faceTimer.Start(() => { NoneFaceEffect(FaceAnimIdle); }, null, 1f);
        }

        /// <summary>
        /// Turns checking off for this page only and dispatches the continue notice, which runs
        /// LessonContinue while the lesson is paused.
        /// </summary>
        public void IgnoreCurLessonCheckFace()
        {
            Debug.Log("忽略当前课程人脸检测");
            EndCheckFace();
            isCheckFace = false;
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_CONTINUE, false);
        }
        
        
        /// <summary>
        /// Like IgnoreCurLessonCheckFace, but it also stores 1 under the child's ID plus
        /// "_IGNORE_CHECK_FACE" in local player data.
        /// </summary>
        public void IgnoreAllLessonCheckFace()
        {
            Debug.Log("忽略所有课程人脸检测");
            EndCheckFace();
            isCheckFace = false;
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }
            PlayerLocalData.Instance.UpdateLocalData(mProfileProxy.ChildID + "_IGNORE_CHECK_FACE", 1);
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_CONTINUE, false);
        }
        #endregion

        #region 视频游戏3、4层星星逻辑

        /// <summary>
        /// Adds the stars to the proxy's lesson total, optionally plays the taoxin_anim intro for
        /// exactly three stars, then runs StarAnim, which ends by calling starEnd.
        /// </summary>
        public void AddStar(int starNum, UnityAction starEnd = null) //课中挑战 3星
        {
            // Reset so the get_star_N sound suffix starts again at 1 for each award.
            starIndex = 0;

            // The proxy receives the raw starNum; the clamp below only sets how many stars
            // animate, so AddStar(0) adds 0 to the total but still shows and counts one star on
            // the label.
            mProxyEnMissions.CurLessonStarNum += starNum; //使用代理处理


            if (starNum <= 0)
            {
                starNum = 1;
            }

            //3.4课中挑战星星飞入动画(课堂演说)
            if (starNum == 3)
            {
                if (taoxin_anim != null)
                {
                    taoxin_anim.gameObject.SetActive(true);
                    if (taoxin_anim.AnimationState != null)
                    {
                        taoxin_anim.AnimationState.SetAnimation(0, "tiaoxin_1", false);
                    }
                }
            }

            StartCoroutine(StarAnim(starNum, starEnd));
        }

        /// <summary>
        /// Dims the reward mask, spawns one star every 0.5 s, and then fades the mask after a 0.5 s
        /// delay. After 1.5 s more it calls starEnd and destroys every spawned star. For three
        /// stars: spawns at 0, 0.5 and 1.0 s, callback at 3.0 s.
        /// </summary>
        IEnumerator StarAnim(int starNum, UnityAction starEnd = null)
        {
            // Picks the picture-book mask for level 3 and the normal mask otherwise, matching the
            // label StarNum writes to.
            var mStarMask = curLevel == 3 ? m_StarMask_Picbook : m_StarMask_Normal;
            mStarMask.DOFade(0.7f, 0.2f);
            // WaitForSeconds uses scaled time, so while a pause holds Time.timeScale at 0 this
            // sequence waits until play resumes.
            for (int i = 0; i < starNum; i++)
            {
                StartCoroutine(LoadStar());
                yield return new WaitForSeconds(0.5f);
            }

            mStarMask.DOFade(0, 0.2f).SetDelay(0.5f);
            
            yield return new WaitForSeconds(1.5f);
            starEnd?.Invoke();
            // Destroys every star in the shared list, including any spawned by an overlapping
            // AddStar call, and then empties it.
            if (allStar != null)
            {
                for (int i = 0; i < allStar.Count; i++)
                {
                    if (allStar[i] != null && allStar[i].gameObject != null)
                    {
                        Destroy(allStar[i].gameObject);
                    }
                }
                allStar.Clear();
            }
        }

        /// <summary>
        /// Clones the star animation template for the current level under its anchor, plays the
        /// slide sound, and a second later plays the numbered sound and adds one to StarNum.
        /// </summary>
        IEnumerator LoadStar()
        {
            if (allStar == null)
            {
                allStar = new List<SkeletonGraphic>();
            }
            SkeletonGraphic preAnim ;
            Transform parent;
            if (curLevel == 3)
            {
                preAnim = getStarAnim_Picture;
                parent = starPos_Picture;
            }
            else
            {
                preAnim = getStarAnim_Normal;
                parent = starPos_Normal;
            }
            // Instantiate clones the template; the template object itself is never shown or
            // destroyed here.
            var star = Instantiate(preAnim, parent);
            allStar.Add(star);
            star.transform.localPosition = Vector3.zero;
            star.gameObject.SetActive(true);
            PlaySound("get_star_huadong");
            yield return new WaitForSeconds(1f);
            starIndex++;
            // starIndex is incremented after the 1 s wait, so the numbers follow the order in
            // which the waits finish.
            PlaySound("get_star_" + starIndex);

            StarNum++;
        }

        #endregion

        /// <summary>
        /// Logs the name, then plays it through a pooled SoundNotice that goes back to the pool
        /// right after the call.
        /// </summary>
        public void PlaySound(string soundName)
        {
            Debug.Log("[VIDEO GAME PLAY AUDIO: ] " + soundName);

            var mSoundNotice = Pooling<SoundNotice>.From();
            mSoundNotice.PlayAudio(soundName);
            Pooling<SoundNotice>.To(mSoundNotice);
        }
        
        /// <summary>
        /// Builds the return-widget agent once, then on every call sets its back action and open
        /// flag and marks it valid, so the widget is created or refreshed by the agent system.
        /// </summary>
        public IUIAgent OpenGameUI(UnityAction action, bool isOpen = true)
        {
            if (mGameUIAgent is null)
            {
                mGameUIAgent = FinessECS.GetUIAgent<PartsUIAgent>(nameof(GameUIComponentWidget), "UISystem");
                mGameUIAgent.ABName = Consts.GetUIABName("ui_game_ui_component_widget", true);
            }
            var uiEventArg = new GameUIComponentParam() { backAction = action };
            mGameUIAgent.UIEventArg = uiEventArg;
            mGameUIAgent.IsOpen = isOpen;
            ((IVaildabel)mGameUIAgent).Vaild = true;
            return mGameUIAgent;
        }

        /// <summary>
        /// Polls each frame until the UI manager has the widget. If a close request came in
        /// meanwhile, it hides the widget as soon as it exists.
        /// </summary>
        IEnumerator WaitCheckGameCom()
        {
            // The first check sees the null that GameReturnOpen just read, so at least one frame
            // passes before the widget is looked up again.
            while (gameCom == null)
            {
                Debug.Log("gameCom == null");
                yield return 0;
                gameCom = UIService<UIManager>.Instance.GetView<UIWidget>("GameUIComponentWidget", false);
            }
            Debug.Log("curGameComState" + curGameComState);
            if (!curGameComState)
            {
                gameCom.IsVisable = false;
            }
        }

        /// <summary>
        /// If the widget exists, it shows or hides it now. If it is missing and should be open, it
        /// requests it and waits for it. A missing widget with isOpen false needs nothing more.
        /// </summary>
        public void GameReturnOpen(bool isOpen)
        {
            Debug.Log("Game Com " + isOpen);
            curGameComState = isOpen;
            gameCom = UIService<UIManager>.Instance.GetView<UIWidget>("GameUIComponentWidget", false);
            if (gameCom != null)
            {
                gameCom.IsVisable = isOpen;
            }
            else
            {
                if (isOpen)
                {
                    OpenGameUI(OpenHintWindow);
                    StartCoroutine(WaitCheckGameCom());
                }
                
            }
        }

        /// <summary>
        /// Opens the quit-class window. Its first action reopens the return UI with this method as
        /// its back action; its second ends the lesson through CloseVideoGame.
        /// </summary>
        public void OpenHintWindow()
        {
            UIUtils.OpenMiddleQuitClassWindow(() =>
            {
                OpenGameUI(OpenHintWindow);
            },CloseVideoGame);
        }

        /// <summary>
        /// Tears the lesson down in order: it stops face checks, reports the exit to TalkingData,
        /// broadcasts the common back notice, clears game prefabs and objects, stops sounds, closes
        /// camera and players, and lastly calls ExitLesson.
        /// </summary>
        public void CloseVideoGame()
        {
            //关闭游戏，清理内存
            faceTimer?.Dispose();
            // Runs even if checking was already ended; m_Cam's null-conditional call allows an
            // unassigned camera.
            EndCheckFace();
  
            // Reports to TalkingData under the lesson name that InitView passed to OnBegin.
            _sdk.OnFailed(_className,"课程中途退出");  // v1.5.0 talkingdata统计 失败
            
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_BACK_COMMON, false);  //释放无用的单例实例
            
            GameInstanceManager.Instance.DestroyAllPrefab(false);
            
            // 释放游戏过程中的游戏对象
            GameFoundation[] foundations = Camera.main.transform.GetComponentsInChildren<GameFoundation>();
            // Destroy on a component removes only the GameFoundation component, not the GameObject
            // under the main camera.
            if (foundations != null && foundations.Length>0)
            {
                for (int i = 0; i < foundations.Length; i++)
                {
                    Destroy(foundations[i]);
                }
            }
            
            // 视频游戏退出处理
            SoundPlayerComponent[] m_SoundPlayers = FindObjectsOfType<SoundPlayerComponent>();
            if (m_SoundPlayers != null && m_SoundPlayers.Length > 0)
            {
                for (int i = 0; i < m_SoundPlayers.Length; i++)
                {
                    // Only sound players on active GameObjects are stopped.
                    if (m_SoundPlayers[i].gameObject.activeSelf)
                    {
                        m_SoundPlayers[i].StopSoundClip(false);
                    }
                }
            }
            
            m_Cam?.CloseCam();  //如果摄像机打开了需要关闭

            //关闭小游戏音乐（还有调高视频音量音量）
            if (curLevel == 2 && mProxyEnMissions.GameType == 7)
            {
                // Fired only for level 2 lessons whose proxy GameType is 7.
                IOCManager.Emit<bool>("ChildrenSongFinish", true, "GetBoolNotice", "");
            }

            // Both players are closed and their frame textures cleaned; missing players are
            // skipped by the null-conditional calls.
            FullScreenPlayerController?.CloseVideo();
            FullScreenPlayerController?.CleanFrameTex();
            windowScreenPlayerController?.CloseVideo();
            windowScreenPlayerController?.CleanFrameTex();

            GameInstanceManager.Instance.ExitLesson();   //退出游戏
        }

        /// <summary>
        /// Removes all three notice handlers registered in OnOpen so no callback reaches a
        /// destroyed page.
        /// </summary>
        void OnDestroy()
        {
            // The back notice is also removed here, since LessonBack may never have run.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LESSON_PAUSE, LessonPause);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LESSON_CONTINUE, LessonContinue);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LESSON_BACK, LessonBack);
        }
    }
}

namespace Jalnera.Game
{
    /// <summary>
    /// 特殊参数
    /// </summary>
    public class VideoGamePageParam : IUIEventArg, IPoolItem
    {
        /// <summary>
        /// Read by InitView as curLevel; it also indexes m_VideoGameFlows, so a value of 0 would
        /// fall outside the list.
        /// </summary>
        public int level = 0;
        public int curVideoGameReadyId = 0;
        /// <summary>
        /// For levels 1 and 2 this must be an integer string, since InitView parses it.
        /// </summary>
        public string currentWord;

        public int picturebookId = 0;
        public bool isExperience = false;

        public IUIAgent mPicturebookUI;
        /// <summary>
        /// Clean and Revert do nothing, so a pooled instance keeps the field values it last held.
        /// </summary>
        public void Clean()
        {

        }
        public void Revert()
        {

        }

        #region IUIEventArg
        /// <summary>
        /// Always names the VideoGameManager page; the setter only logs a warning and keeps the
        /// fixed value.
        /// </summary>
        public string UIName
        {
            get
            {
                return "VideoGameManager";
            }
            set
            {
                Singletons<Tester>.Instance.Log(-1, "warning: Do nothing when UIName property be set to " + value);
            }
        }

        /// <summary>
        /// Always resolves the UI bundle for ui_video_game_page; the setter only logs.
        /// </summary>
        public string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_video_game_page", true);
            }
            set
            {
                Singletons<Tester>.Instance.Log(-1, "warning: Do nothing when UIABName property be set to " + value);
            }
        }

        /// <summary>
        /// Auto-properties with no logic of their own.
        /// </summary>
        public Action<INotice> LoadedCallBack { get; set; }
        public string UINameOverride { get; set; }

        #endregion IUIEventArg
    }

    /// <summary>
    /// 游戏视频管理器
    /// 
    /// 播放器+遮罩+聊天框+动画
    /// </summary>
    #region
    [Serializable]
    public class VideoGameManagerDef
    {
        /// <summary>
        /// 视屏前摇时间
        /// </summary>
        public float pauseVideoDelayTime = 2f;
        /// <summary>
        /// 小窗口高度
        /// </summary>
        public float windowHigh = 320f;
        /// <summary>
        /// 窗口长
        /// </summary>
        public float windowLength;
        /// <summary>
        /// 窗口大小
        /// </summary>
        [HideInInspector]
        public Vector2 fullSize;
        /// <summary>
        /// 视频遮罩，形状可变化
        /// </summary>
        public Mask videoMask;
        /// <summary>
        /// 视频边框
        /// </summary>
        public Image videoBorder;
        /// <summary>
        /// 视频的TF
        /// </summary>
        public RectTransform videoTF;
        /// <summary>
        /// 视频播放器平面
        /// </summary>
        public RectTransform videoPlane;
        /// <summary>
        /// 全屏视频播放器
        /// </summary>
        public LocalPlayer avproFull;
        /// <summary>
        /// 小窗口视频播放器
        /// </summary>
        public LocalPlayer avproWin;
        /// <summary>
        /// 小窗口渲染贴图
        /// </summary>
        public RenderTexture windowTexture;
        /// <summary>
        /// 图片渲染贴图
        /// </summary>
        public RenderTexture picTexture;

        /// <summary>
        /// Compared in VideoFullScreen and VideoWindow to skip entering a plane that is already
        /// active.
        /// </summary>
        public VideoPlaneType curVideoPlaneType;
    }

    /// <summary>
    /// Pairs a video id with a clip; GetVideoClipFromId and VideoGameSourceReader both key entries
    /// by the bare video name.
    /// </summary>
    [Serializable]
    public class VideoManagerList
    {
        public string videoId;
        public VideoClip video;
    }
    #endregion  视频控制

    /// <summary>
    /// 游戏倒计时
    /// </summary>
    #region
    [Serializable]
    public class VideoGameTimeDown
    {
        /// <summary>
        /// 倒计时Model
        /// </summary>
        [Header("倒计时")]
        public RectTransform timeDownModel;
        /// <summary>
        /// 倒计时时钟
        /// </summary>
        public Image clock;
        /// <summary>
        /// 倒计时进度条
        /// </summary>
        public Image timeDownProgress;
    }
    #endregion 倒计时

    /// <summary>
    /// Collects the lesson's clips from asset bundles into a list of VideoManagerList entries,
    /// split between a per-word bundle and one common bundle.
    /// </summary>
    public class VideoGameSourceReader : GameSourceReader
    {
        [SerializeField]
        List<VideoManagerList> m_VideoManagerLists = new List<VideoManagerList>();

        protected override void CommitAssets()
        {
            ResLoadedNoticeName = Consts.NOTICE_VIDEO_GAME_RES_LOADED;
            // The idle clips and the clips of the word lesson's common list come from the common
            // bundle; all others are per word. The list is appended on every commit and never
            // cleared, so committing twice adds duplicates.
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC001_Idle_1, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC001_Idle_wave, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC002_introduction, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC003_phonetic_transcription, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC005_pronunciation_error, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC006_pronunciation_correct_1, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC007_learn_words_1, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC008_word_record_error_1_a, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC008_word_record_error_1_b, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC008_word_record_error_1_c, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC009_learn_words_2, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC010_word_record_error_2_a, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC010_word_record_error_2_b, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC010_word_record_error_2_c, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC011_learn_words_3, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC012_word_record_error_3_a, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC012_word_record_error_3_b, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC012_word_record_error_3_c, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC013_word_game_introduction, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC014_game_level_1, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC015_game_level_2, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC016_game_level_3, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC017_error_judge, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC018_correct_judge_1, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC019_correct_judge_2, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC020_game_enter, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC022_children_song_enter, false));

        }

        /// <summary>
        /// Scratch state reused across GetVideo calls; each call overwrites subAssetName and abName
        /// before using them.
        /// </summary>
        StringBuilder sbd;
        string subAssetName;
        string abName;
        /// <summary>
        /// Builds the asset and bundle names, fetches the clip through GetResource and returns it
        /// keyed by the bare video name, so lookups never need the word id.
        /// </summary>
        VideoManagerList GetVideo(string videoName, bool isCommon)
        {
            VideoClip tmpVideoClip;
            if (!isCommon)
            {
                // For WordID 12, SC002_introduction becomes SC002_introduction_12.
                subAssetName = videoName.Append(ref sbd, "_", WordID);

                string _subAssetName = "word_video_game_".Append(ref sbd, WordID);
                // The bundle name is repeated as folder and file: word id 12 gives
                // word_video_game_12/word_video_game_12.ab.
                _subAssetName = _subAssetName.Append(ref sbd, "/", _subAssetName, ".ab");
                abName = _subAssetName;
            }
            else
            {
                subAssetName = videoName;
                abName = "word_video_game_common/word_video_game_common.ab";
            }


            // Reset first, so an entry whose resource is not found keeps a null clip.
            tmpVideoClip = null;
            GetResource(ref tmpVideoClip, ref subAssetName, abName);

            return new VideoManagerList { video = tmpVideoClip, videoId = videoName };
        }


        /// <summary>
        /// Exposes the same list instance that CommitAssets appends to, not a copy.
        /// </summary>
        public List<VideoManagerList> VideoManagerLists
        {
            get { return m_VideoManagerLists; }
        }
    }


    /// <summary>
    /// Central video names and folders. The per-level lists decide which names SetVideoUrl treats
    /// as common and which as lesson-specific.
    /// </summary>
    public static class VideoNameConsts
    {
        public const string MAINEST_VIDEO_1 = "ui_video_littleOIntrodution";
        public const string MAINEST_VIDEO_2 = "ui_video_lettleOTeacher";

        #region 交互视频定义
        //ss:视频名称
        public const string SC001_Idle_1 = "SC001_Idle_1";
        public const string SC001_Idle_wave = "SC001_Idle_wave";
        public const string SC002_introduction = "SC002_introduction";
        public const string SC003_phonetic_transcription = "SC003_phonetic_transcription";
        public const string SC005_pronunciation_error = "SC005_pronunciation_error";
        public const string SC006_pronunciation_correct_1 = "SC006_pronunciation_correct_1";
        public const string SC006_pronunciation_correct_2 = "SC006_pronunciation_correct_2";
        public const string SC007_learn_words_1 = "SC007_learn_words_1";
        public const string SC008_word_record_error_1_a = "SC008_word_record_error_1_a";
        public const string SC008_word_record_error_1_b = "SC008_word_record_error_1_b";
        public const string SC008_word_record_error_1_c = "SC008_word_record_error_1_c";
        public const string SC009_learn_words_2 = "SC009_learn_words_2";
        public const string SC010_word_record_error_2_a = "SC010_word_record_error_2_a";
        public const string SC010_word_record_error_2_b = "SC010_word_record_error_2_b";
        public const string SC010_word_record_error_2_c = "SC010_word_record_error_2_c";

        public const string SC011_learn_words_3 = "SC011_learn_words_3";
        public const string SC012_word_record_error_3_a = "SC012_word_record_error_3_a";
        public const string SC012_word_record_error_3_b = "SC012_word_record_error_3_b";
        public const string SC012_word_record_error_3_c = "SC012_word_record_error_3_c";
        public const string SC013_word_game_introduction = "SC013_word_game_introduction";
        public const string SC014_game_level_1 = "SC014_game_level_1";
        public const string SC015_game_level_2 = "SC015_game_level_2";
        public const string SC016_game_level_3 = "SC016_game_level_3";
        public const string SC017_error_judge = "SC017_error_judge";
        public const string SC018_correct_judge_1 = "SC018_correct_judge_1";
        public const string SC018_correct_judge_2 = "SC018_correct_judge_2";
        public const string SC018_correct_judge_3 = "SC018_correct_judge_3";
        public const string SC018_correct_judge_4 = "SC018_correct_judge_4";
        public const string SC018_correct_judge_5 = "SC018_correct_judge_5";
        public const string SC018_correct_judge_6 = "SC018_correct_judge_6";
        public const string SC018_correct_judge_7 = "SC018_correct_judge_7";
        public const string SC018_correct_judge_8 = "SC018_correct_judge_8";
        public const string SC019_correct_judge_1 = "SC019_correct_judge_1";
        public const string SC019_correct_judge_2 = "SC019_correct_judge_2";
        public const string SC019_correct_judge_3 = "SC019_correct_judge_3";
        public const string SC019_correct_judge_4 = "SC019_correct_judge_4";
        public const string SC019_correct_judge_5 = "SC019_correct_judge_5";
        public const string SC019_correct_judge_6 = "SC019_correct_judge_6";
        public const string SC020_game_enter = "SC020_game_enter";
        public const string SC022_children_song_enter = "SC022_children_song_enter";
        //*************字母游戏****************
        public const string SC003_letter_transcription = "SC003_letter_transcription";
        public const string SC005_letter_error_a = "SC005_letter_error_a";
        public const string SC005_letter_error_b = "SC005_letter_error_b";
        public const string SC005_letter_error_c = "SC005_letter_error_c";
        public const string SC007_find_letter_game_start = "SC007_find_letter_game_start";
        public const string SC008_find_letter_game_pass = "SC008_find_letter_game_pass";
        public const string SC009_find_small_letter = "SC009_find_small_letter";
        public const string SC010_find_small_letter_game_pass = "SC010_find_small_letter_game_pass";
        public const string SC011_write_big_letter_auto = "SC011_write_big_letter_auto";
        public const string SC012_write_big_letter = "SC012_write_big_letter";
        public const string SC013_write_big_letter_pass = "SC013_write_big_letter_pass";
        public const string SC014_write_small_letter_auto = "SC014_write_small_letter_auto";
        public const string SC015_write_small_letter = "SC015_write_small_letter";
        public const string SC016_write_small_letter_pass = "SC016_write_small_letter_pass";
        public const string SC017_learn_letter_word = "SC017_learn_letter_word";
        public const string SC018_learn_letter_word_error = "SC018_learn_letter_word_error";
        public const string SC019_learn_letter_word_pass = "SC019_learn_letter_word_pass";
        //**************绘本****************
        public const string SC003_picturebook_read_start = "SC003_picturebook_read_start";
        public const string SC004_picturebook_read_flow = "SC004_picturebook_read_flow_";
        public const string SC005_picturebook_book_correct_1 = "SC005_picturebook_book_correct_1";
        public const string SC005_picturebook_book_correct_2 = "SC005_picturebook_book_correct_2";
        public const string SC005_picturebook_book_correct_3 = "SC005_picturebook_book_correct_3";
        public const string SC005_picturebook_book_correct_4 = "SC005_picturebook_book_correct_4";
        public const string SC006_picturebook_book_mistake_1 = "SC006_picturebook_book_mistake_1";
        public const string SC006_picturebook_book_mistake_2 = "SC006_picturebook_book_mistake_2";
        public const string SC007_picturebook_quick_game_start = "SC007_picturebook_quick_game_start";
        public const string SC008_picturebook_quick_game_end = "SC008_picturebook_quick_game_flow_end";
        public const string SC009_picturebook_book_questions_1 = "SC009_picturebook_book_questions_1";
        public const string SC010_picturebook_book_questions_1_correct = "SC010_picturebook_book_questions_1_correct";
        public const string SC011_picturebook_book_questions_1_mistake_1 = "SC011_picturebook_book_questions_1_mistake_1";
        public const string SC011_picturebook_book_questions_1_mistake_2 = "SC011_picturebook_book_questions_1_mistake_2";
        public const string SC012_picturebook_book_questions_2 = "SC012_picturebook_book_questions_2";
        public const string SC013_picturebook_book_questions_2_correct = "SC013_picturebook_book_questions_2_correct";
        public const string SC014_picturebook_book_questions_2_mistake_1 = "SC014_picturebook_book_questions_2_mistake_1";
        public const string SC014_picturebook_book_questions_2_mistake_2 = "SC014_picturebook_book_questions_2_mistake_2";
        public const string SC015_picturebook_book_questions_3 = "SC015_picturebook_book_questions_3";
        public const string SC016_picturebook_book_questions_3_correct = "SC016_picturebook_book_questions_3_correct";
        public const string SC017_picturebook_book_questions_3_mistake_1 = "SC017_picturebook_book_questions_3_mistake_1";
        public const string SC017_picturebook_book_questions_3_mistake_2 = "SC017_picturebook_book_questions_3_mistake_2";
        public const string SC018_picturebook_book_questions_4 = "SC018_picturebook_book_questions_4";
        public const string SC019_picturebook_book_questions_4_correct = "SC019_picturebook_book_questions_4_correct";
        public const string SC020_picturebook_book_questions_4_mistake_1 = "SC020_picturebook_book_questions_4_mistake_1";
        public const string SC020_picturebook_book_questions_4_mistake_2 = "SC020_picturebook_book_questions_4_mistake_2";
        public const string SC021_picturebook_book_questions_5 = "SC021_picturebook_book_questions_5";
        public const string SC022_picturebook_book_questions_5_correct = "SC022_picturebook_book_questions_5_correct";
        public const string SC023_picturebook_book_questions_5_mistake_1 = "SC023_picturebook_book_questions_5_mistake_1";
        public const string SC023_picturebook_book_questions_5_mistake_2 = "SC023_picturebook_book_questions_5_mistake_2";
        public const string SC024_picturebook_book_flow_end = "SC024_picturebook_book_flow_end";
        //**************复习****************
        public const string SC005_review_game_end = "SC005_review_game_end";
        public const string SC006_review_word = "SC006_review_word";
        public const string SC007_review_ws = "SC007_review_ws";
        public const string SC008_review_another_game = "SC008_review_another_game";
        public const string SC008_review_correct_1 = "SC008_review_correct_1";
        public const string SC008_review_correct_2 = "SC008_review_correct_2";
        public const string SC008_review_correct_3 = "SC008_review_correct_3";
        public const string SC008_review_correct_4 = "SC008_review_correct_4";
        public const string SC008_review_correct_5 = "SC008_review_correct_5";
        public const string SC008_review_give_star_1 = "SC008_review_give_star_1";
        public const string SC008_review_give_star_2 = "SC008_review_give_star_2";
        public const string SC009_review_mistake_1 = "SC009_review_mistake_1";
        public const string SC009_review_mistake_2 = "SC009_review_mistake_2";
        public const string SC009_review_mistake_3 = "SC009_review_mistake_3";
        public const string SC009_review_mistake_4 = "SC009_review_mistake_4";
        public const string SC010_review_flow_end = "SC010_review_flow_end";

        /// <summary>
        /// Static paths computed once from PathUtils; SetVideoUrl adds the level suffix directly
        /// after word_video_game to form the folder.
        /// </summary>
        public static string videoPath = PathUtils.GetPath(GameResType.Unknow) + "/" + "AB_Res/" + "res/word_video_game";
        public static string mainestVideoPath = PathUtils.GetPath(GameResType.Unknow) + "/" + "AB_Res/" + "res/MainestVideo";

        #endregion 视频名称
        /// <summary>
        /// 获得视频名称
        /// </summary>
        /// <param name="_level">关卡</param> 
        /// <returns></returns>
        ///这个地方的关卡指的是wordData当中wordLevel;
        public static List<string> GetGameVideoNameList(int _level)
        {
            // Every level's list starts with SC002_introduction; a level outside 1 to 3 gets only
            // that entry.
            List<string> l_VideoNameList = new List<string>();
            l_VideoNameList.Add(SC002_introduction);
            switch (_level)
            {
                case 1:                                         //字母访问   
                    l_VideoNameList.Add(SC003_letter_transcription);
                    l_VideoNameList.Add(SC005_letter_error_a);
                    l_VideoNameList.Add(SC005_letter_error_b);
                    l_VideoNameList.Add(SC005_letter_error_c);
                    l_VideoNameList.Add(SC007_find_letter_game_start);
                    l_VideoNameList.Add(SC009_find_small_letter);
                    l_VideoNameList.Add(SC011_write_big_letter_auto);
                    l_VideoNameList.Add(SC012_write_big_letter);
                    l_VideoNameList.Add(SC014_write_small_letter_auto);
                    l_VideoNameList.Add(SC015_write_small_letter);
                    l_VideoNameList.Add(SC017_learn_letter_word);
                    l_VideoNameList.Add(SC018_learn_letter_word_error);
                    l_VideoNameList.Add(SC022_children_song_enter);
                    break;
                case 2:                                             //音标访问
                    l_VideoNameList.Add(SC003_phonetic_transcription);
                    l_VideoNameList.Add(SC005_pronunciation_error);
                    l_VideoNameList.Add(SC007_learn_words_1);
                    l_VideoNameList.Add(SC008_word_record_error_1_a);
                    l_VideoNameList.Add(SC008_word_record_error_1_b);
                    l_VideoNameList.Add(SC008_word_record_error_1_c);
                    l_VideoNameList.Add(SC009_learn_words_2);
                    l_VideoNameList.Add(SC010_word_record_error_2_a);
                    l_VideoNameList.Add(SC010_word_record_error_2_b);
                    l_VideoNameList.Add(SC010_word_record_error_2_c);
                    l_VideoNameList.Add(SC011_learn_words_3);
                    l_VideoNameList.Add(SC012_word_record_error_3_a);
                    l_VideoNameList.Add(SC012_word_record_error_3_b);
                    l_VideoNameList.Add(SC012_word_record_error_3_c);
                    l_VideoNameList.Add(SC014_game_level_1);
                    l_VideoNameList.Add(SC015_game_level_2);
                    l_VideoNameList.Add(SC016_game_level_3);
                    l_VideoNameList.Add(SC022_children_song_enter);
                    break;
                case 3:                                             //绘本访问
                    l_VideoNameList.Add(SC003_picturebook_read_start);
                    l_VideoNameList.Add(SC007_picturebook_quick_game_start);
                    l_VideoNameList.Add(SC009_picturebook_book_questions_1);
                    l_VideoNameList.Add(SC010_picturebook_book_questions_1_correct);
                    l_VideoNameList.Add(SC011_picturebook_book_questions_1_mistake_1);
                    l_VideoNameList.Add(SC012_picturebook_book_questions_2);
                    l_VideoNameList.Add(SC013_picturebook_book_questions_2_correct);
                    l_VideoNameList.Add(SC014_picturebook_book_questions_2_mistake_1);
                    l_VideoNameList.Add(SC015_picturebook_book_questions_3);
                    l_VideoNameList.Add(SC016_picturebook_book_questions_3_correct);
                    l_VideoNameList.Add(SC017_picturebook_book_questions_3_mistake_1);
                    l_VideoNameList.Add(SC018_picturebook_book_questions_4);
                    l_VideoNameList.Add(SC019_picturebook_book_questions_4_correct);
                    l_VideoNameList.Add(SC020_picturebook_book_questions_4_mistake_1);
                    l_VideoNameList.Add(SC021_picturebook_book_questions_5);
                    l_VideoNameList.Add(SC022_picturebook_book_questions_5_correct);
                    l_VideoNameList.Add(SC023_picturebook_book_questions_5_mistake_1);
                    l_VideoNameList.Add(SC024_picturebook_book_flow_end);
                    break;
            }
            return l_VideoNameList;

        }
        /// <summary>
        /// 复习
        /// </summary>
        /// <param name="reviewId"></param>
        /// <param name="isNeedOne"></param>
        /// <returns></returns>
        public static List<string> GetReviewVideoNameList(int reviewId, bool isNeedOne)
        {
            // With isNeedOne the introduction comes first; the rest is per letter in group order.
            List<string> l_VideoNameList = new List<string>();
            if (isNeedOne)
            {
                l_VideoNameList.Add(SC002_introduction);
            }
            List<LetterData> l_LetterDataList = null;
            // reviewId 1 to 5 maps to letter groups 5 to 9. Any other id leaves the list null, and
            // the Count call below throws NullReferenceException.
            switch (reviewId)
            {
                case 1:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(5);
                    break;
                case 2:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(6);
                    break;
                case 3:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(7);
                    break;
                case 4:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(8);
                    break;
                case 5:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(9);
                    break;
            }
            int l_Count = l_LetterDataList.Count;
            for (int i = 0; i < l_Count; i++)
            {
                LetterData tmpLetterData = l_LetterDataList[i];
                // A letter with letterId 3 and wsIds [10, 11] adds SC006_review_word_3,
                // SC007_review_ws_10 and SC007_review_ws_11.
                l_VideoNameList.Add(SC006_review_word + "_" + tmpLetterData.letterId.ToString());
                List<int> l_ListWsId = tmpLetterData.wsIds;
                for (int j = 0; j < l_ListWsId.Count; j++)
                {
                    l_VideoNameList.Add(SC007_review_ws + "_" + l_ListWsId[j].ToString());
                }
            }
            return l_VideoNameList;
        }

        /// <summary>
        /// 游戏通用视频
        /// </summary>
        /// <param name="_level">关卡</param>
        /// <returns></returns>
        public static List<string> GetCommonVideoNameList(int _level = 1)
        {
            // Both idle clips are common for every level. SetVideoUrl sends any name in this list
            // to the _common folder for the current level.
            List<string> l_VideoNameList = new List<string>();
            l_VideoNameList.Add(SC001_Idle_1);
            l_VideoNameList.Add(SC001_Idle_wave);
            // Level 4 holds the review clips; a level outside 1 to 4 returns only the two idle
            // names.
            switch (_level)
            {
                case 1:
                    l_VideoNameList.Add(SC006_pronunciation_correct_1);
                    l_VideoNameList.Add(SC006_pronunciation_correct_2);
                    l_VideoNameList.Add(SC008_find_letter_game_pass);
                    l_VideoNameList.Add(SC010_find_small_letter_game_pass);
                    l_VideoNameList.Add(SC013_write_big_letter_pass);
                    l_VideoNameList.Add(SC016_write_small_letter_pass);
                    l_VideoNameList.Add(SC019_learn_letter_word_pass);
                    l_VideoNameList.Add(SC020_game_enter);
                    break;

                case 2:
                    l_VideoNameList.Add(SC006_pronunciation_correct_1);
                    l_VideoNameList.Add(SC006_pronunciation_correct_2);
                    l_VideoNameList.Add(SC013_word_game_introduction);
                    l_VideoNameList.Add(SC017_error_judge);
                    l_VideoNameList.Add(SC018_correct_judge_1);
                    l_VideoNameList.Add(SC018_correct_judge_2);
                    l_VideoNameList.Add(SC018_correct_judge_3);
                    l_VideoNameList.Add(SC018_correct_judge_4);
                    l_VideoNameList.Add(SC018_correct_judge_5);
                    l_VideoNameList.Add(SC018_correct_judge_6);
                    l_VideoNameList.Add(SC018_correct_judge_7);
                    l_VideoNameList.Add(SC018_correct_judge_8);
                    l_VideoNameList.Add(SC019_correct_judge_1);
                    l_VideoNameList.Add(SC019_correct_judge_2);
                    l_VideoNameList.Add(SC019_correct_judge_3);
                    l_VideoNameList.Add(SC019_correct_judge_4);
                    l_VideoNameList.Add(SC019_correct_judge_5);
                    l_VideoNameList.Add(SC019_correct_judge_6);
                    l_VideoNameList.Add(SC020_game_enter);
                    break;
                case 3:
                    l_VideoNameList.Add(SC005_picturebook_book_correct_1);
                    l_VideoNameList.Add(SC005_picturebook_book_correct_2);
                    l_VideoNameList.Add(SC005_picturebook_book_correct_3);
                    l_VideoNameList.Add(SC005_picturebook_book_correct_4);
                    l_VideoNameList.Add(SC006_picturebook_book_mistake_1);
                    l_VideoNameList.Add(SC006_picturebook_book_mistake_2);
                    l_VideoNameList.Add(SC008_picturebook_quick_game_end);
                    break;
                case 4:
                    l_VideoNameList.Add(SC005_review_game_end);
                    l_VideoNameList.Add(SC008_review_another_game);
                    l_VideoNameList.Add(SC008_review_correct_1);
                    l_VideoNameList.Add(SC008_review_correct_2);
                    l_VideoNameList.Add(SC008_review_correct_3);
                    l_VideoNameList.Add(SC008_review_correct_4);
                    l_VideoNameList.Add(SC008_review_correct_5);
                    l_VideoNameList.Add(SC008_review_give_star_1);
                    l_VideoNameList.Add(SC008_review_give_star_2);
                    l_VideoNameList.Add(SC009_review_mistake_1);
                    l_VideoNameList.Add(SC009_review_mistake_2);
                    l_VideoNameList.Add(SC009_review_mistake_3);
                    l_VideoNameList.Add(SC009_review_mistake_4);
                    l_VideoNameList.Add(SC010_review_flow_end);
                    break;
            }
            return l_VideoNameList;
        }
    }
}
