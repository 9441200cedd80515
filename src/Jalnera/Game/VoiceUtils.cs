namespace Jalnera.Game
{
    /// <summary>
    /// 游戏音效
    /// </summary>
    public static class VoiceUtils
    {
        /// <summary>
        /// 游戏音效名（以枚举名作为音效名）
        /// </summary>
        public enum VoiceKey
        {
            game_0_cards_turnaround,
        }
    }
}
