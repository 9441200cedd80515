/*
 * Asset that holds the version records and the lists used during resource checks. Lookups go
 * through the records by resource name and return the first match. AddVersion keeps names unique,
 * and SyncDynamicLoadTestSample marks the listed samples as not bundled so they are downloaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 随包资源的版本表（资源文件），运行时也记下新出现的资源
    /// </summary>
    public class ResVersionConfig : ScriptableObject
    {
        [SerializeField]
        private List<ResVersion> m_Versions = new List<ResVersion>();

        /// <summary>
        /// 测试动态下载时当作不随包的资源名
        /// </summary>
        [SerializeField]
        private List<string> m_DynamicLoadTestSamples = new List<string>();

        /// <summary>
        /// 要跳过的资源路径（不比较、不下载）
        /// </summary>
        public List<string> deleteVersions = new List<string>();

        /// <summary>
        /// 视频文件不自动下载
        /// </summary>
        public static bool IsVideoFile(ref string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string lower = path.ToLowerInvariant();
            // The suffix check ignores case: "Intro.MP4" counts as a video and "clip.mp4.bak" does
            // not. A null or empty path is never a video.
            return lower.EndsWith(".mp4") || lower.EndsWith(".mov");
        }

        /// <summary>
        /// 按资源名取版本记录，没有时为 null
        /// </summary>
        public void RefVersionInfo(ref string resName, out ResVersion version)
        {
            version = null;
            for (int i = 0; i < m_Versions.Count; i++)
            {
                // Null entries in the serialized list are skipped. A null name matches only
                // records whose name is also null.
                if (m_Versions[i] != null && m_Versions[i].resource_name == resName)
                {
                    version = m_Versions[i];
                    return;
                }
            }
        }

        /// <summary>
        /// 加入一条记录，同名的记录被替换
        /// </summary>
        public void AddVersion(ResVersion version)
        {
            ResVersion old;
            string name = version.resource_name;
            RefVersionInfo(ref name, out old);
            if (old != null)
            {
                // Only the first record with the same name is removed, and the new record goes to
                // the end, so replacing a record changes the order.
                m_Versions.Remove(old);
            }
            m_Versions.Add(version);
        }

        /// <summary>
        /// 把测试样本标为不随包，使它们走动态下载
        /// </summary>
        public void SyncDynamicLoadTestSample()
        {
            for (int i = 0; i < m_DynamicLoadTestSamples.Count; i++)
            {
                string name = m_DynamicLoadTestSamples[i];
                ResVersion version;
                RefVersionInfo(ref name, out version);
                if (version != null)
                {
                    // Sample names with no record are ignored. The change is made to the asset's
                    // records in memory.
                    version.isAutoLoadUpdate = false;
                }
            }
        }
    }
}
