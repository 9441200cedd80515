namespace Jalnera.Game
{
    /// <summary>
    /// 绘本选择页所用的通知名
    /// </summary>
    public static class NoticeNames
    {
        /// <summary>
        /// 绘本主页打开
        /// </summary>
        public const int ON_PICBOOK_PAGE_OPEN = Consts.NOTICE_GAME_PICBOOK_MAIN_OPEN;
        /// <summary>
        /// 主页面打开（绘本项复位）
        /// </summary>
        public const int OPEN_MAINST_PAGE = Consts.NOTICE_GAME_PICBOOK_CLICK_PICITEM;
        /// <summary>
        /// 点选了一本绘本（资源已加载）
        /// </summary>
        public const int ON_SELECT_PICBOOK = Consts.NOTICE_GAME_PICBOOK_OPEN_FINISH;
        /// <summary>
        /// 绘本项的点击动画播完，关闭选择面板进入绘本主页
        /// </summary>
        public const int ON_PICBOOK_SELECT_PANEL_CLOSE = Consts.NOTICE_GAME_SWITCH_PICBOOK;
        /// <summary>
        /// 从课时商店购买后返回（订阅状态改变）
        /// </summary>
        public const int PURCHASE_FROM_HOUR_STORE = Consts.NOTICE_CHANGE_SUBSCRIPT;
        /// <summary>
        /// 绘本主页的打开动画结束：绘本主页（PicbookMainPage）由此启用返回键，与课程中创建绘本的通知相同
        /// </summary>
        public const int BOOK_MASK_PLAY_RESET = Consts.NOTICE_GAME_CREATE_PICBOOK;
    }
}
