using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 句式模块
    /// </summary>
    public interface ISubjectParam
    {
        /// <summary>
        /// 内容总项
        /// </summary>
        IQuestionParam[] Items { get; }

        /// <summary>
        /// 内容区域的高度
        /// </summary>
        float DefaultHeight { get; }

        /// <summary>
        /// 模块标题
        /// </summary>
        string BlockTitle { get; }

        /// <summary>
        /// 模块键
        /// </summary>
        string BlockKey { get; }

        /// <summary>
        /// Offset between items.
        /// </summary>
        Vector2 ItemOffset { get; }
    }
}
