namespace Jalnera.Game
{
    /// <summary>
    /// 方向
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Top-to-bottom layout.
        /// </summary>
        Vertical,
        Horizontal
    }
}
