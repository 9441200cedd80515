namespace Jalnera.Game
{
    /// <summary>
    /// 应用版本检查的返回（v1/Version/getAppVersionIsUpdate）
    /// </summary>
    [System.Serializable]
    public class GetAppVersionUpdate
    {
        /// <summary>
        /// 是否有新版本
        /// </summary>
        public bool is_update;

        /// <summary>
        /// "1" 为强制升级
        /// </summary>
        public string force_upgrade;

        /// <summary>
        /// 服务器上最新的应用版本号
        /// </summary>
        public string version_code;

        /// <summary>
        /// 新版本应用的下载地址
        /// </summary>
        public string resource_url;
    }
}
