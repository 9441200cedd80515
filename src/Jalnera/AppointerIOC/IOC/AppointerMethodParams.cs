/*
 * Pooled containers for the arguments of a named call in the Appointer IOC layer.
 * AppointerMethodParams keeps a first-in-first-out queue of IParamQueueItem values under a
 * MethodName. GetNextParam dequeues them one at a time, casts each to AppointerMethodParamItem<T>
 * to read Param, and returns that item to its pool. AppointerMethodParamItem<T> wraps one value
 * and joins an owner's queue through AddToQueue only while it has no owner. Readers must take the
 * parameters in the same order and with the same types in which they were queued.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.AppointerIOC.IOC
{
    public class AppointerMethodParamItem<T> : IParamQueueItem, IDispose, IPoolItem
    {
        /// <summary>
        /// Shared static slot that GetNextParam uses for its cast result. It is set and cleared
        /// within one call, so nothing is kept in it between calls.
        /// </summary>
        public static AppointerMethodParamItem<T> typeAsTemp;

        public T Param { get; private set; }
        public IMethodParams MethodParamsOwner { get; set; }

        public AppointerMethodParamItem()
        {
        }

        public AppointerMethodParamItem(ref T value)
        {
            Param = value;
        }

        /// <summary>
        /// Returns this so a value can be set on an item taken from the pool in the same
        /// expression.
        /// </summary>
        public AppointerMethodParamItem<T> Reinit(T value)
        {
            Param = value;
            return this;
        }

        public void Dispose()
        {
            Revert();
        }

        /// <summary>
        /// Clearing MethodParamsOwner lets a pooled item pass the null check in AddToQueue again
        /// and join a new owner.
        /// </summary>
        public void Revert()
        {
            Param = default(T);
            MethodParamsOwner = null;
        }

        public void Release()
        {
            Pooling<AppointerMethodParamItem<T>>.To(this);
        }

        /// <summary>
        /// Only the first add sets the owner and enqueues the item. Further calls do nothing until
        /// Revert clears the owner.
        /// </summary>
        public void AddToQueue(ref AppointerMethodParams owner)
        {
            if (MethodParamsOwner == null)
            {
                MethodParamsOwner = owner;
                MethodParamsOwner.Reinit(this);
            }
        }

        /// <summary>
        /// Joins the owner of an item that is already queued, so a chain of items ends up in one
        /// queue in call order.
        /// </summary>
        public void AddToQueue(ref IParamQueueItem item)
        {
            if (MethodParamsOwner == null)
            {
                MethodParamsOwner = item.MethodParamsOwner;
                MethodParamsOwner.Reinit(this);
            }
        }
    }

    public class AppointerMethodParams : IMethodParams, IPoolItem
    {
        public KeyValueList<string, AppointerMethodParams> Map { get; set; }
        public string MethodName { get; private set; }

        public bool HasEnoughParam => mParams != null && mParams.Count > 0;

        public int ParamsCount
        {
            get
            {
                if (mParams == null)
                {
                    return 0;
                }
                return mParams.Count;
            }
        }

        private IParamQueueItem mParamTemp;
        private Queue<IParamQueueItem> mParams;

        /// <summary>
        /// Any leftover items are reclaimed before the new values are enqueued, so the queue holds
        /// exactly these values in the given order. An empty array leaves the queue named but
        /// empty.
        /// </summary>
        public void Reinit(string id, params IParamQueueItem[] value)
        {
            MethodName = id;
            int len = value.Length;
            if (mParams == null)
            {
                mParams = new Queue<IParamQueueItem>(len);
            }
            else if (mParams.Count > 0)
            {
                Utils.Reclaim(ref mParams, true, false);
            }

            for (int i = 0; i < len; i++)
            {
                IParamQueueItem item = value[i];
                mParams.Enqueue(item);
            }
        }

        /// <summary>
        /// Appends to the queue without clearing it, creating the queue on first use.
        /// </summary>
        public void Reinit(IParamQueueItem value)
        {
            if (mParams == null)
            {
                mParams = new Queue<IParamQueueItem>();
            }
            mParams.Enqueue(value);
        }

        /// <summary>
        /// Does nothing unless Map is set. The entry is removed from Map by MethodName before the
        /// name is cleared, because the name is the removal key.
        /// </summary>
        public void Revert()
        {
            if (Map != null)
            {
                Map.Remove(MethodName);
                Utils.Reclaim(ref mParams, true, true);
                MethodName = string.Empty;
                mParamTemp = null;
                Map = null;
            }
        }

        /// <summary>
        /// hasUseableParam reflects the queue before the read. When it is false, default(T) is
        /// returned.
        /// </summary>
        public T GetNextParam<T>(ref bool hasUseableParam)
        {
            hasUseableParam = mParams != null && mParams.Count > 0;
            return GetNextParam<T>(default(T));
        }

        public T GetNextParam<T>(T defaultValue)
        {
            T result = default(T);
            if (HasEnoughParam)
            {
                // The item is dequeued even if the cast below fails. In that case the result stays
                // default(T), not defaultValue.
                mParamTemp = mParams.Dequeue();
                AppointerMethodParamItem<T>.typeAsTemp = mParamTemp as AppointerMethodParamItem<T>;
                if (AppointerMethodParamItem<T>.typeAsTemp != null)
                {
                    result = AppointerMethodParamItem<T>.typeAsTemp.Param;
                    // Param is copied out before Release sends the item back to the pool.
                    AppointerMethodParamItem<T>.typeAsTemp.Release();
                }
                AppointerMethodParamItem<T>.typeAsTemp = null;
                mParamTemp = null;
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        public void SetMethodID(string id)
        {
            MethodName = id;
        }
    }
}
