/*
 * Republishes page name constants from Consts, so each one always equals the value there.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 页面名
    /// </summary>
    public static class ViewName
    {
        public const string MAINEST_PAGE = Consts.UI_PAGE_MAINEST;
        public const string STUDY_REPORT_PAGE = Consts.UI_PAGE_STUDY_REPORT;
        public const string LESSON_STUDY_REPORT_PAGE = Consts.UI_PAGE_LESSON_STUDY_REPORT;
    }
}
