/*
 * Holds one entry of the server's resource list, filled field by field from JSON, and exposes it
 * through read-only IResVersionInfo properties; only IsNeedDynamicUpdate is set later by the
 * client.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 服务器资源清单中的一项（由 JsonUtility 从资源版本列表读出）
    /// </summary>
    [System.Serializable]
    public class ResVersionInfo : IResVersionInfo
    {
        /// <summary>
        /// JsonUtility matches public fields to JSON keys by exact name, so these lowercase names
        /// must stay spelled as the keys are.
        /// </summary>
        public string resource_name;
        /// <summary>
        /// 相对路径，如 "AB_Res/res/xxx/xxx.ab"
        /// </summary>
        public string resource_dir;
        public string resource_url;
        public string version_code;
        public string app_version;
        /// <summary>
        /// 1 为自动更新（进入时下载），否则用到时再下载
        /// </summary>
        public int is_auto_update;
        /// <summary>
        /// 是否为配置文件（不在 "AB_Res/res/" 下），由客户端判断后写入
        /// </summary>
        public bool isConfig;

        public string ResourceName { get { return resource_name; } }
        public string ResourceDir { get { return resource_dir; } }
        public string ResourceURL { get { return resource_url; } }
        public string VersionCode { get { return version_code; } }
        public string AppVersion { get { return app_version; } }

        /// <summary>
        /// Any value other than exactly 1 reads as false, including the 0 left when the key is
        /// absent.
        /// </summary>
        public bool IsAutoUpdate { get { return is_auto_update == 1; } }
        public bool IsConfigFile { get { return isConfig; } }
        /// <summary>
        /// This is an auto-property, so JsonUtility never fills it, and it starts false for every
        /// parsed entry.
        /// </summary>
        public bool IsNeedDynamicUpdate { get; set; }
    }
}
