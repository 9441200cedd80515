using UnityEngine;

using Jalnera.Framework.Cores;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Jalnera.Framework.Components.Cores
{
    public class SettingComponent : ComponentSingletons
    {
        /// <summary>
        /// 地区。
        /// </summary>
        public string local = string.Empty;
        /// <summary>
        /// 帧率。
        /// </summary>
        public int frameRate = 0;
        /// <summary>
        /// Debug预制体。
        /// </summary>
        public GameObject debugHUDPrefab;

        /// <summary>
        /// 初始化和构造函数。
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (frameRate != 0)
            {
                Application.targetFrameRate = frameRate;
            }

            if (debugHUDPrefab != null)
            {
                Instantiate(debugHUDPrefab);
            }
        }

        /// <summary>
        /// 清理资源。
        /// </summary>
        protected override void Purge()
        {

        }

        /// <summary>
        /// 设置缓存ID的函数。
        /// </summary>
        protected override void SetCacheName()
        {
            base.SetCacheName();
            mCacheName = -5003;
        }
    }
}
