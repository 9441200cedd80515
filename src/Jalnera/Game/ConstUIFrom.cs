/*
 * Page names recorded as where the study report was opened from. The home page value is the same
 * as Consts.UI_PAGE_MAINEST.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 打开学习报告的来源页面
    /// </summary>
    public static class ConstUIFrom
    {
        public const string LESSON_PAGE = "LessonsPage";
        public const string MAINEST_PAGE = Consts.UI_PAGE_MAINEST;
    }
}
