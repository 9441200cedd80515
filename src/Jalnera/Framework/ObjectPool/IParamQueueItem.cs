/*
 * Lets a queued parameter refer back to the IMethodParams that owns it.
 */
namespace Jalnera.Framework.ObjectPool
{
    /// <summary>
    /// 参数链中的一个参数，按加入顺序排在其所属IMethodParams的队列中。
    /// </summary>
    public interface IParamQueueItem
    {
        IMethodParams MethodParamsOwner { get; set; }
    }
}
