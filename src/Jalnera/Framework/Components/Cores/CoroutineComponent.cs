/*
 * Starts coroutines on a registered component and lets them be stopped by handle or by a string
 * name. Named coroutines are tracked in three static lists kept aligned by index: names, Coroutine
 * handles and pooled CoroutineItem records. Every add or removal must touch all three lists at the
 * same index. The lists are shared by all instances, and sInstanceCount decides when the last
 * instance returns the records to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Components.Cores
{
    public class CoroutineComponent : ComponentSingletons
    {
        /// <summary>
        /// 映射名称。
        /// </summary>
        private static List<string> CoroutineMapNames = new List<string>();
        /// <summary>
        /// 映射键。
        /// </summary>
        private static List<Coroutine> CoroutineMapKeys = new List<Coroutine>();
        /// <summary>
        /// 映射值。
        /// </summary>
        private static List<CoroutineItem> CoroutineMapValues = new List<CoroutineItem>();
        /// <summary>
        /// 存活实例数。
        /// </summary>
        private static int sInstanceCount;

        /// <summary>
        /// 初始化和构造函数。
        /// </summary>
        protected override void Awake()
        {
            // Set before base.Awake so the registry key is -5002; the base SetCacheName leaves it
            // unchanged.
            mCacheName = -5002;
            // Counted for every instance, registered or not, so Purge can tell when the last one
            // goes.
            sInstanceCount++;
            base.Awake();
        }

        /// <summary>
        /// 执行一般的异步函数，可自定义映射名称以调用CoroutineComponent.Stop。
        /// </summary>
        /// <param name="item">异步函数。</param>
        /// <param name="mapName">映射名称。</param>
        public Coroutine NormalCoroutine(IEnumerator item, string mapName)
        {
            // 开启携程
            var value = StartCoroutine(item);
            // 缓存记录
            CacheCoroutine(value, mapName);
            // The handle is returned even when no name is given; such a coroutine can only be
            // stopped through Stop by handle.
            return value;
        }

        /// <summary>
        /// 清理资源。
        /// </summary>
        protected override void Purge()
        {
            // The shared lists are kept while another instance is still alive.
            if (--sInstanceCount > 0)
            {
                return;
            }

            // 冻结池化的对象
            if (CoroutineMapKeys != null)
            {
                // Keys and values share indices, so the key count bounds the loop over values.
                for (int max = CoroutineMapKeys.Count, i = 0; i < max; i++)
                {
                    Pooling<CoroutineItem>.To(CoroutineMapValues[i]);
                }
            }

            // 清空映射
            Utils.Reclaim(ref CoroutineMapNames);
            Utils.Reclaim(ref CoroutineMapKeys);
            Utils.Reclaim(ref CoroutineMapValues);
        }

        /// <summary>
        /// 停止异步执行。
        /// <para>请确保目标携程在CoroutineComponent.NormalCoroutine开启了映射,然后启用isMaped。</para>
        /// </summary>
        /// <param name="target">目标携程。</param>
        /// <param name="isMaped">携程是否映射。</param>
        public void Stop(Coroutine target, bool isMaped = false)
        {
            if (target != null)
            {
                // The coroutine is stopped even when isMaped is false. The mapping lists are then
                // left untouched, so a named entry stays until StopByMapedName or Purge.
                StopCoroutine(target);

                if (isMaped)
                {
                    // This is a linear search by handle. The found index removes the entry from
                    // all three lists before the record is returned to the pool.
                    var index = CoroutineMapKeys.IndexOf(target);
                    if (index != -1)
                    {
                        var value = CoroutineMapValues[index];
                        CoroutineMapNames.RemoveAt(index);
                        CoroutineMapKeys.RemoveAt(index);
                        CoroutineMapValues.RemoveAt(index);
                        Pooling<CoroutineItem>.To(value);
                    }
                }
            }
        }

        /// <summary>
        /// 按名称停止异步执行。
        /// <para>请确保目标携程在CoroutineComponent.NormalCoroutine开启时映射了名称。</para>
        /// </summary>
        /// <param name="mapedName">映射的名称。</param>
        public void StopByMapedName(string mapedName)
        {
            // Only the first entry with this name is stopped. CacheCoroutine accepts duplicate
            // names, so a second coroutine under the same name needs another call.
            var index = CoroutineMapNames.IndexOf(mapedName);

            if (index != -1)
            {
                StopCoroutine(CoroutineMapKeys[index]);
                var value = CoroutineMapValues[index];
                CoroutineMapNames.RemoveAt(index);
                CoroutineMapKeys.RemoveAt(index);
                CoroutineMapValues.RemoveAt(index);
                Pooling<CoroutineItem>.To(value);
            }
        }

        /// <summary>
        /// 映射缓存携程。
        /// </summary>
        /// <param name="target">目标携程。</param>
        /// <param name="mapedName">映射名称。</param>
        private void CacheCoroutine(Coroutine target, string mapedName)
        {
            // Coroutines without a handle, or with a null or empty name, are not mapped.
            if (target != null && !string.IsNullOrEmpty(mapedName))
            {
                var item = Pooling<CoroutineItem>.From();
                item.ReInit(name, target);

                CoroutineMapNames.Add(mapedName);
                CoroutineMapKeys.Add(target);
                CoroutineMapValues.Add(item);
            }
        }
    }
}
