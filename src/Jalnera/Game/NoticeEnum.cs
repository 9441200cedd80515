namespace Jalnera.Game
{
    /// <summary>
    /// 通知名：儿歌、复习课等流程所用的通知编号（取 Consts 中同义的编号）以及通知别名
    /// </summary>
    public static class NoticeEnum
    {
        /// <summary>
        /// 通用通知的别名
        /// </summary>
        public const string NOTICE = "Notice";

        /// <summary>
        /// 游戏部分结束（落幕）
        /// </summary>
        public const int OnGameCurtainEnd = Consts.NOTICE_GAME_NORMAL_FINISH;
        /// <summary>
        /// 开始肖像镜头动画
        /// </summary>
        public const int START_SHOT = Consts.NOTICE_CHILDREN_SONG_START_ADMIRE_SHOT;
        /// <summary>
        /// 开始前奏动画
        /// </summary>
        public const int STARTANIMATIONPLAY = Consts.NOTICE_CHILDREN_SONG_ADMIRE_PRELUSION_INIT;
        /// <summary>
        /// 关闭儿歌菜单
        /// </summary>
        public const int CLOSE_SONG_MENU = Consts.NOTICE_CHILDREN_SONG_MENU_CLOSE;
        /// <summary>
        /// 学习方式过渡结束进入下一步
        /// </summary>
        public const int STUDYWAY_NEXTSTEP = Consts.NOTICE_STUDY_WAY_NEXT;
        /// <summary>
        /// 背景人物动画播完
        /// </summary>
        public const int SKELETON_PLAY_END = Consts.NOTICE_CURRENT_SHOT_ANIMAITION_END;
        /// <summary>
        /// 肖像动画片段加载就绪
        /// </summary>
        public const int SHOT_LOAD_READY = Consts.NOTICE_SHOT_READY;
        /// <summary>
        /// 转入下一步的数据获取成功
        /// </summary>
        public const int ENINTERFACE_NEWNEXTSTEP = Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE;
        /// <summary>
        /// 同 ENINTERFACE_NEWNEXTSTEP
        /// </summary>
        public const int OnGetNextStep = Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE;
        /// <summary>
        /// 重置肖像镜头动画
        /// </summary>
        public const int RESTRT = Consts.NOTICE_RESET_SHOT_ANIMATION;
        /// <summary>
        /// 流程结束后销毁所创建的对象
        /// </summary>
        public const int DelayedDestruction = Consts.NOTICE_MISSION_DESTROY;
        /// <summary>
        /// 复习游戏的答题结果（bool）
        /// </summary>
        public const int ReviewGame_GetResult = Consts.NOTICE_VIDEO_GAME_RESULT;
        /// <summary>
        /// 自定义小动画清除
        /// </summary>
        public const int CUSTOM_SHOT_ONLY_PLAY_END = 2151;

        /// <summary>
        /// 星星控制器
        /// </summary>
        public const int BigModulStarControl = 122;
        /// <summary>
        /// 星星控制器的加星命令
        /// </summary>
        public const int AddStar = 1054;
    }
}
