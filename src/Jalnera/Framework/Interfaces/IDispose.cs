/*
 * Single-method release contract shared by states, state machines, commands and loaders.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 可释放接口：释放后对象不再使用。
    /// </summary>
    public interface IDispose
    {
        void Dispose();
    }
}
