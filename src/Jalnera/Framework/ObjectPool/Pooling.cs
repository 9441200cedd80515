/*
 * Keeps one static pool per closed type T, registered with AllPools so that ResetAllPooling clears
 * it. Free objects sit on a stack mirrored by a reference-identity set used for duplicate checks.
 * Objects handed out are remembered weakly so CheckAndRevert can tell whether an object is still
 * out from this pool. mLock is held only around the shared collections; creation, reverters and
 * Revert run outside it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.ObjectPool
{
    /// <summary>
    /// 每个类型一个对象池。From取出（池空时新建），To还回并调用IPoolItem.Revert。
    /// AllPools.ResetAllPooling清空所有池。
    /// </summary>
    public class Pooling<T> : IResolvablePoolingCommon
    {
        /// <summary>
        /// Each closed generic type has its own instance, free stack and tables.
        /// </summary>
        private static readonly Pooling<T> sInstance = new Pooling<T>();
        private readonly Stack<T> mFree = new Stack<T>();
        /// <summary>
        /// Reference equality, so objects that override Equals or GetHashCode are still told apart
        /// by identity.
        /// </summary>
        private readonly HashSet<object> mFreeSet = new HashSet<object>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Objects handed out by From and not yet returned; weak, so a never-returned object is
        /// still collected.
        /// </summary>
        private ConditionalWeakTable<object, object> mIssued = new ConditionalWeakTable<object, object>();
        /// <summary>
        /// Guards mFree, mFreeSet and mIssued together.
        /// </summary>
        private readonly object mLock = new object();

        /// <summary>
        /// Runs once per T before sInstance is first used, and registers Clear with AllPools.
        /// </summary>
        static Pooling()
        {
            AllPools.AddReset(sInstance.Clear);
        }

        public static Pooling<T> Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// 取出一个对象；池空时用creater创建，creater为null时用无参构造函数创建
        /// </summary>
        public static T From(Func<T> creater = null)
        {
            return sInstance.Take(creater);
        }

        /// <summary>
        /// 还回对象：先调用reverter（为null时调用IPoolItem.Revert），再放回池中。null和已在池中的对象被忽略
        /// </summary>
        public static void To(T target, Action<T> reverter = null)
        {
            sInstance.Put(target, reverter);
        }

        /// <summary>
        /// 对象是从本池取出且还未还回时，把它还回并返回true；否则什么也不做，返回false
        /// </summary>
        public static bool CheckAndRevert(T target)
        {
            if (target == null)
            {
                return false;
            }
            // The stored value is unused; only the key's presence matters.
            object marker;
            lock (sInstance.mLock)
            {
                if (!sInstance.mIssued.TryGetValue(target, out marker))
                {
                    return false;
                }
            }
            // Put runs outside the lock and removes the object from mIssued before reverting it.
            sInstance.Put(target, null);
            return true;
        }

        private T Take(Func<T> creater)
        {
            T item = default(T);
            bool has = false;
            lock (mLock)
            {
                // The pop and the set removal happen under one lock so the stack and the set stay
                // in step.
                if (mFree.Count > 0)
                {
                    item = mFree.Pop();
                    mFreeSet.Remove(item);
                    has = true;
                }
            }
            if (!has)
            {
                // Activator with nonPublic true can also call a private parameterless constructor.
                // Creation runs outside the lock.
                item = creater != null ? creater() : (T)Activator.CreateInstance(typeof(T), true);
            }
            // A null result, such as a creater returning null, is not recorded as issued.
            if (item != null)
            {
                lock (mLock)
                {
                    // AddOrUpdate accepts an object that is already present instead of throwing.
                    mIssued.AddOrUpdate(item, this);
                }
            }
            return item;
        }

        private void Put(T target, Action<T> reverter)
        {
            if (target == null)
            {
                return;
            }
            lock (mLock)
            {
                // Removed from the issued table before Revert runs, so a Revert that disposes and
                // calls CheckAndRevert again does not return the object twice.
                mIssued.Remove(target);
                // An object that is already free is ignored, so returning it twice neither reverts
                // it again nor pushes a duplicate.
                if (mFreeSet.Contains(target))
                {
                    return;
                }
            }
            // A supplied reverter replaces Revert entirely; IPoolItem.Revert is not called as
            // well.
            if (reverter != null)
            {
                reverter(target);
            }
            else
            {
                var poolItem = target as IPoolItem;
                if (poolItem != null)
                {
                    poolItem.Revert();
                }
            }
            lock (mLock)
            {
                // Checked again because another thread may have returned the same object while
                // Revert ran without the lock.
                if (mFreeSet.Add(target))
                {
                    mFree.Push(target);
                }
            }
        }

        /// <summary>
        /// 丢弃池中所有对象
        /// </summary>
        public void Clear()
        {
            lock (mLock)
            {
                mFree.Clear();
                mFreeSet.Clear();
                // The table is replaced, so objects handed out before Clear are no longer
                // recognised by CheckAndRevert.
                mIssued = new ConditionalWeakTable<object, object>();
            }
        }

        public object GetInstance()
        {
            // Untyped entry point for IResolvablePoolingCommon. It passes no creater, so an empty
            // pool falls back to Activator.
            return Take(null);
        }

        public void ToPooling(ref IPoolItem item)
        {
            // Objects of another type are ignored, and the ref argument is never changed.
            if (item is T)
            {
                Put((T)item, null);
            }
        }
    }
}
