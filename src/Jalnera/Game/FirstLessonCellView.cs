/*
 * A lesson cell for the first lesson that never shows the purchase lock icon and can blank itself
 * back to an empty, locked state with no progress marks.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Tools;
    using UnityEngine.UI;
    using UnityEngine;

    public class FirstLessonCellView : LessonCellView
    {
        public override bool PurchaseIconVisible
        {
            // Any assigned value, true or false, hides the lock icon.
            set { base.PurchaseIconVisible = false; }
        }

        protected override void SetProgressMark(int index, bool flag)
        {
            base.SetProgressMark(index, flag);
        }

        public override void RestView()
        {
            SetMainTitle(string.Empty);
            SetSecondTitle(string.Empty);
            SetLessonButtonLabel(string.Empty);
            IsUnlock = false;
            // A progress of -1 hides every mark.
            UpdateProgressMark(-1);
        }
    }
}
