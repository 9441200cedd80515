/*
 * Pooled command parameter for loading progress, carrying the number of resources, a title and
 * whether to update it.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Commands
{
    /// <summary>
    /// 加载进度通知。
    /// </summary>
    public interface ILoadingNotice : ICommandParam, IPoolItem
    {
        bool IsUpdateTitle { get; set; }

        int ResTotalCount { get; set; }

        string LoadingTitle { get; set; }

        /// <summary>
        /// 被IOC处理后是否回收
        /// </summary>
        bool IsReleaseAfterAppoint { get; set; }
    }
}
