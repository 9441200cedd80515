namespace Jalnera.Statistic
{
    /// <summary>
    /// Sends the statistics of one event; released with its event's info.
    /// </summary>
    public interface IStatisticEventExecuter : Jalnera.Framework.Interfaces.IDispose
    {
    }
}
