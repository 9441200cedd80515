/*
 * Disposable operator that receives game proxy data by ref through SetData.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IDataOperater : IDispose
    {
        void SetData(ref IProxyGame proxy);
    }
}
