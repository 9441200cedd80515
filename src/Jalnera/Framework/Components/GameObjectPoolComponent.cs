/*
 * Keeps collected GameObjects parked as children of one object placed far from the scene origin,
 * registered under cache key -5004.
 */
using UnityEngine;

namespace Jalnera.Framework.Components
{
    /// <summary>
    /// 独立物体池组件。
    /// </summary>
    public class GameObjectPoolComponent : Cores.ComponentSingletons
    {
        /// <summary>
        /// 名称前缀。
        /// </summary>
        private const string ComponentName = "GameObjectPool";

        /// <summary>
        /// 游戏物体准备的位置。
        /// </summary>
        public static Vector3 GameObjectReadyPos = new Vector3(100000, 100000, 100000);

        /// <summary>
        /// 组件初始化。
        /// </summary>
        protected override void Awake()
        {
            name = ComponentName;
            mCacheName = -5004;
            // Collected objects get local position zero, so they sit at this far-off point,
            // (100000, 100000, 100000), out of normal view even if left visible.
            transform.position = GameObjectReadyPos;

            base.Awake();
        }

        /// <summary>
        /// 取出游戏物体。
        /// </summary>
        /// <param name="target">游戏物体。</param>
        public void Get(GameObject target)
        {
            // Only objects parented to the pool are detached. Activation is left to the caller,
            // since Collect may have hidden the object.
            if (target.transform.parent == transform)
            {
                target.transform.SetParent(null);
            }
        }

        /// <summary>
        /// 回收游戏物体。
        /// </summary>
        /// <param name="target">游戏物体。</param>
        /// <param name="visible">回收后游戏物体可视性。</param>
        public void Collect(GameObject target, bool visible = false)
        {
            if (target.transform.parent != transform)
            {
                target.transform.SetParent(transform);
            }

            target.transform.localPosition = Vector3.zero;

            // Objects are hidden by default; passing visible as true keeps them active at the
            // parking spot.
            target.SetActive(visible);
        }

        /// <summary>
        /// 清理资源。
        /// </summary>
        protected override void Purge()
        {
        }
    }
}
