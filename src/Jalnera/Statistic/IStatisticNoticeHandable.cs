namespace Jalnera.Statistic
{
    /// <summary>
    /// A statistic that listens for its own notice.
    /// </summary>
    public interface IStatisticNoticeHandable
    {
        void SetAndAddNoticeHandler(int name);
    }
}
