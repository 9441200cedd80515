/*
 * Two-tab panel that switches between a course view and an introduction view of the current lesson
 * level. InitLessonSetting reads the level title from the LessonLevelsSetting client config and
 * instantiates a hidden LessonsDecsPage copy beside this widget. The introduction tab shows that
 * copy and stops the LessonsPage slider; the course tab hides it and allows sliding again. The two
 * state flags make repeated clicks on the active tab do nothing.
 */
using Jalnera.Applications.View;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Look of a tab button: the selected state uses m_BtnSprite with TxtTargetColor, and the idle
    /// state uses m_Mask with TxtOriginColor, both colors parsed from strings without alpha.
    /// </summary>
    [System.Serializable]
    public class ThirdLevelWidgetButtonShower : IDispose, System.IDisposable
    {
        public string TxtTargetColor;
        public string TxtOriginColor;
        public Image m_BtnImg;
        public Sprite m_BtnSprite;
        public Sprite m_Mask;
        public Text m_BtnTxt;
        public void SetClickSprite()
        {
            m_BtnImg.sprite = m_BtnSprite;
            m_BtnTxt.color = ColorParser.BitToColorNoAlpha(TxtTargetColor);
        }
        public void ResetClickSprite()
        {
            m_BtnImg.sprite = m_Mask;
            m_BtnTxt.color = ColorParser.BitToColorNoAlpha(TxtOriginColor);
        }
        /// <summary>
        /// Only drops references; it destroys no objects.
        /// </summary>
        public void Dispose()
        {
            m_BtnImg = null;
            m_BtnSprite = null;
            m_Mask = null;
            m_BtnTxt = null;
        }
    }
    public class LessonsDecsWidget : MonoBehaviour
    {
        [SerializeField] ThirdLevelWidgetButtonShower m_CourseBtn;
        [SerializeField] ThirdLevelWidgetButtonShower m_IntroduBtn;
        [SerializeField] ButtonsView m_ButtonsView;
        [SerializeField] Text m_WidetTitle;
        [SerializeField] LessonsDecsPage m_LessonsDecs;
        bool isInCourseState;
        bool isInIntroduState;

        string widetTitle;

        JSONObject mLessonLevelsSetting;
        GameObject tempDecs;
        RectTransform mDecsObjTrans;
        LessonsDecsPage mLessonsDecsObject;
        LessonsPage mLessonsPage;
        /// <summary>
        /// Must run before any tab click: it stores the page whose slider the tabs control, marks
        /// the course tab active and listens for the close-page notice.
        /// </summary>
        public void Init(LessonsPage _mLessonsPage)
        {
            mLessonsPage = _mLessonsPage;
            m_ButtonsView.Init();
            //初始化课程介绍
            isInCourseState = true;
            //Notice
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_GAME_LESSONS_DECS_CLOSE_PAGE, OnDecsPageReturn);
        }

        void Purge()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_GAME_LESSONS_DECS_CLOSE_PAGE, OnDecsPageReturn);
            Utils.Reclaim((IDispose)m_CourseBtn);
            Utils.Reclaim((IDispose)m_IntroduBtn);
            Utils.Reclaim((IDispose)m_ButtonsView);
            m_WidetTitle = null;
            mLessonLevelsSetting = null;
            m_LessonsDecs = null;
            mDecsObjTrans = null;
            mLessonsDecsObject = null;
            mLessonsPage = null;
        }

        public void InitLessonSetting()
        {
            if (mLessonLevelsSetting == null)
            {
                mLessonLevelsSetting = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting");
            }
            // CurrentLevelId starts at 1 and is used as a list index, clamped to 0 below. For
            // example, level 3 reads levels[2] and level 0 reads levels[0].
            var index = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).CurrentLevelId - 1;
            var list = mLessonLevelsSetting["levels"].list;
            if (index < 0)
            {
                index = 0;
            }
            var jsonInfo = list[index];
            widetTitle = jsonInfo["decs_title_cn"].str;
            m_WidetTitle.text = widetTitle;

            // The copy shares this widget's parent, with unit scale, zero position and zero
            // sizeDelta, and stays inactive until the introduction tab opens.
            tempDecs = Instantiate(m_LessonsDecs).gameObject;
            mDecsObjTrans = tempDecs.transform as RectTransform;
            mDecsObjTrans.SetParent(transform.parent);
            mDecsObjTrans.localScale = Vector3.one;
            mDecsObjTrans.anchoredPosition = Vector2.zero;
            mDecsObjTrans.sizeDelta = Vector2.zero;
            tempDecs.SetActive(false);



            mLessonsDecsObject = mDecsObjTrans.GetComponent<LessonsDecsPage>();
            mLessonsDecsObject.Init();
        }

        /// <summary>
        /// 重置这个Widget中的所有状态
        /// </summary>
        public void ResetDecs()
        {
            // Marks the course button as selected but clears both flags, so the next click on
            // either tab is handled.
            m_CourseBtn.SetClickSprite();
            m_IntroduBtn.ResetClickSprite();
            isInCourseState = false;
            isInIntroduState = false;
        }

        void OnDecsPageReturn(ref INotice param)
        {
            // Once the copy is destroyed, the introduction tab has nothing to show until
            // InitLessonSetting creates another.
            Destroy(tempDecs);
            tempDecs = null;
            mLessonsDecsObject = null;
            mDecsObjTrans = null;
            Singletons<UIRootBusiness>.Instance.SetMaskAlpha(false, 0);
        }

        void OnDestroy()
        {

            Purge();
        }

        public void OnCourseBtnClick()
        {
            if (isInCourseState)
            {
                return;
            }
            m_CourseBtn.SetClickSprite();
            m_IntroduBtn.ResetClickSprite();
            mLessonsPage?.AllowSlider();
            isInIntroduState = false;
            isInCourseState = true;
            if (tempDecs != null)
                tempDecs.SetActive(false);
        }
        public void OnIntroduBtnClick()
        {
            if (isInIntroduState)
            {
                return;
            }
            mLessonsPage?.ForbiddenSlider();
            // Moves this widget to the last sibling, so it draws above the copy that shares its
            // parent.
            transform.SetAsLastSibling();
            m_IntroduBtn.SetClickSprite();
            m_CourseBtn.ResetClickSprite();

            if (tempDecs != null)
            {
                tempDecs.SetActive(true);
            }
            OnIntroductionPageOpen();
        }

        /// <summary>
        /// 进入介绍界面后
        /// </summary>
        void OnIntroductionPageOpen()
        {
            isInIntroduState = true;
            isInCourseState = false;
        }

    }
}
