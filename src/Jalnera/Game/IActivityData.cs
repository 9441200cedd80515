namespace Jalnera.Game
{
    /// <summary>
    /// Activity state. EndTime holds the countdown value and ActivityType is the activity id.
    /// </summary>
    public interface IActivityData
    {
        /// <summary>
        /// 倒计时
        /// </summary>
        int EndTime { get; set; }

        /// <summary>
        /// 活动id
        /// </summary>
        int ActivityType { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        bool IsLockdown { get; set; }

        /// <summary>
        /// 是否开放
        /// </summary>
        bool IsOpen { get; set; }
    }
}
