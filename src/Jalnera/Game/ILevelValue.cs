namespace Jalnera.Game
{
    /// <summary>
    /// 等级接口
    /// </summary>
    public interface ILevelValue
    {
        /// <summary>
        /// Current level.
        /// </summary>
        int Level { get; set; }
    }
}
