/*
 * Registers two system prefabs with the AssetBundlesManager singleton during Awake, then keeps a
 * list of simulated asset entries that stand in for loaded AssetBundles. A simulated load finds an
 * entry by bundle name and sub-asset name, returns its asset, increments the entry's use counter
 * and records the bundle name as loaded. Removing a bundle name queues every matching valid entry,
 * and their counters are decremented on a later update through GameUpdater.CallLater rather than
 * in the same call. WaitToLoadItem is a poolable record of a load type and a relative path, which
 * Revert resets.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Jalnera.Framework.Components {
    using Applications.Components;
    using Cores;
    using Interfaces;
    using ObjectPool;
    using Managers;
    using Tools;

    /// <summary>
    /// 资源管理的组件,进行初始化一些该初始化的东西
    /// 还有管理一下模拟加载资源的GameObject;
    /// </summary>
    public class AssetsComponent:ComponentSingletons
    {
        /// <summary>
        /// 要加载资源 或者 已经加载了资源的AB名称
        /// </summary>
        [SerializeField]
        private List<string> m_LoadedAssetNames;

        /// <summary>
        /// AssetsItem的组件,用来注入到资源的管理中
        /// </summary>
        [SerializeField]
        private AssetsItemComponent m_AssetItemPrefabRaw;

        [SerializeField]
        private EntitasComponent m_UIEntitasPrefabRaw;

        [SerializeField]
        private List<SimulateAssetInfoComponent> m_AssetInfos;//模拟加载成功的AssetBundle；

        #region Assets Function 

        /// <summary>
        /// Awake时做的东西
        /// </summary>
        protected override void Awake()
        {
            // Both branches register under the keys "AssetsItem" and "EntitasItem". Only the item
            // prefab field decides the branch: when it is empty, the manager supplies both prefabs
            // and they overwrite the serialized fields; otherwise both serialized references are
            // passed in as they are, including an empty entity prefab field.
            var mAssetMgr = Singletons<AssetBundlesManager>.Instance;
            if(m_AssetItemPrefabRaw == null )
            {
                //添加系统的AssetBundle
                m_AssetItemPrefabRaw = mAssetMgr.AddSystemPrefab<AssetsItemComponent>("AssetsItem", "AssetsItem", true);

                m_UIEntitasPrefabRaw = mAssetMgr.AddSystemPrefab<EntitasComponent>("EntitasItem", "EntitasItem", true);
            }
            else { 
                mAssetMgr.AddSystemPrefab<AssetsItemComponent>("AssetsItem", m_AssetItemPrefabRaw);
                mAssetMgr.AddSystemPrefab<EntitasComponent>("EntitasItem", m_UIEntitasPrefabRaw);
            }

            // Purge runs before base.Awake, so the loaded-name list is reclaimed and invalid
            // entries are cleared before the base setup runs.
            Purge();
            base.Awake();
        }

        /// <summary>
        /// 添加一个模拟资源 And 物体;
        /// </summary>
        public void AddSimulatAsset(ref SimulateAssetInfoComponent param)
        {
            // Null and already-listed references are ignored, so each component appears in the
            // list at most once.
            if (param != null && !m_AssetInfos.Contains(param))
            {
                m_AssetInfos.Add(param);
            }
        }
        #endregion

        #region Component Functions
        /// <summary>
        /// 设置对应组件索引的名称
        /// </summary>
        protected override void SetCacheName()
        {
            mCacheName = -5000;
        }

        /// <summary>
        /// 注销掉时调用的方法
        /// </summary>
        protected override void Purge()
        {
            //清空掉内存； 释放到Resources.UnloadUnusedAssets() 时才真正清空掉内存
            if (m_LoadedAssetNames != null)
            {
                Utils.Reclaim<string>(ref m_LoadedAssetNames, false, false);
            }
            // Invalid entries are set to null in place rather than removed, so the list keeps its
            // length and indexes, and every loop over it checks for null.
            var count = m_AssetInfos.Count;
            for (int i = 0; i < count; i++)
            {
                if(m_AssetInfos[i] != null
                    && !m_AssetInfos[i].valid)
                {
                    m_AssetInfos[i] = null;
                }
            }
        }
        #endregion

        #region 模拟资源加载
        /// <summary>
        /// Linear scan that returns the first non-null, valid entry whose ABName and subAssetName
        /// both equal the arguments, or null. item is reset at the end of each pass, so a scan that
        /// finds nothing ends with null; with two ("ui","btn") entries where only the second is
        /// valid, the second is returned.
        /// </summary>
        private SimulateAssetInfoComponent WalkSimulateAssets(ref string abName, 
            ref string subAssetName)
        {
            SimulateAssetInfoComponent item = null;
            var count = m_AssetInfos.Count;
            for (var i = 0; i < count; i++)
            {
                item = m_AssetInfos[i];
                if (item != null && abName == item.ABName && subAssetName == item.subAssetName
                    && item.valid)
                {
                    break;
                }
                item = null;
            }
            return item;
        }

        /// <summary>
        /// 模拟加载资源。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="abName"></param>
        /// <param name="subAssetName"></param>
        /// <returns></returns>
        public T SimulateLoadAsset<T>(string abName, string subAssetName) where T : UnityEngine.Object
        {


            // default(T) is null for the reference type T, so the lookup block always runs.
            T asset;
            asset = default (T);
            if (asset == null) 
            {
                var item = WalkSimulateAssets(ref abName, ref subAssetName);
                
                if (item != null)
                {
                    // The bundle is counted as loaded only when GetAsset<T> returns non-null; a
                    // found entry that yields null leaves the counter and the name list untouched.
                    asset = item.GetAsset<T>();
                    if (asset != null)
                    {
                        //注意这里相反
                        AddSimulateABName(ref abName, ref item);
                    }
                }
            }
            return asset;
        }

        /// <summary>
        /// Same lookup as SimulateLoadAsset, but returns the entry's asset field directly as a
        /// GameObject.
        /// </summary>
        public GameObject SimulateLoadGameObject(string abName, string subAssetName)
        {
            GameObject asset = null;
            if (asset == null)
            {
                var item = WalkSimulateAssets(ref abName, ref subAssetName);

                if (item != null)
                {
                    asset = item.asset;
                    if (asset != null)
                    {
                        //注意这里相反
                        AddSimulateABName(ref abName, ref item);
                    }
                }
            }
            return asset;
        }

        /// <summary>
        /// Every successful load increments used, but the name is added only once, so two loads
        /// from "ui" give that entry used == 2 and a single "ui" in the list.
        /// </summary>
        private void AddSimulateABName(ref string abName, ref SimulateAssetInfoComponent item)
        {
            if (item != null)
            {
                //使用的次数加一
                item.used++;
                if (!m_LoadedAssetNames.Contains(abName))
                {
                    m_LoadedAssetNames.Add(abName);
                }
            }
        }

        /// <summary>
        /// Entries waiting for their deferred use-count decrement; RemoveSimulateABName fills it
        /// and CollectSimulateAssets drains it.
        /// </summary>
        private List<SimulateAssetInfoComponent> mAssetInfosCollect = new List<SimulateAssetInfoComponent>();
        /// <summary>
        /// Names that are not in the loaded list are ignored. Otherwise the name is removed once
        /// and every valid entry with that ABName is queued once, however many loads raised its
        /// counter.
        /// </summary>
        public void RemoveSimulateABName(string abName)
        {
            if (m_LoadedAssetNames.Contains(abName))
            {
                /// 由于真机运行时需要根据onDestroy的时间去回收资源单次频繁释放导致一帧率降低
                /// 因此改为每次请求销毁的模式
                /// 由于unity加载assetbundle和unload的操作会相互影响因此在快速加载销毁的时候会出现问题
                /// 统一使用Resource.UnloadUnusedAssets去释放需要如下做延迟处理

                m_LoadedAssetNames.Remove(abName);
                var count = m_AssetInfos.Count;
                SimulateAssetInfoComponent item = null;
                for (int i = 0; i < count; i++)
                {
                    item = m_AssetInfos[i];
                    if (item != null && item.ABName == abName && item.valid)
                    {
                        mAssetInfosCollect.Add(item);
                    }
                }
                // The test is on the size of m_AssetInfos, not on how many entries were queued, so
                // a callback is scheduled whenever that list is non-empty.
                if (count > 0)
                {
                    Singletons<GameUpdater>.Instance.CallLater(CollectSimulateAssets);
                }
            }
        }

        /// <summary>
        /// The int argument is not used. Each queued entry loses one use per time it was queued,
        /// and the queue is then emptied.
        /// </summary>
        private void CollectSimulateAssets(int time)
        {
            var count = mAssetInfosCollect.Count;
            for (int i = 0; i < count; i++)
            {
                mAssetInfosCollect[i].used--;
            }
            mAssetInfosCollect.Clear();
        }
        #endregion

        /// <summary>
        /// 返回加载Bundle的预制体
        /// </summary>
        public AssetsItemComponent AssetsItemCompPrefab { get { return m_AssetItemPrefabRaw; } }
    }



    /// <summary>
    /// 记录了准备加载的资源地址的类
    /// </summary>
    public class WaitToLoadItem : IPoolItem
    {
        /// <summary>
        /// 加载类型
        /// </summary>
        public int loadType;
        /// <summary>
        /// 路径
        /// </summary>
        public string relativePath;

        /// <summary>
        /// 重置方法
        /// </summary>
        public void Revert()
        {
            loadType = -1;
            relativePath =string.Empty;
        }
    }
}
