/*
 * Evaluation intro part that wires its login and start buttons once the IOC containers are ready.
 * Starting hides the page, clears the root mask alpha and sends a notice to load the evaluation UI
 * and config bundles. When they have loaded, it opens the evaluating page through a UI agent,
 * hides the topic views, flags the mission proxy as evaluating and switches the mission FSM to the
 * evaluating state. ShowPanel reveals the part after a short delay, with a loading indicator shown
 * in between.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Applications.View;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class PublicityEvaluating : PartEvluationView
    {
        [Range(0, 2), SerializeField]
        private float m_ViewEnterDelay = 0.3f;
        [SerializeField]
        private Button m_Login = null;
        [SerializeField]
        private Button m_StartEvaluating = null;
        [SerializeField]
        private GameObject m_PageView = null;
        [SerializeField]
        private ViewProcessComponent m_ViewProcess = null;

        private ProxyEnMissions proxyEnMissions;
        /// <summary>
        /// Fetched on first use and cached afterwards.
        /// </summary>
        public ProxyEnMissions ProxyEnMissions
        {
            get
            {
                if (proxyEnMissions == null)
                {
                    proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                }
                return proxyEnMissions;
            }
        }

        public void Awake()
        {
            // The buttons are wired only from this callback, once the containers are ready.
            IOCManager.OnContainersReady(ContainersReady);
        }

        private void ContainersReady()
        {
            new UIButtonEvents(m_Login, Login).Vaild = true;
            new UIButtonEvents(m_StartEvaluating, OnStartEvaluating).Vaild = true;
            FinessECS.SystemChanged("UISystem");
        }

        private void OnDestroy()
        {
            if (m_Login != null)
            {
                m_Login.gameObject.RemoveAllUI();
            }

            m_StartEvaluating.gameObject.RemoveAllUI();
        }
        /// <summary>
        /// 开始测评
        /// </summary>
        private void OnStartEvaluating()
        {
            m_PageView.SetActive(false);
            Singletons<UIRootBusiness>.Instance.SetMaskAlpha(false);

            // The game asset paths, the config paths and the completion callback are passed, in
            // that order, as the LoadEvaluationUIAsset notice parameters.
            string[] s0 =new string[]{ "en_game_children_test_new/en_game_children_test_new" };
            string[] s1 = new string[] { "en_game_children_test_conf_new/en_game_children_test_conf_new" };
            "LoadEvaluationUIAsset".Var<string[]>(s0).Var<string[]>(s1).Var<System.Action<Framework.Loaders.SimpleLoader>>(OnStateAssetLoaded).VarEnd<INotice>("Notice", null, false);
           
        }

        private void OnStateAssetLoaded(Framework.Loaders.SimpleLoader obj)
        {
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("EvaluatingPage", new string[]
            {
                "UISystem"
            });
            agent.IsClose = true;
            agent.Vaild=true;
            "SetTopicsVisible".Var<bool>(false).VarEnd<INotice>("Notice", null, false);
            this.ProxyEnMissions.IsInEvaState = true;

            Singletons<AllLettersData>.Instance.Init();

            // A pooled notice sets the main exit process name to an empty string and goes back to
            // the pool right after the call.
            var notice = Framework.ObjectPool.Pooling<Framework.Cores.Notices.CommonValueNotice<string>>.From();
            notice.Call(Consts.NOTICE_SET_MAINEST_EXIT_PRCESS_NAME, string.Empty);
            Framework.ObjectPool.Pooling<Framework.Cores.Notices.CommonValueNotice<string>>.To(notice);
            var missionFsmCompment = FinessECS.SearchComponent<MissionFSMComponent>("missionFSM");
            missionFsmCompment.StateName = EehMissionState.eEhEvaluating;
        }

        private  void Login()
        {
        }

        /// <summary>
        /// Only hides this part and leaves the ref parameter unchanged.
        /// </summary>
        public override void CloseFromCurrentPart(ref PartEvluationView currentPart)
        {
            this.Visible(false);
        }

        public override void ShowPanel()
        {
            NormalLoadingWidget.Loading();
            // The delay comes from m_ViewEnterDelay, limited to 0..2 by its Range attribute. The
            // loading indicator shown here is cleared when the timer fires ViewProcessEnter.
            var timer = new FramesTimer(m_ViewEnterDelay, 1, false);
            timer.Start(ViewProcessEnter);
        }

        private void ViewProcessEnter()
        {
            NormalLoadingWidget.Loaded();
            this.Visible(true);
            // The part is made visible before EnterView runs.
            m_ViewProcess.EnterView();
        }

        public override void InitPanel()
        {
        }

        public override string PartName
        {
            get
            {
                return "PublicityEvaluating";
            }
        }
    }

}
