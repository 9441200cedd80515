/*
 * Holds the success and failure callbacks that AssetsLoader invokes with itself. It is a pool
 * item: Revert and Dispose both clear the callbacks, so a reused instance keeps no earlier
 * handlers.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 资源加载响应器
    /// </summary>
    public class AssetsLoaderResponder : IDispose,IPoolItem
    {
        public Action<AssetsLoader> Successed;

        public Action<AssetsLoader> Failed;
        public AssetsLoaderResponder()
        {
        }

        public AssetsLoaderResponder( Action<AssetsLoader> onSuccess = null, Action<AssetsLoader> onFail = null )
        {
            Reinit( onSuccess, onFail );
        }

        /// <summary>
        /// Both fields are overwritten; a null argument leaves that outcome without a handler.
        /// </summary>
        public void Reinit( Action<AssetsLoader> onSuccess = null, Action<AssetsLoader> onFail = null )
        {
            Failed = onFail;
            Successed = onSuccess;
        }

        private void Clean()
        {
            Failed = null;
            Successed = null;
        }

        public void Dispose()
        {
            Clean();
        }

        public void Revert()
        {
            Clean();
        }
    }
}
