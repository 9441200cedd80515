/*
 * Loads scenes by build index or name, synchronously or asynchronously, keeps one SceneLoadingInfo
 * per pending scene keyed by build index, and finishes each load when Unity raises sceneLoaded. A
 * request for a scene already in that cache is dropped and its notice returned to the pool. Async
 * loads are also listed for polling: each update sends a SceneProgressNotice with a truncated
 * percentage, and on completion a notice carrying the scene name, after which the info goes back
 * to the pool. When sceneLoaded fires, the cached info activates its controllers, runs its
 * callback and leaves the cache.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using Notices;
    using Managers;
    using UnityEngine.SceneManagement;
    using UnityEngine.Events;
    using ObjectPool;
    using Interfaces;
    using UnityEngine;
    using Tools;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// Per-load state: the async operation and its progress notice (async loads only), the
    /// sceneLoaded callback, the target scene as build index and/or name, and a private copy of the
    /// controller ids to activate. LoadIndex -1 means no build index is known yet.
    /// </summary>
    public class SceneLoadingInfo : IPoolItem
    {
        public AsyncOperation                               Async;
        public SceneProgressNotice                          ProgressNotice;
        public UnityAction<Scene, LoadSceneMode>            OnLoaded;

        public int                                          LoadIndex = -1;
        public string                                       LoadName = string.Empty;

        private int                                         mControllerNameCount;
        private int[]                                       mActiveControllerNames;

        public SceneLoadingInfo()
        {

        }

        public void Dispose()
        {
            Purge();
        }

        /// <summary>
        /// Dispose and Revert both route here, so pooling and disposal reset the same state; the
        /// progress notice goes back to its pool before the reference to it is dropped.
        /// </summary>
        public void Purge()
        {
            LoadIndex                                       = -1;
            LoadName                                        = string.Empty;
            OnLoaded                                        = null;
            mControllerNameCount                            = 0;

            Utils.Reclaim(ref mActiveControllerNames, true);

            Pooling<SceneProgressNotice>.To(ProgressNotice);
            ProgressNotice                                  = null;

            mActiveControllerNames                          = null;
            Async                                           = null;
        }

        public void Revert()
        {
            Purge();
        }

        public int ControllerNameCount                      { get { return mControllerNameCount; } }
        public int[] ActiveControllerNames
        {
            get
            {
                return mActiveControllerNames;
            }
            set
            {
                // Any previous array is released through Utils.Reclaim, then the value is copied
                // element by element so the info keeps its own array, independent of the caller's;
                // e.g. a 3-element value sets ControllerNameCount to 3.
                if (mActiveControllerNames != null)
                {
                    Utils.Reclaim(ref mActiveControllerNames, true);
                }

                if (value != null)
                {
                    mControllerNameCount = value.Length;
                    mActiveControllerNames = new int[mControllerNameCount];
                    for (int i = 0; i < mControllerNameCount; i++)
                    {
                        mActiveControllerNames[i]           = value[i];
                    }
                }
            }
        }
    }

    public class SceneCommand : Command
    {
        public const int SUB_SYNC_LOAD_SCENE = 0;
        public const int SUB_ASYNC_LOAD_SCENE = 1;
        public const int SUB_RERTURN_SCENE = 2;

        public override int Name { get { return CoreConsts.COMMAND_SCENE; } }

        /// <summary>
        /// Async loads polled on every update by UpdateSceneProgress.
        /// </summary>
        private List<SceneLoadingInfo>                      mSceneAsyncInfos = new List<SceneLoadingInfo>();
        /// <summary>
        /// Finished async infos gathered during a polling pass and removed only after the loop, so
        /// mSceneAsyncInfos is not changed while it is being indexed.
        /// </summary>
        private List<SceneLoadingInfo>                      mSceneAsyncInfosDelete = new List<SceneLoadingInfo>();
        /// <summary>
        /// Pending loads keyed by build index, read by OnSceneLoaded through scene.buildIndex and
        /// by IsSameSceneLoading for duplicate checks.
        /// </summary>
        private KeyValueList<int, SceneLoadingInfo>         mSceneLoadingInfos = new KeyValueList<int, SceneLoadingInfo>();

        private ControllerManager                           mControllerManager;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);

            mControllerManager                              = Singletons<ControllerManager>.Instance;

            // Subscribed here and unsubscribed in Purge; the pair must stay together so a purged
            // command stops receiving sceneLoaded events.
            SceneManager.sceneLoaded                        += OnSceneLoaded;
        }

        protected override void Purge()
        {
            base.Purge();

            SceneManager.sceneLoaded                        -= OnSceneLoaded;

            Utils.Reclaim(ref mSceneAsyncInfos, true, true);
            Utils.Reclaim(ref mSceneAsyncInfosDelete, true, true);

            Utils.Reclaim(ref mSceneLoadingInfos, true, true);

            mControllerManager                              = null;
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            // Cast once for all cases; a parameter that is not a SceneNotice reaches the load
            // methods as null.
            SceneNotice notice                              = param as SceneNotice;

            switch (param.SubCommand)
            {
                case SUB_ASYNC_LOAD_SCENE:
                    {
                        AsyncLoadScene(notice);
                    }
                break;
                case SUB_SYNC_LOAD_SCENE:
                    {
                        SyncLoadScene(notice);
                    }
                break;
                case SUB_RERTURN_SCENE:
                    {
                        BackScenes(notice);
                    }
                break;
            }
        }

        /// <summary>
        /// A missing build index is resolved from LoadName through
        /// SceneUtility.GetBuildIndexByScenePath, so the entry can later be matched against
        /// scene.buildIndex. If that key is already cached, the first entry stays and the new one
        /// is not stored.
        /// </summary>
        private void CacheSceneLoadingInfo(SceneLoadingInfo info)
        {
            if (info.LoadIndex == -1)
            {
                info.LoadIndex = SceneUtility.GetBuildIndexByScenePath(info.LoadName);
            }

            if (!mSceneLoadingInfos.IsContainsKey(info.LoadIndex))
            {
                mSceneLoadingInfos.Put(info.LoadIndex, info);
            }
        }

        private void RemoveSceneLoadingInfo(SceneLoadingInfo info)
        {
            mSceneLoadingInfos.Remove(info.LoadIndex);
        }

        private int[] GetActiveSceneControllers(SceneNotice param)
        {
            if (param.ActiveControllerName != int.MaxValue)
            {
                return null;
            }
            else
            {
                return param.activeControllerNames;
            }
        }

        /// <summary>
        /// Scans cache entries 0 to Size-1 for one whose build index equals the requested index, or
        /// whose name equals a non-empty requested name. On a match the notice is returned to its
        /// pool, so a caller that gets true must not touch param again.
        /// </summary>
        private bool IsSameSceneLoading(ref SceneNotice param)
        {
            bool isLoading                                  = false;
            int length                                      = mSceneLoadingInfos.Size;
            for (int i = 0; i < length; i++)
            {
                if (mSceneLoadingInfos[i] != null)
                {
                    if (mSceneLoadingInfos[i].LoadIndex == param.sceneIndex || (!string.IsNullOrEmpty(param.SceneName) && mSceneLoadingInfos[i].LoadName == param.SceneName))
                    {
                        isLoading                           = true;
                        Pooling<SceneNotice>.To(param);
                        break;
                    }
                }
            }

            return isLoading;
        }

        public void SyncLoadScene(SceneNotice param)
        {
            // The duplicate check runs before loading, so a scene that is still pending is not
            // loaded a second time.
            if (IsSameSceneLoading(ref param))
            {
                return;
            }

            // Build index takes precedence over name: index 2 with any name loads index 2, while
            // -1 with an empty name loads nothing and caches nothing.
            if (param.sceneIndex != -1)
            {
                SceneManager.LoadScene(param.sceneIndex, param.loadMode);
            }
            else if (!string.IsNullOrEmpty(param.SceneName))
            {
                SceneManager.LoadScene(param.SceneName, param.loadMode);
            }
            else
            {
                return;
            }

            // Cached after LoadScene is called; Unity completes a LoadScene call during the next
            // frame, so the entry is in place before sceneLoaded fires.
            SceneLoadingInfo loadingInfo = Pooling<SceneLoadingInfo>.From();
            loadingInfo.LoadIndex = param.sceneIndex;
            loadingInfo.LoadName = param.SceneName;
            loadingInfo.OnLoaded = param.onLoaded;
            loadingInfo.ActiveControllerNames = param.activeControllerNames;

            CacheSceneLoadingInfo(loadingInfo);
        }

        public void AsyncLoadScene(SceneNotice param)
        {
            if(IsSameSceneLoading(ref param))
            {
                return;
            }

            AsyncOperation asyncOperation;

            if (param.sceneIndex != -1)
            {
                asyncOperation                              = SceneManager.LoadSceneAsync(param.sceneIndex, param.loadMode);
            }
            else if (!string.IsNullOrEmpty(param.SceneName))
            {
                asyncOperation                              = SceneManager.LoadSceneAsync(param.SceneName, param.loadMode);
            }
            else
            {
                return;
            }

            IsFrameUpdate                                   = true;

            SceneLoadingInfo loadingInfo                    = Pooling<SceneLoadingInfo>.From();
            loadingInfo.LoadIndex                           = param.sceneIndex;
            loadingInfo.LoadName                            = param.SceneName;
            loadingInfo.OnLoaded                            = param.onLoaded;
            loadingInfo.Async                               = asyncOperation;
            // Only async infos get a progress notice; it comes from its pool and is handed back by
            // SceneLoadingInfo.Purge.
            loadingInfo.ProgressNotice                      = Pooling<SceneProgressNotice>.From();
            loadingInfo.ActiveControllerNames               = param.activeControllerNames;
            CacheSceneLoadingInfo(loadingInfo);

            // Listed for polling as well as cached; the two entries leave on separate paths, the
            // cache entry in OnSceneLoaded and the polling entry in UpdateSceneProgress.
            mSceneAsyncInfos.Add(loadingInfo);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Scenes not requested through this command, or already handled, have no entry and are
            // ignored.
            SceneLoadingInfo info                           = mSceneLoadingInfos.GetValue(scene.buildIndex);
            if (info == null)
            {
                return;
            }

            // Runs before OnLoaded, so a callback finds the controllers already activated.
            if (info.ControllerNameCount > 0)
            {
                mControllerManager.ActiveController(info.ActiveControllerNames, true);
            }

            info.OnLoaded?.Invoke(scene, mode);

            // Removing the entry after the callback lets the same scene be requested again.
            RemoveSceneLoadingInfo(info);
        }

        public override void OnUpdate(int dTime)
        {
            base.OnUpdate(dTime);

            UpdateSceneProgress();
        }

        private void UpdateSceneProgress()
        {
            // Count is read once, so entries added during this pass are not visited until the next
            // update.
            int count                                       = mSceneAsyncInfos.Count;

            if (count == 0)
            {
                return;
            }

            AsyncOperation async;
            SceneLoadingInfo loadInfo;

            for (int i = 0; i < count; i++)
            {
                loadInfo                                    = mSceneAsyncInfos[i];
                async                                       = loadInfo.Async;
                if (async != null)
                {
                    SceneProgressNotice notice              = loadInfo.ProgressNotice;
                    // On completion a title notice is sent only when a scene name can be found,
                    // taken from the build index if known and otherwise from LoadName; it goes
                    // back to its pool right after SendNotice.
                    if (async.isDone)
                    {
                        CommonValueNotice<string> titleNotice = Pooling<CommonValueNotice<string>>.From();
                        titleNotice.SetNoticeName(CoreConsts.FNOTICE_ASYNC_SCENE_COMPLETE);
                        if (loadInfo.LoadIndex != -1)
                        {
                            titleNotice.Value               = SceneManager.GetSceneByBuildIndex(loadInfo.LoadIndex).name;
                        }
                        else if (!string.IsNullOrEmpty(loadInfo.LoadName))
                        {
                            titleNotice.Value               = loadInfo.LoadName;
                        }

                        if (!string.IsNullOrEmpty(titleNotice.Value))
                        {
                            SendNotice(titleNotice);
                        }

                        Pooling<CommonValueNotice<string>>.To(titleNotice);

                        notice.Progress                     = 100;
                        mSceneAsyncInfosDelete.Add(loadInfo);
                    }
                    else
                    {
                        // Unity's progress in the 0 to 1 range becomes a truncated percentage,
                        // e.g. 0.456 gives 45.
                        notice.Progress                     = (int)(async.progress * 100);

                        SendNotice(notice);
                    }
                }
            }

            // Finished infos are taken off the polling list and returned to the pool only after
            // the loop above has ended.
            count = mSceneAsyncInfosDelete.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    loadInfo                                = mSceneAsyncInfosDelete[i];
                    mSceneAsyncInfos.Remove(loadInfo);
                    Pooling<SceneLoadingInfo>.To(loadInfo);
                }

                mSceneAsyncInfosDelete.Clear();
            }
        }

        /// <summary>
        /// Always loads build index 0 synchronously, whatever the notice holds; no cache entry is
        /// made, so OnSceneLoaded acts only if an earlier request for index 0 is still cached.
        /// </summary>
        private void BackScenes(SceneNotice parm)
        {
            SceneManager.LoadScene(0);
        }

    }

}
