/*
 * The parts of the application that other code uses: start hooks, a reset, a disposed flag and the
 * host GameObject.
 */
using UnityEngine;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 应用入口，由Core持有。
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// 添加应用开始时调用的委托
        /// </summary>
        void AddStarted(System.Action onStarted);

        void ResetApplication();

        bool IsDisposed { get; }

        GameObject gameObject { get; }
    }
}
