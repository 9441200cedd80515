/*
 * Short names for the bundle keys of the video lesson pages, each equal to a Consts key.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 视频课用到的界面资源包键名（以 GetUIABName 得到包名）
    /// </summary>
    public static class ConstantsUI
    {
        public const string UI_PICTURE_BOOK_LESSONS_PAGE = Consts.KEY_AB_PICTURE_BOOK_LESSON;
        public const string UI_PICTURE_BOOK_CARD = Consts.KEY_AB_PICTURE_CARD_RES;
        public const string UI_TRANSFER_PAGE = Consts.KEY_AB_TRANSFER_PAGE;
        public const string UI_STUDY_REPORT_PAGE = Consts.KEY_AB_PAGE_STUDY_REPORT;
        public const string UI_VIDEO_GAME3 = Consts.KEY_AB_PAGE_VIDEO_GAME_3;
        /// <summary>
        /// Unlike the others, this one is a literal key, not a Consts alias.
        /// </summary>
        public const string UI_PERMISSION_DENIED_WIDGET = "ui_permission_denied_widget";
    }
}
