namespace Jalnera.Game
{
    /// <summary>
    /// 消息类型：消息列表项所带的内容种类
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 纯文字消息
        /// </summary>
        Text,

        /// <summary>
        /// 带复制码的消息
        /// </summary>
        CopyCode,

        /// <summary>
        /// 带奖励的消息
        /// </summary>
        Reward,
    }
}
