/*
 * Base for Unity components kept in a static registry under an integer cache name, one instance
 * per key, fetched with Get. Awake takes the key from mCacheName, which a subclass sets first or
 * in SetCacheName. It registers the first instance for a key, and for duplicates or when caching
 * is off it sets enabled to mEnableWhenUncache. OnDestroy calls Purge once and frees the key.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Components.Cores
{
    public abstract class ComponentSingletons : MonoBehaviour
    {
        /// <summary>
        /// Starts true, so CleanSingletons is a no-op until an Awake has run; the flag is set again
        /// after each cleanup.
        /// </summary>
        private static bool IsAppExited = true;

        /// <summary>
        /// 单例缓存。
        /// </summary>
        private static KeyValueList<int, Component> SingletonCompMap = new KeyValueList<int, Component>();

        /// <summary>
        /// 是否允许缓存，如果不允许，则开启一般模式。
        /// </summary>
        [SerializeField]
        private bool m_CanCache = true;
        /// <summary>
        /// 不缓存时的初始化开启状态
        /// </summary>
        protected bool mEnableWhenUncache;
        /// <summary>
        /// 是否已清理。
        /// </summary>
        protected bool mIsDisposed;
        /// <summary>
        /// 缓存索引ID。
        /// </summary>
        protected int mCacheName;

        /// <summary>
        /// 清理单例缓存。
        /// </summary>
        public static void CleanSingletons()
        {
            if (IsAppExited)
            {
                return;
            }
            
            IsAppExited = true;

            SingletonCompMap.Clear();
            SingletonCompMap.TrimExcess();
        }

        /// <summary>
        /// 按名称取缓存的单例Unity组件。
        /// </summary>
        /// <typeparam name="T">Unity组件类型。</typeparam>
        /// <param name="name">缓存对象的名称。</param>
        public static T Get<T>(int name) where T : Component
        {
            // A direct cast, so an entry of another type throws InvalidCastException.
            return (T)SingletonCompMap[name];
        }

        /// <summary>
        /// 组件实例初始化。
        /// </summary>
        protected virtual void Awake()
        {
            if (IsAppExited) { IsAppExited = false; }

            SetCacheName();

            // int.MaxValue, the value OnDestroy leaves behind, falls back to the GameObject's
            // instance ID.
            if (mCacheName == int.MaxValue)
            {
                mCacheName = gameObject.GetInstanceID();
            }

            // Since mEnableWhenUncache defaults to false, a duplicate is disabled unless the
            // subclass sets the flag.
            if (m_CanCache && !SingletonCompMap.IsContainsKey(mCacheName))
            {
                SingletonCompMap[mCacheName] = this;
            }
            else
            {
                enabled = mEnableWhenUncache;
            }
        }

        /// <summary>
        /// 设置缓存ID的函数。在需要预设缓存ID前，重载此方法定义ID硬编码。否则将通过实体ID作为缓存ID。
        /// </summary>
        protected virtual void SetCacheName()
        {
        }

        /// <summary>
        /// 设置是否允许缓存。
        /// </summary>
        /// <param name="value">是否允许缓存。</param>
        public void SetCahceable(bool value)
        {
            m_CanCache = value;
        }

        /// <summary>
        /// 实例销毁时。
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (mIsDisposed)
            {
                return;
            }

            Purge();

            // ReferenceEquals keeps a destroyed duplicate from evicting the instance that is
            // registered under the same key.
            if (SingletonCompMap.IsContainsKey(mCacheName) && ReferenceEquals(SingletonCompMap[mCacheName], this)) { SingletonCompMap.Remove(mCacheName); }
            mCacheName = int.MaxValue;
            mIsDisposed = true;
        }

        /// <summary>
        /// 清理资源。
        /// </summary>
        protected abstract void Purge();
    }
}
