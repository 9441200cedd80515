/*
 * Keeps key-value pairs in insertion order by holding a Dictionary for lookup beside two parallel
 * lists for order. Every write updates all three together, so for any index i, the pair mKeys[i],
 * mValues[i] is also in mMap. Put appends new keys and overwrites existing ones in place, and
 * Remove deletes the same index from both lists. Lookups go through the dictionary, but replacing
 * or removing a key searches mKeys linearly. Writes ignore null keys and reads report them as
 * absent.
 */
using System.Collections.Generic;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 按加入顺序保存的键值表：Keys与Values按下标一一对应，取不存在的键返回默认值。
    /// </summary>
    public class KeyValueList<K, V>
    {
        private Dictionary<K, V> mMap;
        private List<K> mKeys;
        private List<V> mValues;

        public KeyValueList()
        {
            mMap = new Dictionary<K, V>();
            mKeys = new List<K>();
            mValues = new List<V>();
        }

        public KeyValueList(int capacity)
        {
            // A negative capacity makes the Dictionary and List constructors throw
            // ArgumentOutOfRangeException.
            mMap = new Dictionary<K, V>(capacity);
            mKeys = new List<K>(capacity);
            mValues = new List<V>(capacity);
        }

        public V this[K key]
        {
            get { return GetValue(key); }
            set { Put(key, value); }
        }

        /// <summary>
        /// 存入，键已存在时替换其值并保持原来的位置
        /// </summary>
        public void Put(K key, V value)
        {
            // A null key is dropped without error, because the Dictionary would throw on it.
            if (key == null)
            {
                return;
            }
            if (mMap.ContainsKey(key))
            {
                // IndexOf finds the key's slot, so the value changes without moving; with keys a,
                // b, c, Put(b, 9) leaves the order a, b, c.
                mValues[mKeys.IndexOf(key)] = value;
            }
            else
            {
                mKeys.Add(key);
                mValues.Add(value);
            }
            mMap[key] = value;
        }

        /// <summary>
        /// 取值，isRemove为真时同时移除
        /// </summary>
        public V GetValue(K key, bool isRemove = false)
        {
            V result;
            if (key == null || !mMap.TryGetValue(key, out result))
            {
                // A missing key and a stored default value both return default(V); TryGetValue
                // tells the two apart.
                return default(V);
            }
            if (isRemove)
            {
                // The value is read before removal, so the removed value is still returned.
                Remove(key);
            }
            return result;
        }

        public bool TryGetValue(K key, out V value)
        {
            if (key == null)
            {
                value = default(V);
                return false;
            }
            return mMap.TryGetValue(key, out value);
        }

        public bool IsContainsKey(K key)
        {
            return key != null && mMap.ContainsKey(key);
        }

        public bool IsContainsValue(V value)
        {
            // Searches the list with the default equality comparer, so the cost grows linearly
            // with Count.
            return mValues.Contains(value);
        }

        /// <summary>
        /// 移除并返回键对应的值，键不存在时返回默认值
        /// </summary>
        public V Remove(K key)
        {
            V result;
            if (key == null || !mMap.TryGetValue(key, out result))
            {
                return default(V);
            }
            // Keys are unique, so IndexOf finds the only slot, and removing that same index from
            // both lists keeps them aligned.
            int index = mKeys.IndexOf(key);
            mKeys.RemoveAt(index);
            mValues.RemoveAt(index);
            mMap.Remove(key);
            return result;
        }

        public void Clear()
        {
            mMap.Clear();
            mKeys.Clear();
            mValues.Clear();
        }

        /// <summary>
        /// 清空，isTrimExcess为真时同时释放多余的容量
        /// </summary>
        public void Clear(bool isTrimExcess)
        {
            Clear();
            if (isTrimExcess)
            {
                TrimExcess();
            }
        }

        /// <summary>
        /// 按下标取值，isRemove为真时同时移除
        /// </summary>
        public V GetValueByIndex(int index, bool isRemove = false)
        {
            // The List indexer throws ArgumentOutOfRangeException for an index outside 0 to
            // Count-1.
            V result = mValues[index];
            if (isRemove)
            {
                // Removal goes through Remove by key so that the dictionary entry is deleted too.
                Remove(mKeys[index]);
            }
            return result;
        }

        /// <summary>
        /// 把所有键值复制到target中，target为null时新建一个
        /// </summary>
        public void Clone(ref KeyValueList<K, V> target)
        {
            if (target == null)
            {
                // A new target is sized to this list's Count. An existing target is not cleared,
                // so its own keys stay and shared keys take this list's values at their old
                // positions.
                target = new KeyValueList<K, V>(Count);
            }
            for (int i = 0; i < mKeys.Count; i++)
            {
                target.Put(mKeys[i], mValues[i]);
            }
        }

        /// <summary>
        /// 清空，isDisposeValues为真时释放所有是IDispose的值
        /// </summary>
        public void Dispose(bool isDisposeValues = false)
        {
            // Values are copied before clearing so each can still be disposed after the list is
            // empty; a value stored under two keys gets Dispose called once per key.
            var values = isDisposeValues ? mValues.ToArray() : null;
            Clear(true);
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    var dispose = values[i] as Jalnera.Framework.Interfaces.IDispose;
                    if (dispose != null)
                    {
                        dispose.Dispose();
                    }
                }
            }
        }

        public void TrimExcess()
        {
            mMap.TrimExcess();
            mKeys.TrimExcess();
            mValues.TrimExcess();
        }

        /// <summary>
        /// 键列表，按加入顺序；不要直接修改
        /// </summary>
        public List<K> Keys
        {
            // Returns the live list, so a change made through it would no longer match mMap.
            get { return mKeys; }
        }

        /// <summary>
        /// 值列表，与Keys按下标对应；不要直接修改
        /// </summary>
        public List<V> Values
        {
            get { return mValues; }
        }

        public int Count
        {
            get { return mKeys.Count; }
        }

        /// <summary>
        /// Same value as Count.
        /// </summary>
        public int Size
        {
            get { return mKeys.Count; }
        }
    }
}
