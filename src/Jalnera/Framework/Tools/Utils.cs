/*
 * Holds helpers that tear down references and collections, copy lists, test bit flags, and join or
 * leave the frame updater. Each collection Reclaim overload passes its element view and clear
 * action to one private generic body, so null handling, optional element disposal, clearing and
 * optional nulling of the reference happen in the same order for every type. SetUpdater never
 * touches the updater directly: it sends a pooled notice through NoticeManager and returns it to
 * the pool straight after.
 */
namespace Jalnera.Framework.Tools
{
    using System.Collections.Generic;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using UnityEngine;

    /// <summary>
    /// 通用工具：回收集合与对象（Reclaim把引用置空），加入或移出帧更新等。
    /// The collection overloads always empty the collection; isRelease also drops the reference
    /// (false keeps the emptied collection for reuse, as a purged pooled object or a restart
    /// needs), and isDisposeItem also disposes every element that is an IDispose.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 释放对象，null被忽略
        /// </summary>
        public static void Reclaim(IDispose target)
        {
            if (target != null)
            {
                target.Dispose();
            }
        }

        public static void Reclaim<T>(ref List<T> target, bool isRelease = true, bool isDisposeItem = false)
        {
            Reclaim(ref target, isRelease, isDisposeItem, t => t, t => t.Clear());
        }

        public static void Reclaim<T>(ref T[] target, bool isRelease = true, bool isDisposeItem = false)
        {
            // Array.Clear only resets each slot to its default value; the array keeps its length,
            // and with isRelease false the same array stays in use.
            Reclaim(ref target, isRelease, isDisposeItem, t => t, t => System.Array.Clear(t, 0, t.Length));
        }

        public static void Reclaim<T>(ref Stack<T> target, bool isRelease = true, bool isDisposeItem = false)
        {
            Reclaim(ref target, isRelease, isDisposeItem, t => t, t => t.Clear());
        }

        public static void Reclaim<T>(ref Queue<T> target, bool isRelease = true, bool isDisposeItem = false)
        {
            Reclaim(ref target, isRelease, isDisposeItem, t => t, t => t.Clear());
        }

        public static void Reclaim<K, V>(ref Dictionary<K, V> target, bool isRelease = true, bool isDisposeItem = false)
        {
            // For dictionaries only the values are disposed; keys are never passed to Dispose.
            Reclaim(ref target, isRelease, isDisposeItem, t => t.Values, t => t.Clear());
        }

        public static void Reclaim<K, V>(ref KeyValueList<K, V> target, bool isRelease = true, bool isDisposeItem = false)
        {
            Reclaim(ref target, isRelease, isDisposeItem, t => t.Values, t => t.Clear());
        }

        /// <summary>
        /// The collection overloads' one body: items gives the elements to dispose, clear empties the collection.
        /// </summary>
        private static void Reclaim<C, T>(ref C target, bool isRelease, bool isDisposeItem, System.Func<C, IEnumerable<T>> items, System.Action<C> clear) where C : class
        {
            if (target == null)
            {
                return;
            }
            if (isDisposeItem)
            {
                // The elements are copied into a new list first, so an item whose Dispose changes
                // the collection does not break the enumeration.
                foreach (var item in new List<T>(items(target)))
                {
                    // Null elements and elements that are not IDispose are skipped.
                    var dispose = item as IDispose;
                    if (dispose != null)
                    {
                        dispose.Dispose();
                    }
                }
            }
            // Clearing comes after disposal, so items are still in the collection while they
            // dispose.
            clear(target);
            if (isRelease)
            {
                target = null;
            }
        }

        /// <summary>
        /// 置空游戏物体的引用，isDestroy为真时同时销毁它
        /// </summary>
        public static void Reclaim(ref GameObject target, bool isDestroy = false)
        {
            if (target != null && isDestroy)
            {
                // Unity carries out Object.Destroy at the end of the frame. The reference is
                // nulled in every case, so with isDestroy false the object is only forgotten.
                Object.Destroy(target);
            }
            target = null;
        }

        /// <summary>
        /// 用source的元素替换target的内容，isClearSource为真时随后清空source
        /// </summary>
        public static void CloneFrom<T>(ref List<T> target, ref List<T> source, bool isClearSource = false)
        {
            if (target == null)
            {
                // A null target is replaced by a new list, so target is never null on return.
                target = new List<T>();
            }
            target.Clear();
            if (source == null)
            {
                // A null source leaves target empty rather than unchanged.
                return;
            }
            // Only element references are copied. If target and source are the same list, the
            // Clear above has already emptied it, so the result is empty.
            target.AddRange(source);
            if (isClearSource)
            {
                source.Clear();
            }
        }

        /// <summary>
        /// 位掩码mask是否包含flag的所有位
        /// </summary>
        public static bool IsContains(int mask, int flag)
        {
            // For example, mask 0b0110 with flag 0b0100 gives true and with flag 0b0101 gives
            // false; a flag of 0 always gives true.
            return (mask & flag) == flag;
        }

        /// <summary>
        /// 通过通知把对象加入（-1003）或移出（-1004）帧更新组件
        /// </summary>
        public static void SetUpdater(IUpdate target, bool isAdd)
        {
            if (target == null)
            {
                // A null target sends no notice.
                return;
            }
            var manager = Singletons<NoticeManager>.Instance;
            if (isAdd)
            {
                var notice = Pooling<AddUpdaterNotice>.From();
                notice.Reinit(target);
                manager.SendNotice(notice);
                // The notice is returned to the pool once SendNotice returns, so handlers must not
                // keep it; the same holds for the remove branch.
                Pooling<AddUpdaterNotice>.To(notice);
            }
            else
            {
                var notice = Pooling<RemoveUpdaterNotice>.From();
                notice.Target = target;
                manager.SendNotice(notice);
                Pooling<RemoveUpdaterNotice>.To(notice);
            }
        }
    }
}
