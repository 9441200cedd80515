/*
 * Chooses which left-hand panel the main page shows, the lesson card or the evaluation card, and
 * wires the start, continue and report buttons. Awake subscribes to login, logout and evaluation
 * notices, registers this observer with the profile and missions proxies, and calls Notify on the
 * profile proxy with three sync codes. Notify routes the overview-from-server code to SetEvaLevel
 * and the recommend code to CheckCourseData; both can reach SetLearnedLessonsFlag, which scans
 * course progress level by level. The flags isEvaFinish and isLearnedLessons carry the decision
 * between these paths, and logout clears them.
 */
#define G_LOG
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications;
using Spine;

namespace Jalnera.Game
{
    public class MainestLessonCardComponent : MonoBehaviour, IObserver
    {
		#region 课程卡片 

		public const int mQuitLoginDelay = 5;
        [SerializeField]
        private GameObject m_LessonsCard;
        [SerializeField]
        private GameObject m_EvaCard;
        [SerializeField]
        private Button m_StartLessonBtn;
        [SerializeField]
        private Button m_ContinueLessonBtn;
		// 打印学习报告
        [SerializeField]
        private Button m_ReportBtn;
		/// <summary>
		/// Child card that displays the recommended lesson; it does not register its own notice, so
		/// its registration is triggered from Awake here.
		/// </summary>
		[SerializeField]
		private MainestNewstLessonCardComponent m_MainstLessonsCardComponent;
		private bool mEvaFakeData = false;
		/// <summary>
		/// True once the server overview reports an evaluation level above zero; while it is true,
		/// CheckCourseData skips the course scan.
		/// </summary>
		private bool isEvaFinish=false;
		/// <summary>
		/// Set by the course scan when a level's first course entry counts as learned; when true,
		/// SetEvaLevel shows the lesson card without scanning again.
		/// </summary>
		private bool isLearnedLessons=false;
		
		/// <summary>
		/// Cached proxies, filled lazily by the properties at the end of the class and cleared in
		/// OnDestroy.
		/// </summary>
		private ProxyEnMissions mProxyEnMissions;
        private ProfileProxy mProfileProxy;
        void Awake()
        {            
			m_MainstLessonsCardComponent.RegistNotice();
			NoticeManagerExtensions.AddNotice((int)NOTICE.LOGIN_FINISH, OnLoginFinish);
			NoticeManagerExtensions.AddNotice((int)NOTICE.QUIT_LOGIN, OnLoginQuit);
			NoticeManagerExtensions.AddNotice((int)NOTICE.EVALUATION_FINISH, OnEvaGameFinish);     
			NoticeManagerExtensions.AddNotice((int)NOTICE.ON_LESSON_FINISH, OnLessonFinish);
			this.ProfileProxy?.Register(this);
			this.ProxyEnMissions?.Register(this);
			// These three calls pass the same codes that Notify below switches on: the database
			// sync, the recommend check and the server overview.
			this.ProfileProxy?.Notify((int)ProfileProxy.Status.STATUS_SYNC_OVERVIEW_FROM_DB);    
			this.ProfileProxy?.Notify((int)NOTICE.UPDATE_RECOMMEND_DATA);    
			this.ProfileProxy?.Notify((int)ProfileProxy.Status.STATUS_SYNC_OVERVIEW_FROM_SERVER);    
			m_StartLessonBtn.onClick.AddListener(OnEnterRecommendLesson);
			// Start and continue both open the recommended lesson; UpdateLessonButtons decides
			// which of the two is visible.
			m_ContinueLessonBtn.onClick.AddListener(OnEnterRecommendLesson);
			m_ReportBtn.onClick.AddListener(OnReportClicked);       
        }

        void OnDestroy()
        {
			m_ReportBtn.onClick.RemoveAllListeners();
			m_StartLessonBtn.onClick.RemoveAllListeners();
			NoticeManagerExtensions.RemoveNotice((int)NOTICE.LOGIN_FINISH, OnLoginFinish);
			NoticeManagerExtensions.RemoveNotice((int)NOTICE.QUIT_LOGIN, OnLoginQuit);
			NoticeManagerExtensions.RemoveNotice((int)NOTICE.EVALUATION_FINISH, OnEvaGameFinish);     
			NoticeManagerExtensions.RemoveNotice((int)NOTICE.ON_LESSON_FINISH, OnLessonFinish);     
			// Unregistering goes through the properties before the cached fields are nulled;
			// nulling them first would make the properties look the proxies up again.
			this.ProfileProxy?.UnRegister(this);
			this.ProxyEnMissions?.UnRegister(this);
			mProxyEnMissions = null;
			mProfileProxy = null;
        }

		void OnLessonFinish(ref Jalnera.Framework.Interfaces.INotice param)
		{
		}

		/// <summary>
		/// Shows the study report only when the network check passes and today's lesson is
		/// finished. It hides the topics, then sends the report request with the page name, the
		/// learned level and the learned lesson value.
		/// </summary>
		private void OnReportClicked()
        {
			if(NetDistributer.CheckAndPromptDisconnect())
			{
				return;
			}		
			var proxyEnMissions = ProxyEnMissions;
            LearndLessonData learndLessonData = proxyEnMissions.LearnOverviewData;
            if (learndLessonData.IsTodayLessonFinish())
            {
                int level = learndLessonData.LevelLearnd;
				int lessonLearnd = learndLessonData.LessonLearnd;
                "SetTopicsVisible".Var(false).VarEnd<Jalnera.Framework.Interfaces.INotice>("Notice", null, false);
                "ShowStudyReport".Var("MainestPage").Var(level).Var(lessonLearnd).VarEnd<Jalnera.Framework.Interfaces.INotice>("Notice", null, false);
            }
        }

		
        /// <summary>
        /// Opens the lesson stored in the missions proxy's MainItemData. The child card sets that
        /// value each time it receives a course item update. Topics are hidden before entering.
        /// </summary>
        private void OnEnterRecommendLesson()
        {
			if(NetDistributer.CheckAndPromptDisconnect())
			{
				return;
			}
            "SetTopicsVisible".Var(false).VarEnd<Jalnera.Framework.Interfaces.INotice>("Notice", null, false);

            var lessonItemData = ProxyEnMissions.MainItemData;
            "EnterLessonByItemData".Var(lessonItemData).Var("MainestPage").VarEnd<Jalnera.Framework.Interfaces.INotice>("Notice", null, false);
        }       

        public void Notify(Jalnera.Framework.Interfaces.INotice body = null)
        {           
                    
			// A null body is ignored; otherwise the notice is dispatched by its Name.
			if(body != null)
			{
				switch (body.Name) 
				{
						// The database and client-config sync codes are accepted but trigger
						// nothing here.
						case (int)ProfileProxy.Status.STATUS_SYNC_OVERVIEW_FROM_DB:
						case (int)ProfileProxy.Status.STATUS_SYNC_OVERVIEW_FROM_DB_1:
						case (int)ProfileProxy.Status.STATUS_SYNC_OVERVIEW_FROM_DB_2:
						case (int)ProfileProxy.Status.STATUS_SYNC_CLIENT_CONFIG:
						case (int)ProfileProxy.Status.STATUS_SYNC_CLIENT_CONFIG_1:
						case (int)ProfileProxy.Status.STATUS_SYNC_CLIENT_CONFIG_2:
						{							
										
						}   break;
						// Item renderer sync: the overview rendering is refreshed first, then the
						// button visibility is set from the same overview data.
						case (int)ProxyEnMissions.MissionStatus.SYNC_ITEM_RENDERER:
						{
				 LearndLessonData newLearnOverview = ProxyEnMissions.LearnOverviewData;
				 UpdateItemRenderer(ref newLearnOverview);
				 UpdateLessonButtons(ref newLearnOverview);
						}
						break;
						// Recommend data arrived: run the course check, which returns at once if
						// the evaluation is already known to be done.
						case (int)NOTICE.UPDATE_RECOMMEND_DATA:
						{
										
								Singletons<Tester>.Instance.Log(-1, "warning: --------------------------   PROXY_NOTICE_SYNC_RECOMEND_DATA   -------------------------");
								CheckCourseData();
						}
						break;
						// Server overview arrived: the evaluation level decides which card to
						// show.
						case (int)ProfileProxy.Status.STATUS_SYNC_OVERVIEW_FROM_SERVER:
						{
								Singletons<Tester>.Instance.Log(-1, "warning: --------------------------   PROXY_NOTICE_GET_OVERVIEW_FROM_SERVER   -------------------------");
								SetEvaLevel();
						}break;			
				}
			}
        }

		/// <summary>
		/// Redraws from the overview. The rendered state is committed back only when
		/// IsCommitUpdateOnInit is false.
		/// </summary>
		private void UpdateItemRenderer(ref LearndLessonData learnOverview)
		{
				
				learnOverview.UpdateItemRenderer();

			if (!learnOverview.IsCommitUpdateOnInit)
			{
				learnOverview.CommitFromItemRenderer();
			}
		}
		

		/// <summary>
		/// When Isfinish equals FINISHED, only the report button shows. Otherwise the step progress
		/// for the learned level is queried with a default of 0. For example, a result of 3 shows
		/// Continue and hides Start, while 0 shows Start and hides Continue.
		/// </summary>
		private void UpdateLessonButtons(ref LearndLessonData learnOverview)
		{
			bool isShowReportBtn = learnOverview.Isfinish == (int)LearndLessonData.FinishFlag.FINISHED;

			m_ReportBtn.Visible(isShowReportBtn);
			if (!isShowReportBtn)
			{
				int learnedLevel = learnOverview.LevelLearnd; 
				// 当前级别学习进度
				bool process0 = "GetLessonStepProcessByLevel".Var(learnedLevel).VarEnd<int>("GetIntNotice", 0, true) > 0;
			
				m_ContinueLessonBtn.Visible(process0);
				m_StartLessonBtn.Visible(!process0);
			}
			else
			{
				m_ContinueLessonBtn.Visible(false);
				m_StartLessonBtn.Visible(false);
			}
		}


		/// <summary>
		/// Reads nl_level from the profile overview and uses -1 when there is no overview, so a
		/// missing overview counts as not evaluated. For example, level 2 sets isEvaFinish and
		/// shows the lesson card. Level 0 falls through to the learned-lessons flag and, if that is
		/// false, to the course scan.
		/// </summary>
		private void SetEvaLevel()
		{
				var proxy = ProfileProxy;
				UserOverviewInfo userOverview = proxy.UserOverview;
				int level = userOverview != null ? userOverview.nl_level : -1;
				isEvaFinish = level > 0;
				mEvaFakeData = isEvaFinish;	
				Singletons<Tester>.Instance.Log(-1, "warning: " + " ============= 评测级别：::::::::" + level);
				Singletons<Tester>.Instance.Log(-1, "warning: 设置评测级别，为检查评测准备 -> .....");
				
			    /// 检查是否有评测...
			    Singletons<Tester>.Instance.Log(-1, "warning: 开始检查是否评测过.....");
			    if(isEvaFinish)
			    {
			    	Singletons<Tester>.Instance.Log(-1, "已经评测");
			    	ShowLessonCard();
			    }
			    else
			    {
					// 未评测，检查是否上过课
				    if(isLearnedLessons)
				    {
				    		Singletons<Tester>.Instance.Log(-1, "warning: 上过课了，不继续判断，显示左侧学习面板");
				   		 	ShowLessonCard();
				    }
				    else
				    {
				    	CheckCourseData();
				    }
			    }
		}
	

		/// <summary>
		/// Guard shared by SetEvaLevel and the recommend notice: the course scan runs only while
		/// the evaluation is not finished.
		/// </summary>
		private void CheckCourseData()
		{
			
			if(isEvaFinish)
			{
			  	Singletons<Tester>.Instance.Log(-1, "已经评测,不判断是否上课 ->");
				return;
			}
			
			Singletons<Tester>.Instance.Log(-1, "warning: 未评测，开始检查是否上课..");
			SetLearnedLessonsFlag();
		}

		/// <summary>
		/// Walks levels 1 through AllLevelCount and looks only at the first progress entry of each
		/// level. An entry counts as learned if it is completed or its game_type is not NONE. The
		/// first learned entry shows the lesson card and stops the scan, and a null list for a
		/// level also ends the scan early. After the loop, the evaluation card is shown whenever
		/// isLearnedLessons is still false.
		/// </summary>
		private void SetLearnedLessonsFlag()
		{
			var secListData = ProxyEnMissions.LearndSiginData;
			
			List<ChildCourseProgressInfo> childCourseProgressInfo = null;
			int maxLevel = ProxyEnMissions.AllLevelCount;
	
			Singletons<Tester>.Instance.Log(-1, "warning:  ====== maxLevel =======... ----> :"+maxLevel);
			
			// 从服务器上检查左侧面板判断是否已经上课...
			for (int level = 1; level <= maxLevel; level++)
			{
				childCourseProgressInfo = ProxyEnMissions.GetChildCourseProgressData(level);
				
				if (childCourseProgressInfo == null)
				{
					break;
				}

				ChildCourseProgressInfo dataInfo = childCourseProgressInfo[0];
				if (dataInfo != null)
				{					
					bool lessonHasLearned = (dataInfo.IsCompleted || (ChildCourseProgressInfo.GAME_TYPE)dataInfo.game_type != ChildCourseProgressInfo.GAME_TYPE.NONE);	
				
					Singletons<Tester>.Instance.Log(-1, dataInfo.word_id + "<- ------ word id --------， ----- game_type is -----：" + dataInfo.game_type);
					if (lessonHasLearned)
					{
						isLearnedLessons=true;
					    Singletons<Tester>.Instance.Log(-1, dataInfo.word_id + "<- word id ， 该课已经上课，不应该显示评测 ~_~ ......");

						ShowLessonCard();
						mEvaFakeData=true;
						// 评测已经上过课了，不会检查了～
						break;
					}
					else
					{
						// 还没上过课
						isLearnedLessons=false; 
						Singletons<Tester>.Instance.Log(-1, dataInfo.word_id + "<- word id ， 该课未上课......");
					}
					
				}
				else
				{
					// 服务器和本地获取不到课程数据,这里不好处理
					Singletons<Tester>.Instance.Log(-1, "error: 获取课程数据失败，评测面板,无法判断是否上过课.....");
				}
				
			}

			if(!isLearnedLessons)
			{
			  	Singletons<Tester>.Instance.Log(-1, "**************** 未上课 ****************");
				ShowEvaCard();
			} 
		}

        /// <summary>
        /// After login, the lesson card is shown at once only if an earlier scan already found
        /// learned lessons; otherwise the choice waits for the proxy notices.
        /// </summary>
        void OnLoginFinish(ref Jalnera.Framework.Interfaces.INotice param)
        {
		   mEvaFakeData = false; 
		   if(isLearnedLessons)
		   {
		   		ShowLessonCard();
		   }
        }        

		/// <summary>
        /// 退出登录
        /// </summary>
        void OnLoginQuit(ref Jalnera.Framework.Interfaces.INotice param)
        {
			Singletons<Tester>.Instance.Log(-1, "warning: " + "=======++++++++++++++++++++++ OnLoginQuit ++++++++++++++++=========");
            // All three flags are cleared so the next login decides the panel again from fresh
            // server data.
            mEvaFakeData = false; 
			isLearnedLessons=false;
			isEvaFinish=false;	
        }

        /// <summary>
        /// Switches to the lesson card when the evaluation game ends. isEvaFinish is not set here;
        /// SetEvaLevel sets it from the server level on a later overview.
        /// </summary>
        void OnEvaGameFinish(ref Jalnera.Framework.Interfaces.INotice param)
        {
		    Singletons<Tester>.Instance.Log(-1, "warning: " + "---------------------------OnEvaGameFinish 评测游戏结束----------------------...");
		    mEvaFakeData=true;
		    ShowLessonCard();
		    Singletons<Tester>.Instance.Log(-1, "log: 评测完了，打开评测结果页面，左侧评测消失，保持至本次运行退出...，下次登录通过服务器值判断...");
        }

       	/// <summary>
       	/// The lesson card and the evaluation card are toggled together, so exactly one of them is
       	/// active after either call.
       	/// </summary>
       	void ShowLessonCard()
		{
			Singletons<Tester>.Instance.Log(-1, "warning: " + "---------------------------显示左侧学习面板----------------------...");
			m_EvaCard.SetActive(false);
			m_LessonsCard.SetActive(true);
		}	   

		void ShowEvaCard()
		{
		 	Singletons<Tester>.Instance.Log(-1, "warning: " + "===========================显示左侧评测面板======================...");
		 	m_EvaCard.SetActive(true);
		 	m_LessonsCard.SetActive(false);   
		}
		#endregion

		#region MVC 属性
		/// <summary>
		/// Looks the proxy up on first use and caches it. A null lookup result is not cached, so
		/// the next access tries again.
		/// </summary>
		private ProxyEnMissions ProxyEnMissions
		{
			get
			{
				if (mProxyEnMissions == null)
				{

					mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);

				}
				return mProxyEnMissions;
			}
		}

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
		#endregion
	}
}
