/*
 * Keeps data proxies keyed by int name and creates missing ones on demand through reflection. Both
 * getters fall back to CreateProxy, which needs a concrete type with a public parameterless
 * constructor. The named lookup stores a new proxy under the requested name; the type-only lookup
 * stores it under the proxy's own Name. RemoveDataProxy matches by reference, and Dispose empties
 * the list before disposing each proxy.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// 数据代理管理：以名称保存数据代理。GetDataProxy取不到且T是可创建的类时，创建一个并以该名称保存。
    /// </summary>
    public class DataManager : Singletons<DataManager>
    {
        /// <summary>
        /// Keys and Values share indices; RemoveDataProxy relies on this to find a key from a
        /// value's position.
        /// </summary>
        private readonly KeyValueList<int, IProxy> mProxies = new KeyValueList<int, IProxy>();

        public T GetDataProxy<T>(int name) where T : IProxy
        {
            IProxy proxy = mProxies.GetValue(name);
            if (proxy == null)
            {
                proxy = CreateProxy<T>();
                if (proxy == null)
                {
                    return default(T);
                }
                mProxies.Put(name, proxy);
            }
            // A proxy already stored under this name but of another type yields default(T) and
            // stays in place. For example, if name 5 holds a different proxy class, asking for T
            // returns null and nothing is replaced.
            return proxy is T ? (T)proxy : default(T);
        }

        /// <summary>
        /// 按类型取代理：第一个是T的代理；没有且T是可创建的类时，创建一个并以它的Name保存
        /// </summary>
        public T GetDataProxy<T>() where T : IProxy
        {
            var proxies = mProxies.Values;
            for (int i = 0; i < proxies.Count; i++)
            {
                if (proxies[i] is T)
                {
                    return (T)proxies[i];
                }
            }
            // Reached when no stored proxy is a T. If T cannot be created, AddDataProxy ignores
            // the null and default(T) is returned.
            IProxy proxy = CreateProxy<T>();
            AddDataProxy(proxy);
            return proxy is T ? (T)proxy : default(T);
        }

        /// <summary>
        /// T不能创建（接口、抽象类或没有无参构造函数）时返回null
        /// </summary>
        private static IProxy CreateProxy<T>() where T : IProxy
        {
            Type type = typeof(T);
            // GetConstructor(Type.EmptyTypes) finds only public parameterless constructors, so a
            // type with only a private one also yields null.
            if (type.IsInterface || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            return (IProxy)Activator.CreateInstance(type);
        }

        /// <summary>
        /// 以代理的Name保存，已有同名代理时替换
        /// </summary>
        public void AddDataProxy(IProxy proxy)
        {
            if (proxy != null)
            {
                mProxies.Put(proxy.Name, proxy);
            }
        }

        /// <summary>
        /// 移除代理（按引用查找，因为Dispose后代理的Name已改变）
        /// </summary>
        public void RemoveDataProxy(IProxy proxy)
        {
            if (proxy == null)
            {
                return;
            }
            int index = mProxies.Values.IndexOf(proxy);
            if (index >= 0)
            {
                // The key at the same index as the matching value is the one removed.
                mProxies.Remove(mProxies.Keys[index]);
            }
        }

        /// <summary>
        /// 释放所有代理
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Snapshot, then clear, so a proxy whose Dispose calls back into this manager cannot
            // change the list while it is walked.
            var proxies = mProxies.Values.ToArray();
            mProxies.Clear();
            for (int i = 0; i < proxies.Length; i++)
            {
                proxies[i].Dispose();
            }
        }
    }
}
