namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// 通知名：启动页、学习报告、儿歌等页面所用的通知编号（有同义 Consts 时取其值）
    /// </summary>
    public static class NoticeName
    {
        /// <summary>
        /// 引导准备打开（带 GuideNotice），学习报告后的复习课引导
        /// </summary>
        public const int REVIEW_LESSON_GUIDE = Consts.NOTICE_PREPARE_OPEN_GUIDE;
        /// <summary>
        /// 切换游戏开始页面（带字符串）
        /// </summary>
        public const int ChangeGameStartPage = Consts.CHANGE_GAME_START_PAGE;
        /// <summary>
        /// 退出登录
        /// </summary>
        public const int QuitLogin = Consts.NOTICE_QUIT_LOGIN;
        /// <summary>
        /// 转入下一步的数据获取成功
        /// </summary>
        public const int NEXT_STEP = Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE;
        /// <summary>
        /// 每收到一个关卡步骤的数据发出一次
        /// </summary>
        public const int AllGameStepDataRECIVED = Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE;
        /// <summary>
        /// 歌词开始播放
        /// </summary>
        public const int ReadShowPlayer = Consts.NOTICE_CHILDREN_SONG_PLAY_LYRICS;
        /// <summary>
        /// 游戏开始按钮点击完成
        /// </summary>
        public const int GAME_START = Consts.NOTICE_GAME_START;
        /// <summary>
        /// 获取课程信息
        /// </summary>
        public const int GET_LESSON_INFO = Consts.NOTICE_GET_LESSON_INFO;
        /// <summary>
        /// 获取孩子的奖励数
        /// </summary>
        public const int GET_CHILDREN_REWARD_COUNT = Consts.NOTICE_GET_CHILD_REWARD;
        /// <summary>
        /// 启动加载完成，可显示开始按钮
        /// </summary>
        public const int GAMESTART_COMPLETED = 2154;
        /// <summary>
        /// 显示加载进度条
        /// </summary>
        public const int SHOW_LOADING_PROGRESS_BAR = 2155;
        /// <summary>
        /// 隐藏加载进度条
        /// </summary>
        public const int HIDE_LOADING_PROGRESS_BAR = 2156;
        /// <summary>
        /// 游戏开始时设置忽略点击的节点（带 Transform）
        /// </summary>
        public const int SetIgnoreOnGameStart = 2157;
        /// <summary>
        /// 镜头动画结束，切换场景
        /// </summary>
        public const int LoadOtherScene = 2158;
    }
}
