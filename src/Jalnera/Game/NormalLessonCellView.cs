/*
 * Cell view for normal lessons. The main title appends the sort id to the given text, so "Lesson "
 * and sort id 3 give "Lesson 3". The second title puts the localized text before the lesson name.
 * Both do nothing until data is set. Assigning IsUnlock also shows the purchase icon when locked.
 * RestView blanks titles and button label, locks the cell, which shows the purchase icon, and
 * resets progress marks with -1.
 */
namespace Jalnera.Game
{
    using Framework.Tools;
    using UnityEngine;
    using UnityEngine.UI;

    ///根据单个Lesson记录的进度显示Three Stars
    public class NormalLessonCellView : LessonCellView
    {
        protected override void SetProgressMark(int index, bool flag)
        {
            base.SetProgressMark(index, flag);
        }

        public override void SetMainTitle(string languageID)
        {
            if (mDataSource == null)
                return;

            base.SetMainTitle(languageID.Append(mDataSource.sortID.ToString()));
        }

        public override void SetSecondTitle(string languageID)
        {
            if (mDataSource == null)
                return;

            string title = languageID.ToLocalsLanguage().Append(mDataSource.lessonName);
            base.SetSecondTitle(title);
        }

        public override void RestView()
        {
            base.SetMainTitle(string.Empty);
            base.SetSecondTitle(string.Empty);
            base.SetLessonButtonLabel(string.Empty);
            IsUnlock = false;
            base.UpdateProgressMark(-1);
        }

        public override bool IsUnlock
        {
            get { return base.IsUnlock; }
            set
            {
                base.IsUnlock = value;
                PurchaseIconVisible = !value;
            }
        }
    }
}
