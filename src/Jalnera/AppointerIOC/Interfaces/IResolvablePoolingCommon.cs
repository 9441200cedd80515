using Jalnera.Framework.Interfaces;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// The untyped face of a pool (Pooling&lt;T&gt;.Instance) that a resolvable takes its
    /// instances from and IOCManager.Store gives them back to.
    /// </summary>
    public interface IResolvablePoolingCommon
    {
        object GetInstance();

        void ToPooling(ref IPoolItem item);
    }
}
