/*
 * Loads one UI prefab and passes it to a callback with the AB names loaded for it. LoadPrefab
 * first tries Resources under the UI prefix, then the loader's asset manager for the AB name. If
 * both miss, it schedules LoadUIAsset through GameUpdater, which queues the AB on the
 * SimpleLoader, and LoadedCallback delivers the asset when loading ends. After delivering, the
 * object disposes itself and drops its loader, so one instance serves one load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{
    public class UIRes : IDispose
    {
        private SimpleLoader mLoader;
        private Action<GameObject, List<string>> mOnAssetReleaser;
        private string mTargetName = string.Empty;
        private string mTargetNameOverride = string.Empty;
        private string mABName = string.Empty;
        private StringBuilder mSbd = new StringBuilder();
        public UIRes(string UIABName)
        {
            mABName = UIABName;
            mLoader = new SimpleLoader();
        }
        public void Dispose()
        {
            mABName = string.Empty;
            mTargetName = string.Empty;
            mTargetNameOverride = string.Empty;
            if (mLoader != null)
            {
                mLoader.Dispose();
                mLoader = null;
            }
            mOnAssetReleaser = null;
        }
        private void LoadUIAsset(int time)
        {
            mLoader.AddLoad(1, mABName);
            mLoader.OnLoaded += LoadedCallback;
            mLoader.StartLoad();
        }
        private void CreateUI()
        {
            // An override name, when set, replaces the panel name for both lookups.
            string nameTarget = mTargetNameOverride.IsNullOrEmpty() ? mTargetName : mTargetNameOverride;
            GameObject target = Resources.Load<GameObject>(UIConfig.UI_Path_Prefabs.Append(ref mSbd, nameTarget));
            if (target == null)
            {
                target = mLoader.Assets.Manager.GetAsset(mABName, nameTarget);
                if (target == null)
                {
                    Singletons<GameUpdater>.Instance.CallLater(LoadUIAsset);
                    return;
                }
                mOnAssetReleaser(target, mLoader.LoadedABNames);
                Dispose();
            }
            else
            {
                // Prefabs found in Resources are passed with a null name list, as no AB was loaded
                // for them.
                mOnAssetReleaser(target, null);
                Dispose();
            }
        }
        public void LoadPrefab(string name, string nameOverride, Action<GameObject, List<string>> onLoadOver)
        {
            mTargetName = name;
            mTargetNameOverride = nameOverride;
            mOnAssetReleaser = onLoadOver;
            CreateUI();
        }
        /// <summary>
        /// Runs when the loader finishes. The callback is cleared after one call, and the target
        /// can be null if the asset is still not found.
        /// </summary>
        private void LoadedCallback(SimpleLoader loader)
        {
            string nameTarget = mTargetNameOverride.IsNullOrEmpty() ? mTargetName : mTargetNameOverride;
            GameObject target = mLoader.Assets.Manager.GetAsset(mABName, nameTarget);
            if (mOnAssetReleaser != null)
            {
                mOnAssetReleaser(target, mLoader.LoadedABNames);
                mOnAssetReleaser = null;
            }
            Dispose();
        }
    }
}
