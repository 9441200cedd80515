/*
 * Final evaluation part that shows the player's level and a vertical stack of show items, then
 * sends the player on to continue or to log in. ShowPanel lays out the items once through
 * InitPanel. When the player is logged out it also registers for the after-login notice. Start
 * wires the continue, gift, close-box and lesson buttons, and continuing while logged out shows a
 * tip box first. OnContinueGame closes the EvaluatingPage agent and calls CloseFromCurrentPart,
 * which sends one pooled guide notice chosen by login state. isDestroy makes that call return
 * early after OnDestroy and on the after-login path.
 */
using System.Collections.Generic;
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public class EvaluatingResult : PartEvluationView
    {
        /// <summary>
        /// Values run from 1 to 5, and Levels.CurrentLevel subtracts one from them to index its
        /// items.
        /// </summary>
        public enum EvaluateLevel
        {
            Hear = 1,
            Recognize_1,
            Recognize_2,
            Recognize_3,
            Recognize_4
        }
        List<IShowItem> mSuggestions = new List<IShowItem>();
        [SerializeField]
        private Button m_HasAccountBtn;
        /// <summary>
        /// 领取免费课程
        /// </summary>
        [SerializeField]
        private Button m_GiftButton;
        [SerializeField]
        private ScrollRect m_Scroller;
        [SerializeField]
        private RectTransform m_ContentRect;
        [SerializeField]
        private IShowItem[] m_Items;
        [SerializeField]
        private Button m_StartGame;
        [SerializeField]
        private float m_ContentOffset;
        [SerializeField]
        private GameObject m_TipBox;
        [SerializeField]
        private Button m_CloseBox;
        [SerializeField]
        private Button m_GetLesson;
      
        EvaluateLevel mCurrentLevel = EvaluateLevel.Hear;
        /// <summary>
        /// The setter forwards the level to the first item, so m_Items[0] must be a Levels
        /// component.
        /// </summary>
        public EvaluateLevel Level
        {
            get
            {
                return mCurrentLevel;
            }
            set
            {
                mCurrentLevel = value;
                (m_Items[0] as Levels).CurrentLevel = (int)value;
            }
        }
        private void Start()
        {
            // The start button goes through UIButtonEvents to ShowTip instead of a plain onClick
            // listener.
            UIButtonEvents continueEvent = new UIButtonEvents(m_StartGame, ShowTip);
            continueEvent.Vaild = true;
            m_GiftButton.onClick.AddListener(GetOneReward);
            if (m_HasAccountBtn != null)
            {
                // The account button, when assigned, is kept disabled on this part.
                m_HasAccountBtn.interactable = false;
            }       
            // Closing the tip box continues without logging in and hides the box.
            m_CloseBox.onClick.AddListener(delegate { OnContinueGame();m_TipBox.SetActive(false); });
            // The lesson button opens the login page and hides the tip box.
            m_GetLesson.onClick.AddListener(delegate { ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);m_TipBox.SetActive(false); });
        }

        private void ShowTip()
        {
            //不登录则提示
            if (Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                OnContinueGame();
                return;
            }

            m_TipBox.gameObject.SetActive(true);
        }

        private bool isDestroy;

        private void AfterLoginSuccess(ref INotice notice)
        {
            // The notice is unregistered before continuing, so one login triggers this path only
            // once.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_AFTER_LOGIN_SUCCEED, AfterLoginSuccess);
            isDestroy = true;
            OnContinueGame();
        }

        private void GetOneReward()
        {
            // When the player is already logged in, only a tip is shown; otherwise the login page
            // opens.
            if (Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                UIUtils.ShowTip("已经登录");
                return;
            }

            ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
        }

        private void OnDestroy()
        {
            isDestroy = true;
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_AFTER_LOGIN_SUCCEED, AfterLoginSuccess);
            ApplicationExtensions.RemoveAllUI(m_StartGame.gameObject);
        }
        private bool mIsEvaluated;
        private bool mIsCloseFromButton;
        /// <summary>
        /// The order matters here: the agent is marked closed and the agents are updated, then the
        /// part is closed and the topics shown, and last the agent is flagged for release.
        /// </summary>
        private void OnContinueGame()
        {
            // This flag is what lets CloseFromCurrentPart send the guide notice, and it is
            // consumed there.
            mIsCloseFromButton = true;
            ProfileProxy proxyEvaluating = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            mIsEvaluated = proxyEvaluating.IsEvaluated;
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("EvaluatingPage", new string[] { "UISystem" });
            agent.IsClose = true;
            agent.Vaild = true;
            "UpdateUIAgents".VarEnd<INotice>("Notice");
            // The argument is a placeholder; this class's override never reads it.
            PartEvluationView p = null;
            CloseFromCurrentPart(ref p);
            "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice");
            agent.WillRelease = true;
            agent.Vaild = true;
        }

        private bool mIsInit =false;
        /// <summary>
        /// The layout and login check run only on the first show, but the topics are hidden on
        /// every show.
        /// </summary>
        public override void ShowPanel()
        {
            this.Visible(true);
            if (!mIsInit)
            {
                mIsInit = true;
                InitPanel();
                if (Singletons<PlayerLocalData>.Instance.IsLogined)
                {
                    m_GiftButton.gameObject.SetActive(false);
                }
                else
                {
                    // Only a logged-out player waits for the after-login notice; a logged-in one
                    // just loses the gift button.
                    Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_AFTER_LOGIN_SUCCEED, AfterLoginSuccess);
                }
            }
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice");
        }

        /// <summary>
        /// Heights are summed into the content height first. Each item's centre is then placed half
        /// its height below the previous item's centre. With heights 200, 300 and 100 the content
        /// is 600 tall and the centres land at -100, -350 and -550.
        /// </summary>
        public override void InitPanel()
        {
            float height = 0;
            for (int i = 0; i < m_Items.Length; i++)
            {
                height = height + m_Items[i].UIRect.rect.height;
            }
            m_ContentRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, height);
            float offsetY = 0;
            for (int i = 0; i < m_Items.Length; i++)
            {
                m_Items[i].Init();
                if (i == 0)
                {
                    offsetY -= m_Items[i].Height / 2;
                }
                else
                {
                    offsetY -= m_Items[i - 1].Height / 2 + m_Items[i].Height / 2;
                }
                m_Items[i].UIRect.anchoredPosition = new Vector2(0, offsetY);
            }
            Levels level = m_Items[0] as Levels;
            // The stored level is raised to at least Recognize_1, so a stored 0 or 1 shows as
            // level 2.
            int levelNum = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).EvaluationLevel;
            if (levelNum < (int)EvaluateLevel.Recognize_1)
                levelNum = (int)EvaluateLevel.Recognize_1;
            level.CurrentLevel = levelNum;
        }
        public override void CloseFromCurrentPart(ref PartEvluationView currentPart)
        {
            // Once the component is destroyed, or the after-login path has run, no guide notice is
            // sent.
            if (isDestroy) return;

            if (mIsCloseFromButton)
            {
                mIsCloseFromButton = false;
                // The guide notice is borrowed from the pool and handed back right after it is
                // sent.
                var g = Pooling<GuideNotice>.From();
                if (Singletons<PlayerLocalData>.Instance.IsLogined)
                {
                    // A logged-in player gets guide type 1, the pre-course flag is set and a
                    // course request is sent.
                    g.GuideType = 1;
                    ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).IsGetPreCourse = true; //这个是第一时间预存第一节体验课状态。
                    "ReceiveCourse".VarEnd<INetGameNotice>("NetGameNotice");
				}
                else
                {
                    g.GuideType = 3; //未登录时候直接跳转到注册页面
                    // The logged-out branch also drops the after-login registration, so a later
                    // login does not continue a second time.
                    Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_AFTER_LOGIN_SUCCEED, AfterLoginSuccess);
				}
				g.SetNoticeName(Consts.NOTICE_PREPARE_OPEN_GUIDE);
				Singletons<NoticeManager>.Instance.SendNotice(g);
				Pooling<GuideNotice>.To(g);
			}
        }

        void CloseEvaluationPageProcess()
        {
            // Looks up the process component by name; if found, it queues its next step and then
            // releases the component.
            CloseEvaluationPageProcess nextProcess = FinessECS.SearchComponent<CloseEvaluationPageProcess>("CloseEvaluationPageProcess");
            if (nextProcess == null) return;
            nextProcess.QueueNext();
            FinessECS.ReleaseComponent(nextProcess, true, true);
        }
        /// <summary>
        /// The part identifies itself by this fixed name.
        /// </summary>
        public override string PartName
        {
            get { return "EvaluatingResult"; }
        }
    }
}
