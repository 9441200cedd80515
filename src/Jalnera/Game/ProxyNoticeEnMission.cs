namespace Jalnera.Game
{
    /// <summary>
    /// 课程代理（ProxyEnMissions）通知其观察者的通知名
    /// </summary>
    public enum ProxyNoticeEnMission
    {
        /// <summary>
        /// 推荐课更新
        /// </summary>
        RECOMMEND_LESSON = Consts.PROXY_NOTICE_UPDATE_RECOMMEND_LESSON,
        /// <summary>
        /// 课程进度更新
        /// </summary>
        PROCESS_UPDATE = Consts.PROXY_NOTICE_UPDATE_COURSE_PRGRESS,
        /// <summary>
        /// 孩子的学习报告更新
        /// </summary>
        CHILD_LESSON_REPORT = Consts.NOTICE_CHILD_REPORT_UPDATED,
    }
}
