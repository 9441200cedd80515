namespace Jalnera.Game
{
    /// <summary>
    /// 游戏自身发出的事件编号
    /// </summary>
    public static class EventID
    {
        /// <summary>
        /// 游戏自己关闭（返回按钮、单词卡不足或全部答完）
        /// </summary>
        public const int GameClose = 3218;
    }
}
