
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// HTTP请求通知，请求结束时回调成功或失败。
    /// </summary>
    public interface IHTTPNotice : ICommandParam, IPoolItem
    {
    }
}
