namespace Jalnera.Game
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class ConstManager
    {
        /// <summary>
        /// 游戏对象池的编号
        /// </summary>
        public static class GameConst
        {
            public const int CardFlip = 304;
        }
    }
}
