/*
 * Reset hook that Pooling<T> calls on return when no reverter is supplied.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 对象池元素：回池时由对象池调用Revert，把对象恢复到可复用的初始状态。
    /// </summary>
    public interface IPoolItem
    {
        void Revert();
    }
}
