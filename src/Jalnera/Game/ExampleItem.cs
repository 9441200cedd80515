using System;

namespace Jalnera.Game
{
    /// <summary>
    /// A message list entry. Completion is a delegate and is not serialized, so it must be set
    /// again after deserialization.
    /// </summary>
    [Serializable]
    public struct ExampleItem
    {
        /// <summary>
        /// 列表项 ID
        /// </summary>
        public string ID;

        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageType Type;

        /// <summary>
        /// 复制码
        /// </summary>
        public string CopyCode;

        /// <summary>
        /// 内容
        /// </summary>
        public string Content;

        /// <summary>
        /// 奖励类型
        /// </summary>
        public int RewardType;

        /// <summary>
        /// 奖励数量
        /// </summary>
        public int RewardCount;

        /// <summary>
        /// 用于回填
        /// </summary>
        public Action<string, string> Completion;
    }
}
