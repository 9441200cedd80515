/*
 * Review lesson cell whose reset locks through the normal cell's IsUnlock setter, which also shows
 * the purchase icon, then resets progress marks.
 */
namespace Jalnera.Game
{
    using Framework.Tools;
    using UnityEngine;
    using UnityEngine.UI;

    ///根据单个Lesson记录的进度显示Three Stars
    public class ReviewLessonCellView : NormalLessonCellView
    {
        public override void RestView()
        {
            base.SetMainTitle(string.Empty);
            base.SetSecondTitle(string.Empty);
            base.SetLessonButtonLabel(string.Empty);
            base.IsUnlock = false;
            base.UpdateProgressMark(-1);
        }

    }
}
