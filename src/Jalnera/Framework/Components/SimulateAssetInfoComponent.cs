/*
 * Stands in for a loaded AssetBundle asset. On Start the component registers itself with
 * AssetsComponent, and GetAsset returns the GameObject itself or one of its components, typed to
 * the request.
 */
using UnityEngine;
using Jalnera.Framework.Components.Cores;

namespace Jalnera.Framework.Components
{
    /// <summary>
    /// 模拟已加载的AssetBundle中的一个资源：场景中放置此组件，启动时登记到AssetsComponent，
    /// 按AB包名与资源名被模拟加载。used记录正在使用的次数。
    /// </summary>
    public class SimulateAssetInfoComponent : MonoBehaviour
    {
        public string ABName;
        public string subAssetName;
        public GameObject asset;
        public bool valid = true;
        public int used;

        private void Start()
        {
            // Registration happens only once, in Start. If no AssetsComponent is returned, this
            // asset is never added.
            var assets = ComponentSingletons.Get<AssetsComponent>(CoreConsts.COMP_ASSETS);
            if (assets != null)
            {
                var self = this;
                // AddSimulatAsset takes a ref, and this can't be passed by ref, so a local copy is
                // used.
                assets.AddSimulatAsset(ref self);
            }
        }

        /// <summary>
        /// 资源本身或其上的组件，类型不符时返回null
        /// </summary>
        public T GetAsset<T>() where T : Object
        {
            if (asset == null)
            {
                return null;
            }
            if (asset is T)
            {
                return asset as T;
            }
            // For a Component type the component is fetched from the GameObject; any other type
            // that doesn't match gives null. For example, GetAsset<Transform>() returns the
            // transform, while GetAsset<Material>() returns null.
            return typeof(Component).IsAssignableFrom(typeof(T)) ? asset.GetComponent(typeof(T)) as T : null;
        }
    }
}
