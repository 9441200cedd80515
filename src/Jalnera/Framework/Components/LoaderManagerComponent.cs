/*
 * Steps IWWWLoader objects once per frame and retires them when they finish. Update first handles
 * what the previous scan found, then scans the active list. A loader found loaded is queued as
 * complete instead of being stepped, and one reporting an error is queued for reset. So a loader
 * that finishes during frame N is seen as loaded in frame N+1. At the start of frame N+2 it gets
 * one last OnUpdate and is dropped from the lists.
 */
using System.Collections.Generic;
using UnityEngine;

using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Components
{
    /// <summary>
    /// 加载管理组件。
    /// </summary>
    public class LoaderManagerComponent : Cores.ComponentSingletons
    {
        /// <summary>
        /// 当前检查的加载器。
        /// </summary>
        private IWWWLoader mLoaderChecking;
        /// <summary>
        /// 错误的加载器。
        /// </summary>
        private List<IWWWLoader> mErrorLoaders;
        /// <summary>
        /// 更新中的加载器列表。
        /// </summary>
        private List<IWWWLoader> mLoaderList;
        /// <summary>
        /// 完成的加载器列表。
        /// </summary>
        private List<IWWWLoader> mLoadersComplete;

        /// <summary>
        /// 初始化和构造函数。
        /// </summary>
        protected override void Awake()
        {
            // Key -5001 is set before base.Awake registers the instance.
            mCacheName = -5001;

            base.Awake();
            mLoaderList = new List<IWWWLoader>();
            mLoadersComplete = new List<IWWWLoader>();
            mErrorLoaders = new List<IWWWLoader>();
        }

        /// <summary>
        /// 检查更新中已完成的项目。
        /// </summary>
        private void CheckCompletes()
        {
            // 检查完成的加载器
            if (mLoadersComplete.Count > 0)
            {
                // The while loop ends because RemoveUpdateLoader takes the loader out of
                // mLoadersComplete; a loader listed twice is handled twice.
                while (mLoadersComplete.Count > 0)
                {
                    mLoaderChecking = mLoadersComplete[0];
                    mLoaderChecking.OnUpdate(TimeUtils.FrameDeltaTime());
                    RemoveUpdateLoader(mLoaderChecking);
                }
                mLoadersComplete.Clear();
            }

            // 重置错误的加载器
            if (mErrorLoaders.Count > 0)
            {
                // Errored loaders are reset but stay in the active list, so the scan that follows
                // steps them again.
                for (int max = mErrorLoaders.Count, i = 0; i < max; i++)
                {
                    mLoaderChecking = mErrorLoaders[i];
                    mLoaderChecking.ResetLoader();
                }
                mErrorLoaders.Clear();
            }
        }

        /// <summary>
        /// 检查是否有更新中的加载器。
        /// </summary>
        private void CheckUpdates()
        {
            // 检查一般的加载器
            if (mLoaderList.Count > 0)
            {
                // A loaded loader is not stepped here, because its last OnUpdate comes in
                // CheckCompletes. The error check runs in both branches.
                for (int max = mLoaderList.Count, i = 0; i < max; i++)
                {
                    mLoaderChecking = mLoaderList[i];

                    if (mLoaderChecking.IsLoaded)
                    {
                        mLoadersComplete.Add(mLoaderChecking);
                    }
                    else
                    {
                        mLoaderChecking.OnUpdate(TimeUtils.FrameDeltaTime());
                    }

                    if (mLoaderChecking.IsError)
                    {
                        mErrorLoaders.Add(mLoaderChecking);
                    }
                }
            }
        }

        /// <summary>
        /// 当组件实例更新时调用。
        /// </summary>
        private void Update()
        {
            CheckCompletes();
            CheckUpdates();
        }

        /// <summary>
        /// 添加更新中的加载器到加载器管理组件。
        /// </summary>
        /// <param name="loader">加载器</param>
        public void AddUpdateLoader(IWWWLoader loader)
        {
            // Adding the same loader twice has no effect.
            if (!mLoaderList.Contains(loader))
            {
                mLoaderList.Add(loader);
            }
        }

        /// <summary>
        /// 从加载器管理组件去除更新中的加载器。
        /// </summary>
        /// <param name="loader">加载器。</param>
        public void RemoveUpdateLoader(IWWWLoader loader)
        {
            if (mLoaderList.Contains(loader))
            {
                mLoaderList.Remove(loader);
            }

            if (mLoadersComplete.Contains(loader))
            {
                mLoadersComplete.Remove(loader);
            }
        }

        /// <summary>
        /// 清理资源。
        /// </summary>
        protected override void Purge()
        {
            // Only the loader last held in mLoaderChecking is disposed; the lists are left as they
            // are.
            if (mLoaderChecking != null)
            {
                mLoaderChecking.Dispose();
            }

            mLoaderChecking = null;
        }
    }
}
