/*
 * Serializable version record for one resource, plus a factory that builds a record for a resource
 * the server reports and adds it to a config. Records made by the factory are never marked deleted
 * or bundled, and their local key is the resource directory.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 客户端记录的一个资源的版本（随包的记录在 ResVersionConfig 里，新资源运行时加入）
    /// </summary>
    [System.Serializable]
    public class ResVersion
    {
        public string resource_name;
        /// <summary>
        /// 资源的相对路径
        /// </summary>
        public string dir;
        public string version_code;
        /// <summary>
        /// 记录该版本时的应用版本
        /// </summary>
        public string appVersionCode;
        /// <summary>
        /// 已删除的资源
        /// </summary>
        public bool isDelete;
        /// <summary>
        /// 资源随包带着（可直接从包里加载）
        /// </summary>
        public bool isAutoLoadUpdate;
        /// <summary>
        /// 本地记录用的键（资源的相对路径）
        /// </summary>
        [System.NonSerialized]
        public string localKey;

        /// <summary>
        /// 为服务器上新出现的资源建一条记录并加入配置；它不随包，需要下载
        /// </summary>
        public static ResVersion GetNewResVersion(ref IResVersionInfo info, ref ResVersionConfig config)
        {
            ResVersion version = new ResVersion
            {
                resource_name = info.ResourceName,
                dir = info.ResourceDir,
                version_code = info.VersionCode,
                appVersionCode = info.AppVersion,
                isDelete = false,
                isAutoLoadUpdate = false,
                localKey = info.ResourceDir,
            };
            // With a null config the record is still built and returned; it is just not stored.
            if (config != null)
            {
                config.AddVersion(version);
            }
            return version;
        }
    }
}
