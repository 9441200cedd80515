/*
 * Gives each course config table an enum name. Every value equals its Consts table id, so casting
 * a member to int yields the id the config proxy uses.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 课程配置表 ID（与 Consts.TABLE_* 同值）
    /// </summary>
    public enum ConfigTableEnum
    {
        kSetting = Consts.TABLE_EN_SETTING,
        kGame = Consts.TABLE_EN_GAME,
        /// <summary>
        /// This member uses the LV2 relation table. kGameRelateV1 below uses LV1.
        /// </summary>
        kGameRelate = Consts.TABLE_EN_GAME_RELATE_LV2,
        kStage = Consts.TABLE_EN_STAGE,
        kCStageRes = Consts.TABLE_EN_STAGE_RES,
        kStageSubject = Consts.TABLE_EN_STAGE_SUBJECT,
        kWord = Consts.TABLE_EN_WORD,
        kWordGroup = Consts.TABLE_EN_WORD_GROUP,
        kCWordRes = Consts.TABLE_EN_WORD_RES,
        kWsList = Consts.TABLE_EN_WS_LIST,
        kReviewRandomRelate = Consts.TABLE_EN_REVIEW_RANDOM_RELATE,
        kAssessGameGroupRelate = Consts.TABLE_EN_ASSESS_GAME_GROUP_RELATE,
        kWsRelate = Consts.TABLE_EN_WS_RELATE,
        kWordClassify = Consts.TABLE_EN_WORD_CLASSIFY,
        kStore = Consts.TABLE_EN_STORE,
        /// <summary>
        /// The videogame members take the VIDEOGAMA spelling that the Consts names use.
        /// </summary>
        kVideogame = Consts.TABLE_VIDEOGAMA,
        kGameRelateV1 = Consts.TABLE_EN_GAME_RELATE_LV1,
        kVideogameHint = Consts.TABLE_VIDEOGAMA_HINT,
        kVideogameWsSort = Consts.TABLE_VIDEOGAMA_WS_SORT,
        kWsRelateH5 = Consts.TABLE_EN_WS_RELATE_H5,
        kPicbookLessons = Consts.TABLE_PICTURE_BOOK_LESSION_CONFIG,
        kPicbookCard = Consts.TABLE_PICTURE_BOOK_CARD_CONFIG,
        kPicturebookQuickgame = Consts.TABLE_PICTUREBOOK_QUICK_GAME,
        kWordContrast = Consts.TABLE_WORD_CONTRAST,
        kPicbookModuleConfig = Consts.TABLE_PICBOOK_MODULE_MAIN_CONFIG,
        kPicbookModuleCardConfig = Consts.TABLE_PICBOOK_MODULE_CARD_CONFIG,
        kPicturebookSubtitle = Consts.TABLE_PICBOOK_SUBTITLE,
        kVideogameReview = Consts.TABLE_VIDEO_GAME_REVIEW,
        kPicturebookAnswer = Consts.TABLE_PICBOOK_ANSWER,
        kPicturebookSentence = Consts.TABLE_PICBOOK_SENTENCE,
    }
}
