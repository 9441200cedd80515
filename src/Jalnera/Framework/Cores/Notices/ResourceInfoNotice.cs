/*
 * Notice that carries resource naming and version-cache details under the fixed Name -1026.
 * SetVersionToLocal fills the cache key, version, resource name and directory, sends the notice,
 * and immediately returns it to the pool, so the caller must not use it afterwards. appVersion is
 * not set there. Revert resets every string to empty and clears IsResetResInfoCache.
 */
using Jalnera.Framework.ObjectPool;


namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// Notice for Resource info  
    /// </summary>
    public class ResourceInfoNotice : Notice
    {
        public string resDir;
        public string resName;
        public string appVersion;
        public string versionWillCache;
        public string versionCacheKey;

        public void SetVersionToLocal(ref string versionCacheKeyValue,ref string versionCacheValue,
            ref string resNameValue,string resDirValue = "")
        {
            this.versionCacheKey = versionCacheKeyValue;
            this.versionWillCache = versionCacheValue;
            this.resName = resNameValue;
            this.resDir = resDirValue;
            this.Send(int.MaxValue, false);
            // Pooled straight after sending, so whatever handles the send must not keep this
            // instance.
            Pooling<ResourceInfoNotice>.To(this);
        }

        public override void Revert()
        {
            base.Revert();
            IsResetResInfoCache = false;
            appVersion = string.Empty;
            resDir = string.Empty;
            resName = string.Empty;
            versionWillCache = string.Empty;
            versionCacheKey = string.Empty;
        }

        public override int Name
        {
            get { return -1026; }
        }

        public bool IsResetResInfoCache { get; set; }
    }
}
