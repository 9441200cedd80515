/*
 * Fills the lesson card for one lesson. UpdateCellOnViewDataByItemData sets the title image, picks
 * a card sprite by lesson id checked against a client config limit, sets the category label from
 * level and word type, writes the lesson number and hides the cell view for review lessons.
 * SetDynamicMask switches between the description and letter-song images and toggles the dynamic
 * marks. The SetScore overloads show a score only when progress is 1. Init blanks the label and
 * score texts, and Dispose drops the serialized references.
 */
namespace Jalnera.Game
{
    using Framework.Interfaces;
    using Framework.Managers;
    using Framework.Tools;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class LessonsCellOnViewComponent : IDispose
    {
        [SerializeField] private Color m_LessonFinishTextColor;
        [SerializeField] private Color m_LessonTextColor;
        [SerializeField] private Text[] m_lessonFinishText;
        [SerializeField] private Image m_LessDecsImg;
        [SerializeField] private Text m_LessDecsTxt;
        [SerializeField] private Image m_LetterSongImg;
        [SerializeField] private Image[] m_dynamicMarks;
        [SerializeField] private Image m_ContentImg;
        [SerializeField] private Image m_CellOnViewTitleImg;
        [SerializeField] private Sprite m_CellOnViewTitleSprite;
        [SerializeField] private Text m_CellOnViewText;
        [SerializeField] private Text m_ScoreText;
        [SerializeField] private GameObject m_CellOnView;

        /// <summary>
        /// Indexed by score minus one: 1 gives "C", 2 "B", 3 "A", and 4 to 6 "A+". Any other score
        /// falls back to the last entry.
        /// </summary>
        private string[] m_ScoreString = new string[] { "C", "B", "A", "A+", "A+", "A+" };
        public void Dispose()
        {
            if (m_lessonFinishText != null)
            {
                m_lessonFinishText.Clean();
            }
            m_lessonFinishText = null;
            m_LessDecsImg = null;
            m_LessDecsTxt = null;
            m_LetterSongImg = null;
            m_dynamicMarks = null;
            m_ContentImg = null;
            m_CellOnViewTitleImg = null;
            m_CellOnViewTitleSprite = null;
            m_CellOnViewText = null;
            m_ScoreText = null;
        }

        public void Init()
        {
            m_CellOnViewText.text = string.Empty;
            m_ScoreText.text = string.Empty;
        }

        public virtual void SetDynamicMask(ref LessonViewItemData mDataSource)
        {
            // Lesson id 0 shows the letter-song image in place of the description image; any other
            // id does the reverse.
            if (mDataSource.lessonID == 0)
            {
                m_LessDecsImg.Visible(false);
                m_LetterSongImg.Visible(true);
            }
            else
            {
                m_LessDecsImg.Visible(true);
                m_LetterSongImg.Visible(false);
            }

            // With no dynamic marks configured, the level and word-type check is skipped.
            if (m_dynamicMarks.Length <= 0)
            {
                return;
            }
            // Marks show only for level 2 lessons with word type 1; level 1 and every other case
            // hides them.
            if (mDataSource.level == 1)
            {
                SetDynastrImg(false);
            }
            else if (mDataSource.level == 2 && mDataSource.wordType == 1)
            {
                SetDynastrImg(true);
            }
            else
            {
                SetDynastrImg(false);
            }
        }

        public void UpdateCellOnViewDataByItemData(ref LessonViewItemData mDataSource)
        {
            ///更新这几处显示内容
            SetCellOnViewTitleImg();

            var defaultSetting = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting");
            // This limit decides which lesson ids load their own card sprite.
            int totalLesson = defaultSetting.GetIntValue("actived_max_lessons_woid_id");

            //超出预设lesson值后，统一显示默认卡片
            if (mDataSource.lessonID > totalLesson)
            {
                SetCellOnViewContentImg(999);
            }
            else
            {
                SetCellOnViewContentImg(mDataSource.lessonID);
            }
            UpdateCellOneViewTitle(mDataSource.level, mDataSource.wordType);
            // The lesson number comes from sortID, not lessonID; sort position 7 reads "lesson 7".
            UpdateLessonId(mDataSource.sortID);
            UpdateReViewData(ref mDataSource);
        }

        public void SetCellOnViewContentImg(int lessonIDId)
        {
            string subName = String.Empty;
            subName += "lescard_";
            subName = subName.Append(lessonIDId.ToString());
            m_ContentImg.sprite = GetLessonsSprite(Consts.GetUIABName("ui_lessons_card", true), subName);
            subName = string.Empty;
            subName += "lescard_";
        }

        public void SetDynastrImg(bool isVisible)
        {
            for (int i = 0; i < m_dynamicMarks.Length; i++)
            {
                m_dynamicMarks[i].Visible(isVisible);
            }
        }

        public void SetCellOneViewTitle(string value)
        {
            m_CellOnViewText.text = value;
        }

        public void UpdateCellOneViewTitle(int level, int wordType)
        {
            // Word types 2 and 4 take precedence over the level; levels outside 1 to 4 leave the
            // previous text in place.
            if (wordType == 2)
            {
                m_CellOnViewText.text = "Review";
                return;
            }

            if (wordType == 4)
            {
                m_CellOnViewText.text = "Reading";
                return;
            }

            switch (level)
            {
                case 1:
                    m_CellOnViewText.text = "Letter";
                    break;
                case 2:
                    m_CellOnViewText.text = "Phonics";
                    break;
                case 3:
                    m_CellOnViewText.text = "Coming soon";
                    break;
                case 4:
                    m_CellOnViewText.text = "Coming soon";
                    break;
                default:
                    break;
            }
        }

        public void SetScore(string score, ref LessonViewItemData mDataSource)
        {
            // Only progress 1 shows the given text; any other progress clears it.
            if (mDataSource.progress == 1)
            {
                m_ScoreText.text = score;
            }
            else
            {
                m_ScoreText.text = "";
            }
        }

        public void SetScore(int score, ref LessonViewItemData mDataSource)
        {
            if (mDataSource.progress == 1)
            {
                int index = score - 1;
                if (index < 0 || index >= m_ScoreString.Length)
                {
                    m_ScoreText.text = m_ScoreString[m_ScoreString.Length - 1];
                }
                else
                {
                    m_ScoreText.text = m_ScoreString[index];
                }
            }
            else
            {
                m_ScoreText.text = "";
            }
        }

        public void UpdateLessonsProgressTxTColor(int index, bool flag)
        {
            if (flag)
            {
                // index must fall within m_lessonFinishText; flag chooses the finish colour over
                // the normal one.
                m_lessonFinishText[index].color = m_LessonFinishTextColor;
            }
            else
            {
                m_lessonFinishText[index].color = m_LessonTextColor;
            }
        }

        public Sprite GetLessonsSprite(string abName, string subName)
        {
            return Singletons<AssetBundlesManager>.Instance.GetAsset<Sprite>(abName, subName);
        }

        /// <summary>
        /// 重新设置 复习关卡 UI显示
        /// </summary>
        /// <param name="source"></param>
        void UpdateReViewData(ref LessonViewItemData source)
        {
            //验证source
            if (source == null)
                return;

            // Visibility follows whether the name contains "Review", compared case-sensitively. A
            // null name or an unassigned cell view leaves it unchanged.
            if (source.lessonName != null)
            {
                //设置复习关卡lessonid
                if (source.lessonName.Contains("Review"))
                {
                    if (m_CellOnView != null)
                    {
                        m_CellOnView.SetActive(false);
                    }
                }
                else
                {
                    if (m_CellOnView != null)
                    {
                        m_CellOnView.SetActive(true);
                    }
                }
            }
        }

        void UpdateLessonId(int lessonId)
        {
            m_LessDecsTxt.text = "lesson ".Append(lessonId.ToString());
        }

        void SetCellOnViewTitleImg()
        {
            m_CellOnViewTitleImg.sprite = m_CellOnViewTitleSprite;
        }
    }
}
