namespace Jalnera.Game
{
    /// <summary>
    /// 活动类型(activity_type)
    /// </summary>
    public enum ActivityType
    {
        /// <summary>
        /// 无活动类型
        /// </summary>
        Null = 0,
    }
}
