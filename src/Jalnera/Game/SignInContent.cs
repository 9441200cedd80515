using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到页面的一段对话内容，以名称查找
    /// </summary>
    [Serializable]
    public struct SignInContent
    {
        /// <summary>
        /// 内容名称
        /// </summary>
        public string ContentName;
        /// <summary>
        /// 内容文字
        /// </summary>
        public string Content;
    }
}
