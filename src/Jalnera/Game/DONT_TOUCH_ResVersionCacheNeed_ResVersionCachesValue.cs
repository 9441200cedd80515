/*
 * Serializable snapshot of resource version data that PlayerLocalData reads from and writes to
 * JSON with JsonUtility. Init sets the given private key list and two empty lists. Clean empties
 * the lists after the value has been written out.
 */
using System.Collections.Generic;
using System;

namespace Jalnera.Game
{
    /// 资源版本信息,本地数据结构
    [Serializable]
    public class ResVersionCachesValue
    {
        public List<string> privResKeys;
        public List<VersionCache> versions;
        public List<VersionResName> resNames;

        public void Init(List<string> privResKeysRaw)
        {
            privResKeys = privResKeysRaw;
            versions = new List<VersionCache>();
            resNames = new List<VersionResName>();
        }

        /// <summary>
        /// Init must have run first, since Clean calls Clear and TrimExcess on both lists.
        /// </summary>
        public void Clean()
        {
            privResKeys = null;
            versions.Clear();
            resNames.Clear();
            versions.TrimExcess();
            resNames.TrimExcess();
        }
    }

    [Serializable]
    public class VersionCache
    {
        public string k;
        public string ver;
        public string appVer; // 兼容旧版资源
    }

    [Serializable]
    public class VersionResName
    {
        public string k;
        public string v;
    }
}
