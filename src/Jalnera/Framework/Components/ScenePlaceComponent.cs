using UnityEngine;

namespace Jalnera.Framework.Components
{
    /// <summary>
    /// 场景物体组件。
    /// </summary>
    public class ScenePlaceComponent : MonoBehaviour
    {
        /// <summary>
        /// 当组件实例初始化时调用。
        /// </summary>
        private void Awake()
        {
            // 仅作场景占位，运行时立即销毁
            DestroyImmediate(gameObject);
        }
    }
}
