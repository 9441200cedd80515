/*
 * Cell view for reading lessons. The main title is the given text followed by the sort id, and the
 * second title is the localized text followed by the lesson name; both are skipped while no data
 * is set. Locking through IsUnlock makes the purchase icon visible, unlocking hides it. RestView
 * clears the titles and button label, locks the cell and resets the progress marks with -1.
 */
namespace Jalnera.Game
{
    using Framework.Tools;
    using UnityEngine;
    using UnityEngine.UI;

    ///根据单个Lesson记录的进度显示Three Stars
    public class NormalReadingLessonCellView : LessonCellView
    {
        protected override void SetProgressMark(int index, bool flag)
        {
            base.SetProgressMark(index, flag);
        }

        public override void SetMainTitle(string languageID)
        {
            if (mDataSource == null)
                return;

            //拼接位序信息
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
