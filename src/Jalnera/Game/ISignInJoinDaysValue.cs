namespace Jalnera.Game
{
    /// <summary>
    /// 加入天数
    /// </summary>
    public interface ISignInJoinDaysValue
    {
        /// <summary>
        /// Gets a value the join days.
        /// </summary>
        /// <value>The join days.</value>
        int JoinDays { get; }
    }
}
