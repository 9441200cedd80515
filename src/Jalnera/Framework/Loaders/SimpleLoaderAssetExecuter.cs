/*
 * A queue unit of size one that only carries an AssetDef. Its Commit does nothing, so the queue
 * advances only when other code calls QueueNext. Dispose clears the asset and the queue callbacks,
 * and later calls are no-ops.
 */
using Jalnera.Applications.Data;
using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Framework.Loaders
{
    public class SimpleLoaderAssetExecuter : IQueueExecuter
    {
        private bool mIsDispose = false;

        public SimpleLoaderAssetExecuter( AssetDef def )
        {
            Asset = def;
        }

        public virtual void Dispose()
        {
            // The flag makes Dispose run its clearing once.
            if ( mIsDispose ) return;

            Asset = null;
            mIsDispose = true;

            OnNextUnit = null;
            OnUnitExecuted = null;
            OnUnitCompleted = null;
        }

        public virtual void Commit()
        {

        }

        /// <summary>
        /// A missing OnNextUnit makes this a no-op.
        /// </summary>
        public void QueueNext()
        {
            if(OnNextUnit != null)
            {
                OnNextUnit( this );
            }
        }

        public int QueueSize
        {
            get
            {
                return 1;
            }
        }

        public AssetDef Asset
        {
            get;
            private set;
        }

        public Action ActionUnit { get;
            set; }
        public MethodElement MethodUnit { get;
            set; }
        public QueueNextUnit OnNextUnit { get;
            set; }
        public QueueUnitCompleted OnUnitCompleted { get;
            set; }
        public QueueUnitExecuted OnUnitExecuted { get;
            set; }
    }
}
