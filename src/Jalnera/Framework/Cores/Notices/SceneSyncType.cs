/*
 * Sync has the value 0, so a field left unset holds Sync.
 */
namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// 场景加载方式：同步、异步，或退回上一个场景。
    /// </summary>
    public enum SceneSyncType
    {
        Sync,
        Async,
        Back
    }
}
