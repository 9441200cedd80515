using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// Observes network state and can try to recover it.
    /// </summary>
    public interface INetStateCallbacker : IObserver, IDispose
    {
        /// <summary>
        /// 修复网络问题
        /// </summary>
        void TryFixNetError();

        /// <summary>
        /// 断开链接监听
        /// </summary>
        Action<INetErrorNotice> OnDisconnect { get; set; }

        /// <summary>
        /// 网络状态
        /// </summary>
        int NetStatu { get; }
    }
}
