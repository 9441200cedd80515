/*
 * Abstract base for a lesson list cell. It localizes its title and button texts, shows progress
 * marks and the lock and review overlays, and passes score, image and mask updates to a
 * LessonsCellOnViewComponent along with the cell's current LessonViewItemData. SetDataSource
 * stores that data, so it has to run before the calls that pass mDataSource by reference;
 * otherwise they receive null. Subclasses supply RestView, which returns the cell to a blank state
 * when it is reused.
 */
namespace Jalnera.Game
{
    using System;
    using Jalnera.Framework.Tools;
    using UnityEngine.UI;
    using UnityEngine;

    public abstract class LessonCellView : MonoBehaviour, ILessonCellView
    {
        /// <summary>
        /// Helper that draws the data-driven parts of the cell; each forwarding call hands it
        /// mDataSource by reference.
        /// </summary>
        [SerializeField] private LessonsCellOnViewComponent lessonsCellOnViewComponent;
        /// <summary>
        /// One mark per progress step; the array length sets how many steps UpdateProgressMark
        /// walks and what ProgressMaskCount reports.
        /// </summary>
        [SerializeField] protected Image[] m_ProgressMarks;
        [SerializeField] protected Text[] m_ProgressMarksTitles;
        [SerializeField] private Image m_Avatar;
        [SerializeField] private Text m_MainTitle;
        [SerializeField] private Text m_ScecondTitle;
        [SerializeField] private Text m_LessonBtnLabel;
        [SerializeField] private Image m_LockIcon;
        [SerializeField] private Image m_LockReview;

        [SerializeField] private GameObject m_CellViewContainer;
        /// <summary>
        /// Last value given to ViewActive; only a true value changes the container.
        /// </summary>
        [SerializeField] private bool m_CellViewActive;
        [SerializeField] private string m_ViewTypeName;
        /// <summary>
        /// Last progress value. Marks whose index is at or below it are shown, and -1 shows none.
        /// </summary>
        protected int mProgerss;

        public abstract void RestView();
        protected LessonViewItemData mDataSource;

        /// <summary>
        /// Drops the data reference and passes the helper to Utils.Reclaim when the GameObject is
        /// destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            mDataSource = null;
            Utils.Reclaim(LessonsCellOnViewComponent);
        }

        /// <summary>
        /// Takes a language ID rather than display text; the shown string is its ToLocalsLanguage
        /// result.
        /// </summary>
        public virtual void SetLessonButtonLabel(string languageID)
        {
            m_LessonBtnLabel.text = languageID.ToLocalsLanguage();
        }

        public virtual void SetMainTitle(string languageID)
        {
            m_MainTitle.text = languageID.ToLocalsLanguage();
        }

        public virtual void SetSecondTitle(string languageID)
        {
            m_ScecondTitle.text = languageID.ToLocalsLanguage();
        }

        public virtual void UpdateCellOnViewDataByItemData()
        {
            lessonsCellOnViewComponent.UpdateCellOnViewDataByItemData(ref mDataSource);
        }

        protected void SetCellOnViewContentImg(int lessonIDId)
        {
            lessonsCellOnViewComponent.SetCellOnViewContentImg(lessonIDId);
        }

        public virtual void SetScore(int score)
        {
            lessonsCellOnViewComponent.SetScore(score, ref mDataSource);
        }

        public virtual void SetScore(string score)
        {
            lessonsCellOnViewComponent.SetScore(score, ref mDataSource);
        }

        public virtual void SetDynamicMask()
        {
            lessonsCellOnViewComponent.SetDynamicMask(ref mDataSource);
        }

        /// <summary>
        /// Shows marks 0 through progress and hides the rest, and the helper recolors the matching
        /// label for each mark. For example, progress 2 with five marks shows marks 0, 1 and 2 and
        /// hides 3 and 4. Any negative value hides all of them.
        /// </summary>
        public void UpdateProgressMark(int progress)
        {
            mProgerss = progress;
            int cnt = m_ProgressMarks.Length;
            bool hasValidData = mProgerss >= 0;
            for (int i = 0; i < cnt; i++)
            {
                bool flag = hasValidData && IsHideProgeressMark(i);
                SetProgressMark(i, flag);
            }
        }

        /// <summary>
        /// Returns true for marks at or before the stored progress, and UpdateProgressMark uses
        /// that result as the show flag.
        /// </summary>
        private bool IsHideProgeressMark(int index)
        {
            return index <= mProgerss;
        }

        /// <summary>
        /// Virtual so that subclasses can change how one mark is shown; index must lie within
        /// m_ProgressMarks.
        /// </summary>
        protected virtual void SetProgressMark(int index, bool flag)
        {
            m_ProgressMarks[index].Visible(flag);
            lessonsCellOnViewComponent.UpdateLessonsProgressTxTColor(index, flag);
        }

        public void SetDataSource(LessonViewItemData source)
        {
            mDataSource = source;
        }

        /// <summary>
        /// Indices past the end of the title array are ignored, and title is a language ID.
        /// </summary>
        public void SetProgressMarksTitles(int index, string title)
        {
            if (m_ProgressMarksTitles.Length > index)
                m_ProgressMarksTitles[index].text = title.ToLocalsLanguage();
        }

        public void SetSetProgressMarksTitlesColor(int index)
        {
        }

        /// <summary>
        /// Only lessons whose name contains "Review" can show the grey review overlay, and only
        /// while they are locked; in both Review cases the lock icon is hidden. For other lessons
        /// the overlay is hidden and the lock icon is left as it was. Nothing changes when the
        /// data, the overlay or the lesson name is null.
        /// </summary>
        public void SetReviewProgress()
        {
            if (mDataSource != null && m_LockReview != null && mDataSource.lessonName != null)
            {
                if (mDataSource.lessonName.Contains("Review"))
                {
                    //如果Review解锁 
                    if (mDataSource.IsUnlockLesson)
                    {
                        //正常隐藏
                        m_LockIcon.Visible(false);
                        m_LockReview.Visible(false);
                    }
                    else
                    {
                        //显示灰色
                        m_LockIcon.Visible(false);
                        m_LockReview.Visible(true);
                    }
                }
                else
                {
                    m_LockReview.Visible(false);
                }
            }
        }

        /// <summary>
        /// Virtual so that a subclass can decide what the lock icon shows; a missing icon is
        /// skipped.
        /// </summary>
        public virtual bool PurchaseIconVisible
        {
            set
            {
                if (m_LockIcon != null)
                    m_LockIcon.Visible(value);
            }
        }

        public bool TeachAvatarVisible
        {
            set
            {
                if (m_Avatar != null)
                    m_Avatar.Visible(value);
            }
        }

        /// <summary>
        /// Only switches the container on: assigning false records the flag but leaves an active
        /// container active.
        /// </summary>
        public bool ViewActive
        {
            set
            {
                m_CellViewActive = value;
                if (!m_CellViewContainer.activeSelf && m_CellViewActive)
                {
                    m_CellViewContainer.SetActive(m_CellViewActive);
                }
            }
        }

        public string ViewTypeName
        {
            get { return m_ViewTypeName; }
        }

        public int ProgressMaskCount
        {
            // A null mark array counts as zero.
            get { return (m_ProgressMarks == null) ? 0 : m_ProgressMarks.Length; }
        }

        public virtual LessonsCellOnViewComponent LessonsCellOnViewComponent
        {
            get { return lessonsCellOnViewComponent; }
        }

        public virtual bool IsUnlock { get; set; }
    }
}
