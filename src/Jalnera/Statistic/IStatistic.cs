namespace Jalnera.Statistic
{
    /// <summary>
    /// One statistic of the statistics config, kept under its key and sent when its notice comes.
    /// </summary>
    public interface IStatistic
    {
        string StatisticKey { get; }

        void SetStatisticKey(string key);

        void OnSendStatisticEvent();
    }
}
