/*
 * Tracks private resources: check one, add one by reference, remove by version key, and read a
 * resource's app version with an out status.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 本地保存的资源记录：哪些资源已下载到私有目录及其对应的应用版本。
    /// </summary>
    public interface IPrefabData
    {
        bool HasPrivRes(string res);

        void AddResToPriv(ref string res);

        int RemovePrivRes(string versionPrivKey);

        string GetAppVersionForRes(string versionCacheKey, out int statu);
    }
}
