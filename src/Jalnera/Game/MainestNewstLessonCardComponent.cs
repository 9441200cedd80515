/*
 * Renders the recommended lesson card. It receives a lesson item through the course item update
 * notice, stores it as the missions proxy's MainItemData and redraws. UpdateContent first decides
 * whether the lesson is inside the active lesson limit, picks a skin theme and resets the previous
 * cell view. It then selects one cell view by level and word type and loads that view's JSON
 * settings. Titles, progress marks, button label, tomorrow hint and score are filled from mData,
 * the cell view config and client configuration. UpdateProgressMarks computes a progress value of
 * -1, 0 or 1 that drives both the mark display and the button label.
 */
#define G_LOG
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications;

namespace Jalnera.Game
{
    public class MainestNewstLessonCardComponent : MonoBehaviour 
    {
        /// <summary>
        /// Candidate views; FindCellView activates the one whose ViewTypeName matches and resets
        /// the others.
        /// </summary>
        [SerializeField]
        private LessonCellView[] m_CellViews;
        /// <summary>
        /// View chosen by the last successful FindCellView match; null until a match is found.
        /// </summary>
        ILessonCellView mActivedCellView;

        [SerializeField]
        private Jalnera.Applications.UI.ViewSkin m_LessonsItemSkin;

        public Button lessonBtn;
        public Image lesssonBtnMask;
        public int isReview;
        
        [SerializeField]
        private Text m_TomorrowLearn;
        /// <summary>
        /// Highest lessonID that can be learned; SetLessonsLimit reloads it from the lesson level
        /// config.
        /// </summary>
        private int mLimitLesson;
        private ProxyEnMissions mProxyEnMissions;
        /// <summary>
        /// This lesson level config, like the cell view client config below, is fetched once on
        /// first use and then reused.
        /// </summary>
        private JSONObject mLessonsLevelSetting = null;

        /// <summary>
        /// Called from MainestLessonCardComponent's Awake rather than from this component; the
        /// matching removal is in OnDestroy here.
        /// </summary>
        public void RegistNotice()
        {
            NoticeManagerExtensions.AddNotice((int)NOTICE.UPDATE_COURSE_ITEM_RENDERER, OnUpdateCourseItemRenderer);
        }

		private JSONObject mViewCellsClientConfig = null;
		/// <summary>
		/// Settings of the active cell view type; UpdateLessonCellView does nothing while this is
		/// null.
		/// </summary>
		private JSONObject mCellViewConfig = null;
		/// <summary>
		/// 每课的配置数据
		/// </summary>
		private LessonViewItemData mData;
        
        /// <summary>
        /// Fetches the missions proxy only if a notice has not already set it, then initialises the
        /// skin themes.
        /// </summary>
        void Start()
        {
			if(mProxyEnMissions==null)
			{
                mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			}
			m_LessonsItemSkin.InitTheme();
        }

        void OnDestroy()
        {
            NoticeManagerExtensions.RemoveNotice((int)NOTICE.UPDATE_COURSE_ITEM_RENDERER, OnUpdateCourseItemRenderer);
			m_TomorrowLearn = null;
        }

        /// <summary>
        /// Handles a course item update. IsRecivedNotice is set first, then the value is stored as
        /// MainItemData, so the lesson card's start and continue buttons open this same lesson.
        /// Finally the card is redrawn.
        /// </summary>
        void OnUpdateCourseItemRenderer(ref Jalnera.Framework.Interfaces.INotice param)
        {            
            var notice = param as CommonValueNotice<LessonViewItemData>;
            notice.IsRecivedNotice = true;
            LessonViewItemData data = notice.Value;
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            mProxyEnMissions.MainItemData = data;
            UpdateContent(data);
        }

        /// <summary>
        /// Locks the lesson when its lessonID is above the limit. With a limit of 30, lesson 31
        /// shows the mask and sets CanLearn to false, while lesson 30 stays learnable.
        /// </summary>
        void ShouldLearn()
        {
            SetLessonsLimit();
            if(mData.lessonID > this.mLimitLesson)
            {  
                lesssonBtnMask.Visible(true);
                CanLearn = false;
            }
            else
            { 
                lesssonBtnMask.Visible(false);
                CanLearn = true;
            }
            
        }

        
        /// <summary>
        /// A null item is ignored. CanLearn must be computed before the theme and before
        /// UpdateLessonCellView, because both read it; a locked lesson always gets the LockLesson
        /// theme.
        /// </summary>
        public void UpdateContent(IItemData data)
        {
            if (data == null)
            {
                return;
            }
			mData = data as LessonViewItemData;
            ShouldLearn();
			if (!CanLearn)
			{
				m_LessonsItemSkin.ThemeName = "LockLesson";
			}
			else
			{
				SetItemTheme();
			}

			// The previously active view is reset before a new one is chosen.
			ResetCellView(ref mActivedCellView);
			UpdateLessonCellView(ref mData);
            lessonBtn.interactable = CanLearn;
        }

        /// <summary>
        /// Maps progress to a theme: 0, -1 and 2 use NormalLesson, and 1 uses ReviewThemes for a
        /// review lesson and ReportLesson otherwise. Any other progress, such as 3, leaves the
        /// theme name empty, and the current theme stays unchanged.
        /// </summary>
        private void SetItemTheme()
        {
			string themeName = string.Empty;
			switch (mData.progress)
			{
				case 0:
					themeName = "NormalLesson";
					break;
				case -1:
				case 2:
					themeName = "NormalLesson";
					break;
				case 1:
					if (IsReviewLesson)
					{
						themeName = "ReviewThemes";
					}
					else
					{
						themeName = "ReportLesson";
					}
					break;
			}

			if (!string.IsNullOrEmpty(themeName))
			{
				m_LessonsItemSkin.ThemeName = themeName;
			}
		}

		/// <summary>
		/// 将数据更新到资源界面
		/// </summary>
		/// <param name="data">数据</param>
		private void UpdateLessonCellView(ref LessonViewItemData itemData)
		{
            // Choosing the view sets mCellViewConfig, which the rest of this method depends on.
            ChooseCellView();
            SetLessonsLimit();
            if(mCellViewConfig != null)
            {
                // 设置获取数据...
                mActivedCellView.SetDataSource(itemData);

                bool purchaseButtonVisible = ShouldApplyValueFromData("purchaseButtonVisible");
				
				bool avatarVisible = ShouldApplyValueFromData("avatarVisible");
                
                mActivedCellView.TeachAvatarVisible = avatarVisible;
                
                // Progress 2 always unlocks the view. Every other progress takes the unlock state
                // from the data and shows the purchase icon only for a locked lesson whose config
                // sets purchaseButtonVisible.
                switch (itemData.progress)
                {
                    case 1:
                    {                        
                        mActivedCellView.IsUnlock = mData.IsUnlockLesson;
						mActivedCellView.PurchaseIconVisible = !CanLearn && purchaseButtonVisible;
                        break;
                    }
                    case 2:
						mActivedCellView.IsUnlock = true;
					    break;
                    default:
					    {
						{				
							mActivedCellView.IsUnlock = mData.IsUnlockLesson;
							mActivedCellView.PurchaseIconVisible = !CanLearn && purchaseButtonVisible;
						}
					}
					break;
				}

				// UpdateProgressMarks fills this value and the button label reads it, so those two
				// calls must stay in this order.
				int progressValue = -1;
				// 更新标题...
				UpdateTitles();
				
                UpdateTomorrowLearn();
                UpdateProgressMarks(ref progressValue);
                // 是否显示 “图标蒙板”
                SetDynamicMask();
                // 更高蒙版上的标签“开始上课”
				UpdateLessonButtonLabel(progressValue);
                UpdateTitlesAndContentData(); 
				// Locked lessons show an empty score.
				if(CanLearn)
                {
                    mActivedCellView.SetScore(mData.rank);
                }
                else
                {
                    mActivedCellView.SetScore(""); 
                } 

            }
		}

        /// <summary>
        /// The tomorrow hint appears only for a finished lesson (finish 1 or finish_per 100) that
        /// is below the limit. With a limit of 30, finished lesson 29 shows the localized prefix
        /// plus nextWordName, while finished lesson 30 hides the hint.
        /// </summary>
        void UpdateTomorrowLearn()
        {
            if(mData.finish == 1 || mData.finish_per == 100 )
            {
                if(mData.lessonID >= mLimitLesson)
                {
                   Singletons<Tester>.Instance.Log(-1, "下一课未在课程界限内，不显示明日学习课程");
                   m_TomorrowLearn.Visible(false);
                }
                else
                {
                    m_TomorrowLearn.text = "mainest_area_tomorrow_learn".ToLocalsLanguage() + mData.nextWordName;
                    m_TomorrowLearn.Visible(true); 
                }
                
            }
            else
            {
                m_TomorrowLearn.Visible(false);
            }         
        }
        
        void SetDynamicMask()
        {
            mActivedCellView.SetDynamicMask();
        }

		/// <summary>
		/// 从数据获取是否可见的属性
		/// </summary>
		/// <param name="keyField">字段</param>
		/// <returns></returns>
		private bool ShouldApplyValueFromData(string keyField, bool defaultValue = false)
		{
			if (!mCellViewConfig.HasField(keyField)) return defaultValue;

			var purchaseButtonVisibleJson = mCellViewConfig[keyField];
			var purchaseButtonVisible = purchaseButtonVisibleJson.b;
			return purchaseButtonVisible;
		}

		/// <summary>
		/// Builds the view type name from level. Level 0 gives first_lesson_Lv0 and level 1 gives
		/// common_lesson_Lv1. Level 2 gives common_lesson_reading_Lv2 for wordType 4,
		/// review_lesson_Lv2 for a review lesson, and common_lesson_Lv2 otherwise. Any other level
		/// returns without calling FindCellView, so the previous view and config stay in place.
		/// </summary>
		private void ChooseCellView()
		{
			var progress = mData.level.ToString();

			switch (mData.level)
			{
				default:
					return;
				case 0:
				{          
					FindCellView($"first_lesson_Lv{progress}");
					break;
				}

				case 1:
				{
					FindCellView($"common_lesson_Lv{progress}");
					break;
				}

				case 2:
				{
					var gameType = mData.wordType;

					if (gameType == 4)
                    {					
						FindCellView($"common_lesson_reading_Lv{progress}");
                        return;
                    }
                    if (IsReviewLesson)
					{
						FindCellView($"review_lesson_Lv{progress}");
						return;
					}
					{ 
						FindCellView($"common_lesson_Lv{progress}");
						break;
					}
				}
			}
		}


		/// <summary>
		/// Sets mark titles from progressMarksLanguageID when present. With progressMarksDisenabled
		/// set, the marks show -1 and the out value is left untouched, so the caller keeps its -1.
		/// Otherwise a locked lesson or progress -1 or 0 gives -1, progress 1 gives the last mark
		/// index, and CheckNormalType derives progress 2 or 3 from finish_per.
		/// </summary>
		private void UpdateProgressMarks(ref int _progressValue)
		{
			if (mCellViewConfig.HasField("progressMarksLanguageID"))
			{
				var progressMarksLanguageData = mCellViewConfig["progressMarksLanguageID"].list;
				var progressMarksCount = progressMarksLanguageData.Count;
				for (int i = 0; i < progressMarksCount; i++)
				{
					mActivedCellView.SetProgressMarksTitles(i, progressMarksLanguageData[i].str);
				}
			}
				
			var shouldDisabledProgressMarks = ShouldApplyValueFromData("progressMarksDisenabled");
			if (shouldDisabledProgressMarks)
			{
				mActivedCellView.UpdateProgressMark(-1);
				return;
			}

			int progressValue = -1;
			if (CanLearn)
			{
				switch (mData.progress)
				{
					case -1:
					case 0:
						{
							progressValue = -1;
							break;
						}
					case 2:
						{
							CheckNormalType(ref progressValue);
							break;
						}
					case 3:
						{
							CheckNormalType(ref progressValue);
							break;
						}
					case 1:
						{
							progressValue = mActivedCellView.ProgressMaskCount - 1;
							break;
						}
				}

			}

			_progressValue = progressValue;

			mActivedCellView.UpdateProgressMark(progressValue);
			mActivedCellView.SetSetProgressMarksTitlesColor(progressValue);

		}

		/// <summary>
		/// Converts finish_per into a mark index for levels 1 and 2; other levels keep the incoming
		/// value. step stays -1, so in CheckProgress only the gameType 100 rule can still change
		/// the result.
		/// </summary>
		private void CheckNormalType(ref int progressValue)
		{
			mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			int step = -1;

			switch (mData.level)
			{
				case 1:
					{
						CheckFinishPerLv1(mData.finish_per, ref progressValue);
						break;
					}
				case 2:
					{
						CheckFinishPerLv2(mData.finish_per, ref progressValue);
						break;
					}
			}

			CheckProgress(step, ref progressValue);
		}

		/// <summary>
		/// Maps a step to a mark index: 7 gives 1, while 1, 3 and 5 give 0, and any other step
		/// leaves the value. It then forces 1 when gameType is 100.
		/// </summary>
		private void CheckProgress(int step, ref int progressValue)
		{
			switch (step)
			{
				case 7:
					{
						progressValue = 1;
						break;
					}
				case 5:
					progressValue = 0;
					break;
				case 1:
					{
						progressValue = 0;
						break;
					}
				case 3:
					{
						progressValue = 0;
						break;
					}				
			}
			
			if (mData.gameType == 100)
			{
				progressValue = 1;
			}
		}

		private void UpdateTitlesAndContentData()
		{
			mActivedCellView.UpdateCellOnViewDataByItemData();
		}

		/// <summary>
		/// Both titles are passed as language IDs read from the cell view config.
		/// </summary>
		private void UpdateTitles()
		{
			var mainTitleLanguageId = mCellViewConfig.GetField("mainTitleLanguageID").str;
			mActivedCellView.SetMainTitle(mainTitleLanguageId);

			var secondTitleLanguageId = mCellViewConfig.GetField("secondTitleLanguageID").str;
			
			mActivedCellView.SetSecondTitle(secondTitleLanguageId);
		}

		/// <summary>
		/// Lessons past actived_max_lessons_woid_id in the LessonLevelsSetting client config get
		/// the coming-soon label. Otherwise, an object-valued lessonButtonLanguageID means the
		/// label is computed from level and progressValue, while a plain value is used directly.
		/// </summary>
		private void UpdateLessonButtonLabel(int progressValue)
		{
			var lessonBtnValue = mCellViewConfig.GetField("lessonButtonLanguageID");
			var comingSoonLanguageId = mCellViewConfig.GetField("comingSoonButtonLanguageID").str;
			var maxLessonValue = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting").GetIntValue("actived_max_lessons_woid_id");
			if (mData.lessonID > maxLessonValue)
			{
				mActivedCellView.SetLessonButtonLabel(comingSoonLanguageId);
				return;
			}
			if (lessonBtnValue.IsObject)
			{
				string labelValue = string.Empty;
				SetLessonsLableValue(progressValue, ref labelValue);
				mActivedCellView.SetLessonButtonLabel(labelValue);
			}
			else
			{
				mActivedCellView.SetLessonButtonLabel(lessonBtnValue.str);
			}
		}

		/// <summary>
		/// Only levels 1 and 2 produce a label; any other level leaves it empty.
		/// </summary>
		private void SetLessonsLableValue(int progressValue, ref string labelValue)
		{
			switch (mData.level)
			{
				case 1:
					TranslateLocalLanguage(progressValue, ref labelValue);
					break;
				case 2:
					SelectDataWordType(progressValue, ref labelValue);
					break;
			}
		}

		/// <summary>
		/// wordType 1 has a four-step label set in which 1 is the children's song and 2 the study
		/// report; other word types use the three-step set. A review lesson replaces whatever was
		/// chosen with the review label.
		/// </summary>
		private void SelectDataWordType(int progressValue, ref string labelValue)
		{
			// 第三个Level
			var wordType = mData.wordType;
			if (wordType == 1)
			{
				switch (progressValue)
				{
					case -1:
						labelValue = "lessonsItem_start_lesson".ToLocalsLanguage();
						break;
					case 0:
						labelValue = "lessonsItem_practice".ToLocalsLanguage();
						break;
					case 1:
						labelValue = "lessonsItem_children_song".ToLocalsLanguage();
						break;
					case 2:
						labelValue = "lessonsItem_study_report".ToLocalsLanguage();
						break;
				}
			}
			else
			{
				TranslateLocalLanguage(progressValue, ref labelValue);
			}

			if (IsReviewLesson)
			{
				labelValue = "mainestLessonCard_review".ToLocalsLanguage();
			}
			
		}

		/// <summary>
		/// -1 gives the start-lesson label, 0 practice and 1 study report; any other value leaves
		/// labelValue unchanged.
		/// </summary>
		private void TranslateLocalLanguage(int progressValue, ref string labelValue)
		{
			switch (progressValue)
			{
				case -1:
					labelValue = "lessonsItem_start_lesson".ToLocalsLanguage();
					break;
				case 0:
					labelValue = "lessonsItem_practice".ToLocalsLanguage();
					break;
				case 1:
					labelValue = "lessonsItem_study_report".ToLocalsLanguage();
					break;
			}
		}

		/// <summary>
		/// Fetches the cell view client config on the first call. ViewActive is set on every view,
		/// so only the matching view is active. The match becomes mActivedCellView, and its entry
		/// under lesson_cell_views becomes mCellViewConfig; with no match, both keep their previous
		/// values.
		/// </summary>
		private void FindCellView(string viewTypeName)
		{
			if (mViewCellsClientConfig == null)
			{
				mViewCellsClientConfig = "GetLessonCellViewClientConfig".Emit<JSONObject>(null, "GetNetJSONNotice", "");
			}

			int length = m_CellViews.Length;
			for (int i = 0; i < length; i++)
			{
				ILessonCellView cellView = m_CellViews[i];
				var isActive = viewTypeName == cellView.ViewTypeName;
				cellView.ViewActive = isActive;
				if (isActive)
				{
					mActivedCellView = cellView;
					var cellViews = mViewCellsClientConfig["lesson_cell_views"];
					mCellViewConfig = cellViews[viewTypeName];
				}
				else
				{
					ResetCellView(ref cellView);
				}
			}
		}

		private void ResetCellView(ref ILessonCellView cellView)
		{
			if (cellView != null)
			{
				cellView.RestView();
			}
		}


		// 是复习课
		bool IsReviewLesson
		{
			// True when lessonName contains "Review", compared case-sensitively; a null name is
			// never a review.
			get
			{
				return mData.lessonName != null && mData.lessonName.Contains("Review");
			}
		}
		
        /// <summary>
        /// The config is fetched only once, but the limit is re-read from it on every call.
        /// </summary>
        void SetLessonsLimit()
        {
            if(mLessonsLevelSetting == null)
            {
                mLessonsLevelSetting = "GetLessonLevelSettingConfig".Emit<JSONObject>(null, "GetNetJSONNotice", "");
            }
            mLimitLesson = mLessonsLevelSetting.GetIntValue("actived_max_lessons_woid_id");
        }
		/// <summary>
		/// 这节课是否能学习 <br/>
		/// 可在外部修改标志位 <br/>
		/// 该标志位可控制是否可继续播课
		/// </summary>
        public bool CanLearn { get; set; }

		/// <summary>
		/// Level 1 has one threshold: finish_per 25 reaches LEVEL1FINISHVIDEO and gives 0, while 10
		/// gives -1.
		/// </summary>
		void CheckFinishPerLv1(int finish_per,ref int progressValue)
		{
			if(finish_per >= LEVEL1FINISHVIDEO){

				progressValue = 0;
			}
			else if(finish_per < LEVEL1FINISHVIDEO){

				progressValue = -1;
			}
			else{
				progressValue = 0;
			}
		}

		/// <summary>
		/// Level 2 has two thresholds, checked from the top: finish_per 90 gives 1, 50 gives 0 and
		/// 10 gives -1.
		/// </summary>
		void CheckFinishPerLv2(int finish_per,ref int progressValue)
		{

			if(finish_per >= LEVEL2FINISHPRATICE){

				progressValue = 1;
			}
			else if(finish_per >= LEVEL2FINISHVIDEO){

				progressValue = 0;
			}
			else if(finish_per < LEVEL2FINISHVIDEO){

			 	progressValue = -1;
			}
			else{

				progressValue = 0;
			}

           
		}
        /// <summary>
        /// Thresholds compared with finish_per by the two checks above.
        /// </summary>
        public const int LEVEL1FINISHVIDEO = 20;
		public const int LEVEL2FINISHVIDEO = 15;
		public const int LEVEL2FINISHPRATICE = 86;
    }
}
