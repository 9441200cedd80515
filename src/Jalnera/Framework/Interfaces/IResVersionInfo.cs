/*
 * Read-only description of one resource: its name, relative directory, URL, version code and app
 * version, plus auto-update and config-file flags. Only IsNeedDynamicUpdate has a setter.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 一个资源的版本信息。
    /// </summary>
    public interface IResVersionInfo
    {
        string ResourceName { get; }

        /// <summary>
        /// 资源的相对路径
        /// </summary>
        string ResourceDir { get; }

        string ResourceURL { get; }

        string VersionCode { get; }

        string AppVersion { get; }

        bool IsAutoUpdate { get; }

        bool IsConfigFile { get; }

        /// <summary>
        /// 是否需要动态下载更新
        /// </summary>
        bool IsNeedDynamicUpdate { get; set; }
    }
}
