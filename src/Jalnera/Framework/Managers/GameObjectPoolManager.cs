/*
 * Pools Unity GameObjects per int pool name. Each pool is split into idle stacks by the Type used
 * to return objects, so whole-object returns and per-component returns never mix. Fetching pops
 * from the matching stack, skipping destroyed entries, and otherwise instantiates; Prepare then
 * passes the object through the pool component, reparents it and activates it. Returning runs the
 * optional recycle callback, then Park stores the object or destroys it when its stack is full.
 * Pools are created lazily and are removed only by Dispose.
 */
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
    /// <para>物体保持还回时的状态，只由同一种方式取回：ToPool(GameObject) 还回的由 FromPool 取出（取出者自己重置，
    /// 如 PicBookGame_2 的泡泡），ToPool&lt;T&gt; 还回的由 FromComponentPool&lt;T&gt; 取出；FromPool 不会拿到
    /// 以组件还回的物体（如点泡泡游戏中 BubbleBody 还回的已点破的泡泡），而是复制预制体。</para>
    /// </summary>
    public class GameObjectPoolManager : Singletons<GameObjectPoolManager>
    {
        /// <summary>
        /// Per-name state: one idle stack per return kind and a single cap, max, that each stack is
        /// checked against separately.
        /// </summary>
        private class Pool
        {
            /// <summary>
            /// 按还回的方式分开：GameObject 或组件类型
            /// </summary>
            public readonly Dictionary<Type, Stack<GameObject>> idle = new Dictionary<Type, Stack<GameObject>>();
            /// <summary>
            /// int.MaxValue means no cap until SetPoolMax is called. The cap applies per stack, so
            /// max 3 allows three GameObject-returned objects plus three per component type.
            /// </summary>
            public int max = int.MaxValue;

            /// <summary>
            /// Creates the stack for kind on first use, so even a lookup adds an empty entry.
            /// </summary>
            public Stack<GameObject> Idle(Type kind)
            {
                Stack<GameObject> stack;
                if (!idle.TryGetValue(kind, out stack))
                {
                    stack = new Stack<GameObject>();
                    idle[kind] = stack;
                }
                return stack;
            }

            /// <summary>
            /// Pops and destroys until each stack holds at most keep objects, so keep 0 empties
            /// them all. Stacks are LIFO, so the most recently parked objects are destroyed first.
            /// </summary>
            public void DestroyIdle(int keep)
            {
                foreach (var stack in idle.Values)
                {
                    while (stack.Count > keep)
                    {
                        GameObjectPoolManager.DestroyIdle(stack.Pop());
                    }
                }
            }
        }

        private readonly Dictionary<int, Pool> mPools = new Dictionary<int, Pool>();

        /// <summary>
        /// 取出物体；池空时复制prefab，prefab为null时返回null
        /// </summary>
        public GameObject FromPool(int poolName, ref GameObject prefab, Transform parent = null, bool isActive = true)
        {
            // Only objects returned through ToPool(GameObject) can be taken here.
            GameObject target = TakeIdle(poolName, typeof(GameObject));
            if (target == null)
            {
                if (prefab == null)
                {
                    return null;
                }
                // The copy is created without a parent; Prepare attaches it to parent afterwards
                // when one is given.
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
            GameObject target = TakeIdle(poolName, typeof(T));
            // A parked object may have lost its T component. Such objects are destroyed and the
            // next idle one is tried, until one has T or the stack is empty.
            while (target != null && result == null)
            {
                result = target.GetComponent<T>();
                if (result == null)
                {
                    Object.Destroy(target);
                    target = TakeIdle(poolName, typeof(T));
                }
            }
            if (result == null)
            {
                // Instantiating a component clones its whole GameObject and returns the clone's T.
                // Without a prefab, a new GameObject named after T's type name is created and
                // given a T.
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
            // Runs before Park, so it runs even when Park then ignores a duplicate or destroys the
            // object because the stack is full.
            if (onRecycle != null)
            {
                onRecycle(target);
            }
            // Filed under typeof(GameObject), the kind FromPool takes from.
            Park(poolName, typeof(GameObject), target, isActive);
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
            // Filed under typeof(T), the static type argument, not the component's runtime type. A
            // derived component returned as its base type is therefore found by FromComponentPool
            // of the base type.
            Park(poolName, typeof(T), target.gameObject, isActive);
        }

        private void Park(int poolName, Type kind, GameObject target, bool isActive)
        {
            Pool pool = GetPool(poolName);
            Stack<GameObject> idle = pool.Idle(kind);
            // An object already idle in this kind is not pushed again, so it cannot be handed out
            // twice from this stack.
            if (idle.Contains(target))
            {
                return;
            }
            // Full stack: the object is destroyed instead of parked. For example, with max 2 and
            // two objects idle, a third return is destroyed, and Unity carries out the destruction
            // at the end of the frame.
            if (idle.Count >= pool.max)
            {
                Object.Destroy(target);
                return;
            }
            // Without the pool component, the object keeps its place in the hierarchy and only its
            // active flag changes.
            var component = PoolComponent;
            if (component != null)
            {
                component.Collect(target, isActive);
            }
            else
            {
                target.SetActive(isActive);
            }
            idle.Push(target);
        }

        /// <summary>
        /// 设置池中闲置物体的上限；isTrimNow为真时立即销毁超出的物体
        /// </summary>
        public void SetPoolMax(int poolName, int max, bool isTrimNow = false)
        {
            Pool pool = GetPool(poolName);
            // Negative values clamp to 0, which makes Park destroy every later return.
            pool.max = max < 0 ? 0 : max;
            if (isTrimNow)
            {
                // Without isTrimNow, idle objects above a lowered cap stay until they are taken;
                // only new returns are refused.
                pool.DestroyIdle(pool.max);
            }
        }

        /// <summary>
        /// 销毁池中所有闲置物体
        /// </summary>
        public void CleanPool(int poolName)
        {
            // Unlike SetPoolMax, this does not create a pool for an unknown name, and it keeps the
            // pool's cap.
            Pool pool;
            if (mPools.TryGetValue(poolName, out pool))
            {
                pool.DestroyIdle(0);
            }
        }

        public override void Dispose()
        {
            // Only idle objects are destroyed; objects currently handed out are not tracked and
            // are left alone.
            base.Dispose();
            foreach (var pool in mPools.Values)
            {
                pool.DestroyIdle(0);
            }
            mPools.Clear();
        }

        /// <summary>
        /// Used on the return and cap paths; TakeIdle never creates a pool.
        /// </summary>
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
        private GameObject TakeIdle(int poolName, Type kind)
        {
            Pool pool;
            if (!mPools.TryGetValue(poolName, out pool))
            {
                return null;
            }
            Stack<GameObject> idle = pool.Idle(kind);
            // Unity's overloaded null check makes destroyed objects compare equal to null, so they
            // are popped and dropped.
            while (idle.Count > 0)
            {
                var target = idle.Pop();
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
                // The object goes through the pool component's Get before it is reparented and
                // activated.
                component.Get(target);
            }
            if (parent != null)
            {
                // worldPositionStays false keeps the local position, rotation and scale, so the
                // object sits relative to its new parent.
                target.transform.SetParent(parent, false);
            }
            // isActive false leaves the object in the state it was parked in, which is inactive
            // unless it was returned with isActive true.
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

        /// <summary>
        /// Looked up on every access; when the component is absent, parking only toggles the active
        /// flag.
        /// </summary>
        private static GameObjectPoolComponent PoolComponent
        {
            get { return ComponentSingletons.Get<GameObjectPoolComponent>(CoreConsts.COMP_GAME_OBJECT_POOL); }
        }
    }
}
