/*
 * Popup offering trial lessons of three types (letter, phonics and picture book) and launching the
 * chosen one into the mission state machine. On open it hides the topic views and reads the trial
 * lesson ids and visibility flags from the video game table. It then fills the button labels and
 * wires the lesson buttons. A click checks camera and microphone permission. If either is missing,
 * it loads a permission widget whose confirm action requests permissions and then opens the
 * lesson. Opening a lesson fills a pooled video state parameter and switches the mission FSM to
 * the video lesson state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class ExperienceLessonPage : UIPage
    {
        public Text letterLesson_text;
        public Text phonicsLesson_text;
        public Text picbookLesson_text;
        public Button back_button;
        public Button letterLesson_button;
        public Button phonicsLesson_button;
        public Button picbookLesson_button;
        public GameObject letterLesson;
        public GameObject phonicsLesson;
        public GameObject picbookLesson;

        private ProxyEnMissions mProxyEnMissions;
        /// <summary>
        /// The type from the last click, kept so the permission widget's confirm action can open
        /// the same lesson.
        /// </summary>
        private int curLessonType;
        /// <summary>
        /// Fetched on each click. CheckPermissions uses it after the permission widget confirms, so
        /// a lesson button must have been clicked first.
        /// </summary>
        private INativeSDK nativeSDK;

        [SerializeField]
        private Jalnera.Applications.View.ViewProcessComponent m_ViewProcess = null;
        private ModelConfigBase videoGameConf;

        [SerializeField] private Button reviewButton;

        /// <summary>
        /// Listeners are added on every open. OnClose removes the back-button and the three
        /// lesson-button listeners so they do not stack up across opens.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Letter data must be ready before GetConfig looks up letter names.
            Singletons<AllLettersData>.Instance.Init();

            if (reviewButton != null)
                reviewButton.gameObject.SetActive(false);

            back_button.onClick.AddListener(CloseViewClickHandler);
            "SetTopicsVisible".Var<bool>(false).VarEnd<INotice>("Notice", null, false);

            // The table is read before GetConfig runs. GetConfig returns early when the table is
            // null, leaving labels and visibility untouched.
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            videoGameConf = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEOGAMA);
            GetConfig();
            
            int level = mProxyEnMissions.Level;

            // The type numbers 1, 2 and 3 match the cases handled in OpenLesson.
            letterLesson_button.onClick.AddListener(() => { StartExperienceLesson(1); });
            phonicsLesson_button.onClick.AddListener(() => { StartExperienceLesson(2); });
            picbookLesson_button.onClick.AddListener(() => { StartExperienceLesson(3); });
        }

        /// <summary>
        /// Does nothing when no native SDK is registered. Both camera and audio permission must be
        /// granted to open the lesson directly; otherwise the permission widget is shown first.
        /// </summary>
        public void StartExperienceLesson(int lessonType)
        {
            curLessonType = lessonType;
            nativeSDK = Singletons<SDKManager>.Instance.GetSDK<INativeSDK>();
            if (nativeSDK == null)
                return;

            if (!nativeSDK.HasPermisison(PermissionRequestCode.CAMERA) ||
                !nativeSDK.HasPermisison(PermissionRequestCode.RECORD_AUDIO))
            {
                MessageBox();
            }
            else
            {
                OpenLesson(curLessonType);
            }
        }

        /// <summary>
        /// Display names of the letter and phonics trial lessons, filled by GetConfig.
        /// </summary>
        private string letterIdStr;
        private string phonicsId;

        //获取ui显示的数据
        private void GetConfig()
        {
            // Both tables are required, and a missing one skips every label and visibility update.
            // Video game rows are keyed by lesson type as the strings "1" to "3".
            if (videoGameConf == null)
            {
                return;
            }

            ModelConfigBase pointcompConf = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD);
            if (pointcompConf == null)
            {
                return;
            }
            string str = "";
            bool enable = true;

            //字母课体验课id
            videoGameConf.GetValue(ref str, "1", "experience_lesson");
            // int.Parse throws when the stored letter id is not an integer.
            int letterID = int.Parse(str);
            LetterData letter = Singletons<AllLettersData>.Instance.GetLetterData(letterID);
            letterIdStr = letter.letterName;
            if (letterLesson_text != null)
                letterLesson_text.text = "Letter " + letterIdStr;
            //判断字母课是否显示
            videoGameConf.GetValue(ref enable, "1", "is_show");
            // The letter lesson entry is hidden whatever its is_show flag holds.
            letterLesson.SetActive(false);

            //自然拼读课体验课id
            string _phonicsId = "";
            // The phonics row holds a word table key rather than a letter id. The word table's
            // point_id column then gives the letter to look up.
            videoGameConf.GetValue(ref _phonicsId, "2", "experience_lesson");
            int _phonicsID = 0;
            pointcompConf.GetValue(ref _phonicsID, _phonicsId, "point_id");
            LetterData _phonics = Singletons<AllLettersData>.Instance.GetLetterData(_phonicsID);
            phonicsId = _phonics.letterName;
            if (phonicsLesson_text != null)
                phonicsLesson_text.text = "Phonics " + phonicsId;

            //绘本课体验课id
            string picBookStr = "";
            string picBookId = "";
            int picBookID = 0;
            // The picture book row also holds a word table key. Its w_name becomes the label, and
            // its point_id is stored on GameInstanceManager as the current picture book trial id.
            videoGameConf.GetValue(ref picBookId, "3", "experience_lesson");
            pointcompConf.GetValue(ref picBookStr, picBookId, "w_name");
            pointcompConf.GetValue(ref picBookID, picBookId, "point_id");
            Singletons<GameInstanceManager>.Instance.CurPicbookExperienceID = picBookID;
            if (picbookLesson_text != null)
                picbookLesson_text.text = picBookStr;

            //判断自然拼读课是否显示
            videoGameConf.GetValue(ref enable, "2", "is_show");
            // enable is reused, so each is_show read is made right before its matching SetActive.
            phonicsLesson.SetActive(enable);
            //判断绘本课是否显示
            videoGameConf.GetValue(ref enable, "3", "is_show");
            picbookLesson.SetActive(enable);
        }

        private void MessageBox()
        {
            CheckUI();
        }
        private void CheckUI()
        {
            // The loading indicator stays up until PermissionLoaded runs after the widget's asset
            // bundle has loaded.
            NormalLoadingWidget.Loading();
            new SimpleLoader
            {
                IsAutoRelease = true,
                OnLoaded = PermissionLoaded
            }.AddABUpdate(Consts.GetUIABName("ui_permission_denied_widget"), Consts.TailWithDotAB("ui_permission_denied_widget"));
        }
        private void PermissionLoaded(SimpleLoader loader)
        {
            NormalLoadingWidget.Loaded();
            // A new argument is built on each load, and confirming the widget runs
            // CheckPermissions.
            PermissionArg arg = new PermissionArg();
            arg.confirmAction += CheckPermissions;
            UIService<UIManager>.Instance.OpenUI(this, arg);
        }

        /// <summary>
        /// 跳过拖拖拖体验课，直接进入视频互动游戏
        /// </summary>
        public void OpenLesson(int lessonType)
        {
            // Without a network connection nothing opens, and the state machine is left unchanged.
            if (NetDistributer.CheckAndPromptDisconnect())
            {
                Debug.Log("没有网络连接");
                return;
            }

            // Re-reading the table means opening a lesson does not depend on the copy taken in
            // OnOpen.
            videoGameConf = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEOGAMA);
            if (videoGameConf == null)
            {
                return;
            }

            string str = "";
            MissionFSMComponent fsmCompment = FinessECS.SearchComponent<MissionFSMComponent>("missionFSM");
            // The parameter is taken from a pool and handed to the FSM as StateParam instead of
            // being returned to the pool here.
            var state = Framework.ObjectPool.Pooling<MissionGameVideoStateParam>.From();
            var tdService = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
            // Types 2 and 3 also log an analytics event. Type 3 uses level 2, the same as phonics.
            // Type 4 uses a fixed word key with no table read. Any other type leaves level and
            // currentWord as the pooled object holds them but still switches state.
            switch (lessonType)
            {
                case 1:
                    videoGameConf.GetValue(ref str, "1", "experience_lesson");
                    state.level = 1;
                    state.currentWord = str;
                    break;
                case 2:
                    tdService.OnEvent("自然拼读试听课");
                    videoGameConf.GetValue(ref str, "2", "experience_lesson");
                    state.level = 2;
                    state.currentWord = str;
                    break;
                case 3:
                    tdService.OnEvent("绘本试听课");
                    videoGameConf.GetValue(ref str, "3", "experience_lesson");
                    state.level = 2;
                    state.currentWord = str;
                    break;
                case 4:
                    state.level = 2;
                    state.currentWord = "32";
                    break;
                default:
                    break;
            }
            // Every type reaching this point is marked as a trial and records which type it was.
            state.isExperience = true;
            state.experienceLessonType = lessonType;
            fsmCompment.StateName = MissionStateNames.GAME_VIDEO_LESSON;
            fsmCompment.StateParam = state;
        }

        private void CheckPermissions()
        {
            // Also asks for external storage read, which StartExperienceLesson does not check.
            // OpenLesson runs right after this call, with no check of the result.
            nativeSDK.RequestPermission(null, new Applications.SDK.PermissionRequestCode[] {
                        Applications.SDK.PermissionRequestCode.CAMERA,
                        Applications.SDK.PermissionRequestCode.RECORD_AUDIO,
                        Applications.SDK.PermissionRequestCode.READ_EXTERNAL_STORAGE
                    });
            OpenLesson(curLessonType);
        }

        private void CloseViewClickHandler()
        {
            ShowTopicViews();
        }
        /// <summary>
        /// Shows the topic views again before closing, undoing the hide sent in OnOpen.
        /// </summary>
        public void ShowTopicViews()
        {
            "SetTopicsVisible".Var<bool>(true).VarEnd<INotice>("Notice", null, false);
            Close();
        }


        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            back_button.onClick.RemoveListener(CloseViewClickHandler);
            letterLesson_button.onClick.RemoveAllListeners();
            phonicsLesson_button.onClick.RemoveAllListeners();
            picbookLesson_button.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The page opens as a popup over the current view.
        /// </summary>
        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.PopUp;
            }
        }
    }
}
