using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Components;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Tools;
using Object = UnityEngine.Object;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// 游戏物体对象池：按int池名保存闲置的物体。取出时池空则复制预制体；还回时停放到
    /// GameObjectPoolComponent下，超过池的上限则销毁。
    /// </summary>
    public class GameObjectPoolManager : Singletons<GameObjectPoolManager>
    {
        private class Pool
        {
            public readonly Stack<GameObject> idle = new Stack<GameObject>();
            public int max = int.MaxValue;
        }

        private readonly Dictionary<int, Pool> mPools = new Dictionary<int, Pool>();

        /// <summary>
        /// 取出物体；池空时复制prefab，prefab为null时返回null
        /// </summary>
        public GameObject FromPool(int poolName, ref GameObject prefab, Transform parent = null, bool isActive = true)
        {
            GameObject target = TakeIdle(poolName);
            if (target == null)
            {
                if (prefab == null)
                {
                    return null;
                }
                target = Object.Instantiate(prefab);
            }
            Prepare(target, parent, isActive);
            return target;
        }

        /// <summary>
        /// 取出带组件T的物体；池空时复制prefab所在的物体，prefab为null时新建一个带T的物体
        /// </summary>
        public T FromComponentPool<T>(int poolName, ref T prefab, Transform parent = null, bool isActive = true) where T : Component
        {
            T result = null;
            GameObject target = TakeIdle(poolName);
            while (target != null && result == null)
            {
                result = target.GetComponent<T>();
                if (result == null)
                {
                    Object.Destroy(target);
                    target = TakeIdle(poolName);
                }
            }
            if (result == null)
            {
                result = prefab != null ? Object.Instantiate(prefab) : new GameObject(typeof(T).Name).AddComponent<T>();
            }
            Prepare(result.gameObject, parent, isActive);
            return result;
        }

        /// <summary>
        /// 还回物体；onRecycle在停放前调用，isActive为真时停放的物体保持激活
        /// </summary>
        public void ToPool(int poolName, GameObject target, Action<GameObject> onRecycle = null, bool isActive = false)
        {
            if (target == null)
            {
                return;
            }
            if (onRecycle != null)
            {
                onRecycle(target);
            }
            Pool pool = GetPool(poolName);
            if (pool.idle.Contains(target))
            {
                return;
            }
            if (pool.idle.Count >= pool.max)
            {
                Object.Destroy(target);
                return;
            }
            var component = PoolComponent;
            if (component != null)
            {
                component.Collect(target, isActive);
            }
            else
            {
                target.SetActive(isActive);
            }
            pool.idle.Push(target);
        }

        public void ToPool<T>(int poolName, T target, Action<T> onRecycle = null, bool isActive = false) where T : Component
        {
            if (target == null)
            {
                return;
            }
            if (onRecycle != null)
            {
                onRecycle(target);
            }
            ToPool(poolName, target.gameObject, null, isActive);
        }

        /// <summary>
        /// 设置池中闲置物体的上限；isTrimNow为真时立即销毁超出的物体
        /// </summary>
        public void SetPoolMax(int poolName, int max, bool isTrimNow = false)
        {
            Pool pool = GetPool(poolName);
            pool.max = max < 0 ? 0 : max;
            if (isTrimNow)
            {
                while (pool.idle.Count > pool.max)
                {
                    DestroyIdle(pool.idle.Pop());
                }
            }
        }

        /// <summary>
        /// 销毁池中所有闲置物体
        /// </summary>
        public void CleanPool(int poolName)
        {
            Pool pool;
            if (mPools.TryGetValue(poolName, out pool))
            {
                while (pool.idle.Count > 0)
                {
                    DestroyIdle(pool.idle.Pop());
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (var pool in mPools.Values)
            {
                while (pool.idle.Count > 0)
                {
                    DestroyIdle(pool.idle.Pop());
                }
            }
            mPools.Clear();
        }

        private Pool GetPool(int poolName)
        {
            Pool pool;
            if (!mPools.TryGetValue(poolName, out pool))
            {
                pool = new Pool();
                mPools[poolName] = pool;
            }
            return pool;
        }

        /// <summary>
        /// Objects destroyed while parked are skipped.
        /// </summary>
        private GameObject TakeIdle(int poolName)
        {
            Pool pool;
            if (!mPools.TryGetValue(poolName, out pool))
            {
                return null;
            }
            while (pool.idle.Count > 0)
            {
                var target = pool.idle.Pop();
                if (target != null)
                {
                    return target;
                }
            }
            return null;
        }

        private void Prepare(GameObject target, Transform parent, bool isActive)
        {
            var component = PoolComponent;
            if (component != null)
            {
                component.Get(target);
            }
            if (parent != null)
            {
                target.transform.SetParent(parent, false);
            }
            if (isActive)
            {
                target.SetActive(true);
            }
        }

        private static void DestroyIdle(GameObject target)
        {
            if (target != null)
            {
                Object.Destroy(target);
            }
        }

        private static GameObjectPoolComponent PoolComponent
        {
            get { return ComponentSingletons.Get<GameObjectPoolComponent>(-5004); }
        }
    }
}
