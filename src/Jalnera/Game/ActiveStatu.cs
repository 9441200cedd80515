namespace Jalnera.Game
{
    /// <summary>
    /// 活动状态(status)
    /// </summary>
    public enum ActiveStatu
    {
        Open = 1,
    }
}
