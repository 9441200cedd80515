using Jalnera.Framework.Interfaces;
using Jalnera.Game;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// Receives server data through a proxy; the notice name defaults to int.MaxValue, which acts
    /// as the "no specific notice" value.
    /// </summary>
    public interface IGameServerResult
    {
        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <param name="proxy">Proxy.</param>
        /// <typeparam name="T">需要实现 IProxy 接口.</typeparam>
        void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue) where T : IProxy;
    }
}
