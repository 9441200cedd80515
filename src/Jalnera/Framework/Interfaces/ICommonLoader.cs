/*
 * Loader contract: AddABUpdate queues an asset bundle by name with a dynamic-load name and start
 * and always-load flags, and LoadedABNames lists the loaded bundle names.
 */
using System.Collections.Generic;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 通用资源加载器：按AB包名添加加载项，加载完后提供已加载的AB包名称。
    /// </summary>
    public interface ICommonLoader : IDispose
    {
        /// <summary>
        /// 加载完成后是否自动释放
        /// </summary>
        bool IsAutoRelease { get; set; }

        List<string> LoadedABNames { get; }

        void AddABUpdate(string abName, string dynamicLoadName, bool isStartLoad = false, bool isLoadAlway = false);
    }
}
