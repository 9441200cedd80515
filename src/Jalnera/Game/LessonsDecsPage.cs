/*
 * Drives a lesson description page with two tabs, introduction and syllabus, plus a course pioneer
 * panel. Init reads the current level from the modules proxy, picks that level's entry from the
 * LessonLevelsSetting client config, and hands its texts to the subpages operator, which fills the
 * introduction and pioneer subpages. Each tab button swaps both buttons between stored selected
 * and idle looks and shows one subpage while hiding the other. Two flags stop a repeated click on
 * the open tab from rebuilding it. Once the component is destroyed, every public entry point
 * returns at once.
 */
namespace Jalnera.Game
{
    using System;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Applications.View;
    using UnityEngine.Events;
    using UnityEngine;
    using UnityEngine.UI;
    using Jalnera.Framework.Managers;

    /// <summary>
    /// Holds two looks for a tab button, selected and idle, each made of a position, a size and
    /// image and text colors. The play methods switch between the two looks at once, with no tween.
    /// </summary>
    [Serializable]
    public class ThirdLevelNavButtonShower : IDispose
    {
        public Vector2 m_TransOriginPos;
        public Vector2 m_TransTargetPos;
        public Vector2 m_TransOriginSize;
        public Vector2 m_TransTargetSize;
        public Color m_ImgTargetColor;
        public Color m_ImgOriginColor;
        public Color m_txtTargetColor;
        public Color m_txtOriginColor;
        public RectTransform m_BtnTrans;
        public Image m_Img;
        public Text m_Txt;

        public void Dispose()
        {
            m_BtnTrans = null;
            m_Img = null;
            m_Txt = null;
        }


        /// <summary>
        /// Applies the selected look; the button, image and text references must all be set.
        /// </summary>
        public void OnPlayClickAnima()
        {
            m_BtnTrans.anchoredPosition = m_TransTargetPos;
            m_BtnTrans.sizeDelta = m_TransTargetSize;
            m_Txt.color = m_txtTargetColor;
            m_Img.color = m_ImgTargetColor;
        }

        public void OnPlayResetAnima()
        {
            m_BtnTrans.anchoredPosition = m_TransOriginPos;
            m_BtnTrans.sizeDelta = m_TransOriginSize;
            m_Txt.color = m_txtOriginColor;
            m_Img.color = m_ImgOriginColor;
        }
    }

    /// <summary>
    /// Owns the three subpages under the tabs. The introduction and syllabus subpages are shown and
    /// hidden here, while the pioneer subpage only receives its data and its visibility is never
    /// changed.
    /// </summary>
    [Serializable]
    public class ThirdLevelNavSubpagesOperator : IDispose
    {
        [SerializeField] private ThirdNavIntroduction m_ThirdNavIntroduction = null;
        [SerializeField] private ThirdNavSyllabus m_ThirdNavSyllabus = null;
        [SerializeField] private ThirdNavCoursePioneer m_ThirdNavCoursePioneer = null;


        public void InitIntroduction(IntroductionContentData _data, int level)
        {
            m_ThirdNavIntroduction.SetIntroductionContent(_data, level);
            m_ThirdNavIntroduction.Visible(true);
        }

        /// <summary>
        /// The syllabus page builds its list only on its first Init, so later calls just show it
        /// again.
        /// </summary>
        public void InitSyllabus()
        {
            m_ThirdNavSyllabus.Init();
            m_ThirdNavSyllabus.Visible(true);
        }

        public void ResetIntroduction()
        {
            m_ThirdNavIntroduction.Visible(false);
        }

        public void ResetSyllabus()
        {
            m_ThirdNavSyllabus.Visible(false);
        }

        public void InitPioneerData(CoursePioneerData _data)
        {
            m_ThirdNavCoursePioneer.SetCoursePioneer(_data);
        }


        /// <summary>
        /// Passes each subpage to Utils.Reclaim.
        /// </summary>
        public void Dispose()
        {
            Utils.Reclaim(m_ThirdNavIntroduction);
            Utils.Reclaim(m_ThirdNavSyllabus);
            Utils.Reclaim(m_ThirdNavCoursePioneer);
        }
    }

    public class LessonsDecsPage : MonoBehaviour
    {
        [SerializeField] private Button m_CloseBtn;
        [SerializeField] private ThirdLevelNavButtonShower m_CourseIntroduBtn;
        [SerializeField] private ThirdLevelNavButtonShower m_CourseSyllabusBtn;
        [SerializeField] private ButtonsView m_buttonView;
        [SerializeField] private ThirdLevelNavSubpagesOperator m_SubpagesOperator;
        private ProxyModulesData mProxyModulesData;
        private JSONObject mLessonLevelsSetting;
        private IntroductionContentData mIntroductionContentData;
        /// <summary>
        /// Set while that tab is the open one; clicking the other tab clears it.
        /// </summary>
        private bool isIntroBtnClick;
        private bool isSyllBtnClick;
        /// <summary>
        /// Set in OnDestroy so that button callbacks arriving afterwards do nothing.
        /// </summary>
        private bool isDestroy;

        public void Init()
        {
            if (isDestroy)
                return;
            m_buttonView.Init();

            // The config is loaded on the first Init only and kept for later calls.
            if (mLessonLevelsSetting == null)
            {
                mLessonLevelsSetting =
                    Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting");
            }

            mProxyModulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            int index = mProxyModulesData.CurrentLevelId;
            // Levels count from 1 while the config list counts from 0, so level 3 reads entry 2,
            // and level 1 or any lower value reads entry 0.
            int jsonDataIndex = index - 1;
            var list = mLessonLevelsSetting["levels"].list;
            if (jsonDataIndex <= 0)
                jsonDataIndex = 0;
            var data = list[jsonDataIndex];
            mIntroductionContentData.IntroductionText = data["decs_interview_cn"].str;
            mIntroductionContentData.ObjectiveText = data["teaching_target_cn"].str;
            mIntroductionContentData.RecommendText = data["recommend_age_cn"].str;

            var proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // The pioneer gets its lesson total from the missions proxy using the level number
            // itself, not the list index; its title and description come from the same config
            // entry.
            var coursePioneer = new CoursePioneerData(index, ref proxyEnMissions)
            {
                courseTitle = data["decs_title_cn"].str,
                courseContent = data["decs_lef_title_cn"].str
            };

            m_SubpagesOperator.InitPioneerData(coursePioneer);
            // Only fills the introduction and shows it. The tab flags and button looks are left
            // alone here and are set by ResetPage.
            m_SubpagesOperator.InitIntroduction(mIntroductionContentData, mProxyModulesData.CurrentLevelId);
        }

        /// <summary>
        /// Selects the introduction tab; if that tab is already open, nothing changes.
        /// </summary>
        public void ResetPage()
        {
            OnIntroduBtnClick();
        }

        /// <summary>
        /// 释放 资源
        /// </summary>
        private void OnDestroy()
        {
            isDestroy = true;
            if (m_CloseBtn != null)
            {
                m_CloseBtn.onClick.RemoveAllListeners();
                m_CloseBtn = null;
            }

            Utils.Reclaim(m_SubpagesOperator);
            Utils.Reclaim(m_buttonView);
            Utils.Reclaim(m_CourseIntroduBtn);
            Utils.Reclaim(m_CourseSyllabusBtn);
            mLessonLevelsSetting = null;
            mProxyModulesData = null;
        }

        public void OnReturnBtnClick()
        {
            if (isDestroy)
                return;
            // Asks listeners to close the page through the notice system, with false as the
            // payload.
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_LESSONS_DECS_CLOSE_PAGE, false);
        }

        /// <summary>
        /// Clearing the syllabus flag first lets the syllabus tab open again later. A second click
        /// on an introduction tab that is already open returns early, so the page is not rebuilt.
        /// </summary>
        public void OnIntroduBtnClick()
        {
            if (isDestroy)
                return;
            isSyllBtnClick = false;
            if (isIntroBtnClick)
                return;
            m_CourseIntroduBtn.OnPlayClickAnima();
            m_CourseSyllabusBtn.OnPlayResetAnima();
            m_SubpagesOperator.ResetSyllabus();
            m_SubpagesOperator.InitIntroduction(mIntroductionContentData, mProxyModulesData.CurrentLevelId);
            isIntroBtnClick = true;
        }

        /// <summary>
        /// Mirror of OnIntroduBtnClick for the syllabus tab.
        /// </summary>
        public void OnSyllabusBtnClick()
        {
            if (isDestroy)
                return;
            isIntroBtnClick = false;
            if (isSyllBtnClick)
                return;
            m_CourseSyllabusBtn.OnPlayClickAnima();
            m_CourseIntroduBtn.OnPlayResetAnima();
            m_SubpagesOperator.ResetIntroduction();
            m_SubpagesOperator.InitSyllabus();
            isSyllBtnClick = true;
        }
    }
}
