using System.Collections.Generic;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// Tracks the current and previous UI names for topic transitions.
    /// </summary>
    public interface ITopicViewsChecker
    {
        /// <summary>
        /// 从当前UI名称的后退，将当前UI名称清空，前一个UI名称添加到当前UI上
        /// </summary>
        void Back();

        /// <summary>
        /// 前一个UI名称清空
        /// </summary>
        void ResetPrev();

        /// <summary>
        /// 更新切换的UI名称和转场标记
        /// </summary>
        /// <param name="targetUI"></param>
        void Update(string targetUI);

        /// <summary>
        /// 目标UI与校验列表映射
        /// </summary>
        KeyValueList<string, List<ITopicTansferItem>> Mapper { get; set; }
    }
}
