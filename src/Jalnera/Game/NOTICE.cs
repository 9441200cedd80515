/*
 * Each member's value equals the Consts notice id it names, so casting a member to int gives the
 * id listeners subscribe with.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 首页课程卡片监听的通知名
    /// </summary>
    public enum NOTICE
    {
        LOGIN_FINISH = Consts.NOTICE_LOGIN_SUCCEED,
        QUIT_LOGIN = Consts.NOTICE_QUIT_LOGIN,
        EVALUATION_FINISH = Consts.NOTICE_EVALUATED,
        ON_LESSON_FINISH = Consts.NOTICE_LESSON_FINISH,
        UPDATE_COURSE_ITEM_RENDERER = Consts.NOTICE_UPDATE_MAINEST_COURSE_ITEM,
        /// <summary>
        /// 推荐课数据同步（ProfileProxy 通知其观察者）
        /// </summary>
        UPDATE_RECOMMEND_DATA = Consts.PROXY_NOTICE_SYNC_RECOMEND_DATA,
    }
}
