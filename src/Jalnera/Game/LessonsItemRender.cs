/*
 * Renders one lesson entry inside a slide unit. UpdateContent takes a LessonViewItemData and picks
 * a skin theme from the lesson's progress and whether it can be learned. It then activates the
 * serialized LessonCellView whose ViewTypeName matches a key built from the lesson's id, word
 * type, name and level, and configures it from that key's entry in the client cell-view JSON. That
 * entry supplies title and button language IDs and feature flags, while a lesson-level setting
 * supplies a limit on lesson ids. Both JSON objects are fetched through IOCExtensions.Emit only
 * while their cached field is null. Clicking the lesson button, or the review button for review
 * lessons, sends a slider-closing notice and then a StartLesson notice with the current data.
 */
using Jalnera.Applications.UI;
using Jalnera.Applications.View;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AnimationClip = UnityEngine.AnimationClip;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程子项渲染
    /// </summary>
    public class LessonsItemRender : MonoBehaviour, IPageListItemRenderer, IViewProcessable
    {
        /// <summary>
        /// Its listener is added in Start and removed in OnDestroy. interactable follows CanLearn
        /// after each UpdateContent.
        /// </summary>
        public Button lessonBtn;
        public int isReview;
        [SerializeField]
        private LessonCellView[] m_CellViews;
        [SerializeField]
        private ViewSkin m_LessonsItemSkin;
        [SerializeField]
        private ViewProcessComponent m_ItemViewProcess;
        [SerializeField]
        private Button m_ReviewBtn;
        [SerializeField]
        private GameObject m_ReviewContent;
        /// <summary>
        /// Refreshed from the lesson-level setting on each update. Lessons with an id above it get
        /// the coming-soon button label and are not unlocked unless their progress is 2.
        /// </summary>
        private int mLimitLesson;
        /// <summary>
        /// Set in OnDestroy so a later click or UpdateContent returns at once.
        /// </summary>
        private bool isDestroy = false;
        private ILessonCellView mActivedCellView;
        private ProxyEnMissions mMissionsProxy;
        private JSONObject mLessonsLevelSetting;
        private JSONObject mViewCellsClientConfig;
        private JSONObject mCellViewConfig;
        /// <summary>
        /// mData is the displayed lesson, and mCurrent is the one last passed to StartLesson.
        /// OnDestroy clears the click callback on both.
        /// </summary>
        private LessonViewItemData mData;
        private LessonViewItemData mCurrent;
        /// <summary>
        /// Applies the theme before hooking the click, so the initial look doesn't wait for the
        /// first UpdateContent.
        /// </summary>
        void Start()
        {
            this.m_LessonsItemSkin.InitTheme();
            this.lessonBtn.onClick.AddListener(StartLesson);
        }
        private void OnDestroy()
        {
            this.isDestroy = true;
            this.lessonBtn.onClick.RemoveAllListeners();
            mViewCellsClientConfig = null;
            mLessonsLevelSetting = null;
            mCellViewConfig = null;
            lessonBtn = null;
            MissionsProxy = null;
            m_CellViews.Clean();
            m_CellViews = null;
            m_LessonsItemSkin = null;
            mActivedCellView = null;
            if (mData != null)
            {
                mData.onLevelItemClick = null;
                mData = null;
            }
            if (mCurrent != null)
            {
                mCurrent.onLevelItemClick = null;
                mCurrent = null;
            }
        }
        /// <summary>
        /// Returns after destruction or when CheckAndPromptDisconnect returns true. The
        /// slider-closing notice goes out before the null check, so it is sent even when no data is
        /// held. The StartLesson notice carries the data, the ShouldDirectLearn result and
        /// "LessonsPage".
        /// </summary>
        private void StartLesson()
        {
            if (isDestroy || NetDistributer.CheckAndPromptDisconnect())
                return;

            NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_CLOSING_LESSONS_SLIDER, false);
            Tester.Instance.Log(mData == null, "warning: mData is null when start lesson.");
            if (mData == null) return;
            bool isRedirect = mData.ShouldDirectLearn();
            mCurrent = mData;
            Tester.Instance.Log("log: Will start lesson ".Append(mData.lessonID.ToString()));
            "StartLesson".Var<ILessonViewItemData>(mData).Var(isRedirect).Var("LessonsPage").
            VarEnd<INotice>("Notice", null, false);
        }
        /// <summary>
        /// Null data re-renders the previously held mData. Non-null data of another type sets mData
        /// to null and stops there.
        /// </summary>
        public void UpdateContent(IItemData data)
        {
            /*
             * Markdo: 目前直接从界面条目内获取LessonViewItemData数据
             */
            if (isDestroy)
                return;

            if (data != null)
                this.mData = data as LessonViewItemData;

            if (mData == null)
                return;

            CanLearn = mData.ShouldLearn();
            Tester.Instance.Log(!CanLearn, "warning: 课程 lesson ：".Append(mData.lessonID.ToString()).Append("未解锁"));
            string themeName = string.Empty;
            // Example: progress 0 with CanLearn false gives LockLesson, and progress 1 gives
            // ReportLesson. Values outside -1..2 leave themeName empty, so the skin keeps its
            // current theme.
            switch (mData.progress)
            {
                case 0:
                    themeName = CanLearn ? "NormalLesson" : "LockLesson";
                    break;
                case -1:
                case 2://课程未开放
                    themeName = "NormalLesson";
                    break;
                case 1://课程已开放，已完成
                    themeName = "ReportLesson";
                    break;
            }
            if (!themeName.IsNullOrEmpty())
                m_LessonsItemSkin.ThemeName = themeName;

            // The previously active view is reset before a new one is chosen, since the same
            // renderer is reused for other lessons.
            ResetCellView(ref mActivedCellView);
            UpdateLessonCellView(ref mData);
            lessonBtn.interactable = CanLearn;
        }
        /// <summary>
        /// itemData is mData passed by reference. Nothing is configured while mCellViewConfig is
        /// null. The steps run in order because UpdateProgressMarks computes the progress that
        /// UpdateLessonButtonLabel needs.
        /// </summary>
        private void UpdateLessonCellView(ref LessonViewItemData itemData)
        {
            ChooseCellView();
            if (mLessonsLevelSetting == null)
            {
                mLessonsLevelSetting = IOCExtensions.Emit<JSONObject>("GetLessonLevelSettingConfig", null, "GetNetJSONNotice", "");
            }
            if (mCellViewConfig != null)
            {
                // 1.Update data source
                mActivedCellView.SetDataSource(itemData);
                // Keys absent from the cell config count as false.
                var purchaseButtonVisible = ShouldApplyValueFromData("purchaseButtonVisible");
                var avatarVisible = ShouldApplyValueFromData("avatarVisible"); // default is false
                mLimitLesson = mLessonsLevelSetting.GetIntValue("actived_max_lessons_woid_id");
                // 2.Apply the style form JSON
                mActivedCellView.TeachAvatarVisible = avatarVisible;

                // Progress 2 is always unlocked and leaves PurchaseIconVisible as it was. Every
                // other value shares one rule. Example: lessonID 12 with a limit of 10 stays
                // locked even when IsUnlockLesson is true.
                switch (itemData.progress)
                {
                    case 1:
                        mActivedCellView.IsUnlock = (mData.lessonID <= mLimitLesson) && mData.IsUnlockLesson;
                        mActivedCellView.PurchaseIconVisible = !CanLearn && purchaseButtonVisible;
                        break;
                    case 2:
                        mActivedCellView.IsUnlock = true;
                        break;
                    default:
                        mActivedCellView.IsUnlock = (mData.lessonID <= mLimitLesson) && mData.IsUnlockLesson;
                        mActivedCellView.PurchaseIconVisible = !CanLearn && purchaseButtonVisible;
                        break;
                }
                // Stays -1 when progressMarksDisenabled is set, because only the else branch of
                // UpdateProgressMarks assigns it.
                int progress = -1;
                UpdateTitles();
                UpdateProgressMarks(ref progress);
                SetDynamicMask();
                UpdateLessonButtonLabel(progress);
                UpdateTitlesAndContentData();
                mActivedCellView.SetScore(mData.rank);
            }
        }

        void SetDynamicMask()
        {
            mActivedCellView.SetDynamicMask();
        }
        /// <summary>
        /// Returns the field's boolean value, or defaultValue when the key is missing.
        /// </summary>
        private bool ShouldApplyValueFromData(string keyField, bool defaultValue = false)
        {
            if (!mCellViewConfig.HasField(keyField))
                return defaultValue;
            return mCellViewConfig[keyField].b;
        }
        /// <summary>
        /// Clearing listeners before AddListener keeps exactly one StartLesson handler on the
        /// review button across repeated updates.
        /// </summary>
        private void UpdateReviewUI()
        {
            if (IsReviewLesson)
            {
                lessonBtn.Visible(false);
                m_ReviewContent.SetActive(true);
                m_ReviewBtn.Visible(true);
                m_ReviewBtn.onClick.RemoveAllListeners();
                m_ReviewBtn.onClick.AddListener(StartLesson);
            }
            else
            {
                lessonBtn.Visible(true);
                m_ReviewContent.SetActive(false);
                m_ReviewBtn.Visible(false);
                m_ReviewBtn.onClick.RemoveAllListeners();
            }
        }
        /// <summary>
        /// string.Contains is ordinal and case-sensitive, so only the exact substring "Review"
        /// marks a review lesson.
        /// </summary>
        private bool IsReviewLesson => (mData.lessonName != null && mData.lessonName.Contains("Review"));
        /// <summary>
        /// Checks run in priority order: id 0, then word type 4, then review name, then the common
        /// view. Example: a level-2 review lesson with id 5 and word type 1 gets the
        /// review_lesson_Lv prefix with "2" appended.
        /// </summary>
        private void ChooseCellView()
        {
            string level = mData.level.ToString();
            if (mData.lessonID == 0)
                FindCellView("first_lesson_Lv".Append(level));
            else if (mData.wordType == 4)
                FindCellView("common_lesson_reading_Lv".Append(level));
            else if (IsReviewLesson)
                FindCellView("review_lesson_Lv".Append(level));
            else
                FindCellView("common_lesson_Lv".Append(level));
        }
        /// <summary>
        /// Applies the mark titles, then the mark index. Progress -1 and 0 give -1, progress 1
        /// gives the last mark (ProgressMaskCount - 1), 2 and 3 defer to CheckNormalType, and any
        /// other value stays -1.
        /// </summary>
        private void UpdateProgressMarks(ref int progress)
        {
            if (mCellViewConfig.HasField("progressMarksLanguageID"))
            {
                List<JSONObject> progressMarksLanguageIDs = mCellViewConfig["progressMarksLanguageID"].list;
                int progressMarksLanguageIDsCount = progressMarksLanguageIDs.Count;
                for (int i = 0; i < progressMarksLanguageIDsCount; i++)
                    mActivedCellView.SetProgressMarksTitles(i, progressMarksLanguageIDs[i].str);
            }
            if (ShouldApplyValueFromData("progressMarksDisenabled"))
            {
                mActivedCellView.UpdateProgressMark(-1);
            }
            else // mData.progress 0课程进度未完成   1课程进度完成  2课程进度未开放  -1未知
            {
                int progressValue = -1;
                switch (mData.progress)
                {
                    case -1:
                    case 0:
                        progressValue = -1;
                        break;

                    case 2:
                        CheckNormalType(ref progressValue);
                        break;
                    case 3:
                        CheckNormalType(ref progressValue);
                        break;

                    case 1:
                        progressValue = mActivedCellView.ProgressMaskCount - 1;
                        break;
                }
                progress = progressValue;
                mActivedCellView.UpdateProgressMark(progressValue);
                mActivedCellView.SetSetProgressMarksTitlesColor(progressValue);
            }
        }
        /// <summary>
        /// GameType 7 gives 1, while 5, 1 and 3 give 0, and anything else gives -1. A lesson
        /// gameType of 100 then overrides the result to 1.
        /// </summary>
        private void CheckNormalType(ref int progressValue)
        {
            switch (MissionsProxy.GameType)
            {
                case 7:
                    progressValue = 1;
                    break;
                case 5:
                    progressValue = 0;
                    break;                    
                case 1:
                    progressValue = 0;
                    break;
                case 3:
                    progressValue = 0;
                    break;
                default:
                    progressValue = -1;
                    break;
            }
            if (mData.gameType == 100)
                progressValue = 1;
        }
        /// <summary>
        /// Review buttons are set before the view refreshes its own data and review progress.
        /// </summary>
        private void UpdateTitlesAndContentData()
        {
            UpdateReviewUI();
            mActivedCellView.UpdateCellOnViewDataByItemData();
            mActivedCellView.SetReviewProgress();
        }
        private void UpdateTitles()
        {
            string labelStr = mCellViewConfig.GetField("mainTitleLanguageID").str;
            mActivedCellView.SetMainTitle(labelStr);
            labelStr = mCellViewConfig.GetField("secondTitleLanguageID").str;
            mActivedCellView.SetSecondTitle(labelStr);
        }
        /// <summary>
        /// Lessons past mLimitLesson get the coming-soon label and return early. Otherwise an
        /// object-valued lessonButtonLanguageID means the label is computed locally from level and
        /// progress, and a string value is used as given.
        /// </summary>
        private void UpdateLessonButtonLabel(int progressValue)
        {
            /// 课程未解锁
            var lessonButtonLanguageID = mCellViewConfig.GetField("lessonButtonLanguageID");
            var comingSoonButtonLanguageID = mCellViewConfig.GetField("comingSoonButtonLanguageID").str;
            if (mData.lessonID > mLimitLesson)
            {
                mActivedCellView.SetLessonButtonLabel(comingSoonButtonLanguageID);
                return;
            }
            // 固定的文本 或者只是文本内容有带占位符 这里填写的是语言包스tag
            if (lessonButtonLanguageID.IsObject)
            {
                var labelValue = string.Empty;
                SetLessonsLableValue(progressValue, ref labelValue);
                mActivedCellView.SetLessonButtonLabel(labelValue);
            }
            else
                mActivedCellView.SetLessonButtonLabel(lessonButtonLanguageID.str);
        }

        /// <summary>
        /// Only levels 1 and 2 produce a label. Any other level leaves labelValue empty, and that
        /// empty string becomes the button label.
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
        #region 
        /// <summary>
        /// Word type 1 maps progress 1 to the children-song label and 2 to the study report. Other
        /// word types use the TranslateLocalLanguage mapping, where 1 is the study report.
        /// </summary>
        private void  SelectDataWordType(int progressValue, ref string labelValue)
        {
            switch (mData.wordType)
            {
                case 1:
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
                        default:
                            break;
                    }
                    break;
                default:
                    TranslateLocalLanguage(progressValue, ref labelValue);
                    break;
            }
        }
        /// <summary>
        /// Progress values outside -1..1 leave labelValue unchanged.
        /// </summary>
        private void TranslateLocalLanguage(int progressValue,ref string labelValue)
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
                default:
                    break;
            }
        }
        #endregion 

        /// <summary>
        /// Every view is visited: the matching one becomes mActivedCellView and takes its config
        /// from lesson_cell_views, and the rest are deactivated and reset. If no ViewTypeName
        /// matches, mActivedCellView and mCellViewConfig keep their previous values.
        /// </summary>
        private void FindCellView(string viewTypeName)
        {
            if (mViewCellsClientConfig == null)
            {
                mViewCellsClientConfig = IOCExtensions.Emit<JSONObject>("GetLessonCellViewClientConfig", null, "GetNetJSONNotice", "");
            }
            int cellViewsCount = m_CellViews.Length;
            for (int i = 0; i < cellViewsCount; i++)
            {
                ILessonCellView cellView = m_CellViews[i];
                bool isActivedView = viewTypeName == cellView.ViewTypeName;
                cellView.ViewActive = isActivedView;
                if (isActivedView)
                {
                    mActivedCellView = cellView;
                    JSONObject cellViews = mViewCellsClientConfig["lesson_cell_views"];
                    mCellViewConfig = cellViews[viewTypeName];
                }
                else
                    ResetCellView(ref cellView);
            }
        }
        /// <summary>
        /// Accepts null, since mActivedCellView is null before the first FindCellView.
        /// </summary>
        private void ResetCellView(ref ILessonCellView cellView)
        {
            if (cellView != null)
                cellView.RestView();
        }
        /// <summary>
        /// Fetched lazily on first read. After OnDestroy sets it to null, a later read fetches the
        /// proxy again.
        /// </summary>
        public ProxyEnMissions MissionsProxy { get => mMissionsProxy ?? (mMissionsProxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS)); private set => mMissionsProxy = value; }
        public ViewProcessComponent ItemViewProcess => m_ItemViewProcess;
        /// <summary>
        /// Set from ShouldLearn in UpdateContent. It gates the button's interactable state and the
        /// purchase icon.
        /// </summary>
        public bool CanLearn { get; set; }
    }
}
