namespace Jalnera.Game
{
    /// <summary>
    /// 微信分享的目标场景（数值与微信 SDK 的场景值一致）
    /// </summary>
    public enum ShareType
    {
        /// <summary>
        /// 分享给好友（会话）
        /// </summary>
        SceneSession = 0,
        /// <summary>
        /// 分享到朋友圈
        /// </summary>
        SceneTimeline = 1,
    }
}
