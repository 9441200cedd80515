namespace Jalnera.Game
{
    /// <summary>
    /// 系列 ID
    /// </summary>
    public interface ISeriesData
    {
        /// <summary>
        /// Header image.
        /// </summary>
        UnityEngine.Sprite Header { get; set; }

        /// <summary>
        /// Name of the series.
        /// </summary>
        string Name { get; set; }
    }
}
