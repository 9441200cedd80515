namespace Jalnera.Game
{
    /// <summary>
    /// 游戏自身发出的事件编号
    /// </summary>
    public static class EventID
    {
        /// <summary>
        /// 单词卡游戏自己关闭（返回按钮、单词卡不足或全部答完）：游戏(GameFoundation)收到后由 GameInstanceManager.CloseGame 销毁，
        /// 回到进入游戏时隐藏的首页
        /// </summary>
        public const int GameClose = Consts.NOTICE_WORD_CARD_GAME;
    }
}
