using Jalnera.Framework.Loaders;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 提交一个SimpleLoader加载任务的通知。
    /// </summary>
    public interface ISimpleLoaderTaskNotice : ICommandParam, IPoolItem
    {
    }
}
