/*
 * Series player that is initialised with ISeriesData items, then started and stopped.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 系列播放器
    /// </summary>
    public interface ISeriesPlayer
    {
        void Init(ISeriesData[] data);

        void Play();

        void Stop();
    }

}
