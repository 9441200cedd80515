/*
 * Runs a queue of asset bundle loads for one load ID, one loader at a time. Callers queue remote
 * downloads, bundle, config or manifest paths, and Commit starts the chain. Each step in
 * CheckNextWaiting takes a remote entry first, then the next config path, then the next bundle
 * path. Each step pairs the entry with one pooled AssetsLoader from mLoaders and decrements
 * mAssetsItemCount. A local success registers the bundle with the AssetBundlesManager singleton
 * and calls QueueNext, which either continues the chain or hands off to OnNextUnit; a remote
 * success is written to the read-write folder instead. Bundle requests made before a manifest
 * exists wait in mABWaitingQueue until the manifest load drains them, and Dispose pools the object
 * and purges state that OnEnable rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Components {
    public class AssetsItemComponent : MonoBehaviour, IQueueExecuter, IDispose {

        /// <summary>
        /// Holds LoadID at the moment LoadFinish sends the loaded notice.
        /// </summary>
        private string mLoadIDTemp = string.Empty;
        /// <summary>
        /// Set by AddLoadItemAfterDynamics and cleared by the next Commit, which is the only place
        /// pending items in mAutoUpdateList are turned into loads.
        /// </summary>
        [SerializeField] private bool m_IsAutoUpdateAsset = false;
        [SerializeField] private string m_LoadID;
        /// <summary>
        /// Names of bundles and configs loaded by this item, each recorded once through UniqueAdd;
        /// exposed as LoadedABNames.
        /// </summary>
        [SerializeField] private List<string> m_LoadedABNames;

        /// <summary>
        /// Scratch slot between taking a loader from the pool and enqueuing it; it is nulled right
        /// after enqueuing, so it does not stay a second reference.
        /// </summary>
        private AssetsLoader mLoaderTemp;
        /// <summary>
        /// The loader that last failed; OnContinueLoad retries it, and QueueNext clears it so a
        /// continue notice after a later success retries nothing.
        /// </summary>
        private AssetsLoader mWillLoadAginTarget = null;

        /// <summary>
        /// Set by Purge and checked in OnEnable, so a pooled, re-enabled item rebuilds the
        /// collections Purge reclaimed.
        /// </summary>
        private bool mIsPurged;
        /// <summary>
        /// Number of loaders enqueued in mLoaders but not yet taken: incremented on every enqueue,
        /// decremented on every dequeue in CheckResVersion and SetCurrentLoader, and added into
        /// QueueSize.
        /// </summary>
        private int mAssetsItemCount;
        private AssetsLoader mCurrentLoader;
        private DependencesCreater mDependencesCreater;

        /// <summary>
        /// Shared builder passed to the Append extension when WriteAssetFile builds a target path.
        /// </summary>
        private StringBuilder mSbd = new StringBuilder();

        /// <summary>
        /// 回收时候需要移除的资源
        /// 下载文件
        /// mABWaitingList
        /// mLoaders
        /// mLoadedABNames
        /// </summary>

        private Queue<string> mABWaitingQueue;
        /// <summary>
        /// FIFO of pooled loaders: remote loaders come from LoadAssetRemote, and placeholder
        /// loaders with an empty URL come from AfterDependeceAdded.
        /// </summary>
        private Queue<AssetsLoader> mLoaders;
        /// <summary>
        /// Bundle paths, including any path added by LoadManifest, in the order DependencesCreater
        /// appended them; DefineLoader takes from the front.
        /// </summary>
        private List<string> mABWaitingList;
        /// <summary>
        /// Config paths from LoadABConfig; DefineLoader serves this list before mABWaitingList.
        /// </summary>
        private List<string> mABConfigWaitingList;

        // 资源是否自动更新
        private List<IResVersionInfo> mNetworkAssets;
        /// <summary>
        /// Keyed by relative path, so a path is queued at most once per Commit; values are pooled
        /// WaitToLoadItem entries whose loadType uses the AddLoad codes (1 bundle, 2 config).
        /// </summary>
        private KeyValueList<string, WaitToLoadItem> mAutoUpdateList;

        private void Awake() {
            this.mIsPurged = false;
            this.mAssetsItemCount = 0;
            m_LoadedABNames = new List<string>();
            this.mLoaders = new Queue<AssetsLoader>();
            this.mABWaitingQueue = new Queue<string>();

            this.mABWaitingList = new List<string>();
            this.mABConfigWaitingList = new List<string>();

            this.mNetworkAssets = new List<IResVersionInfo>();
            this.mAutoUpdateList = new KeyValueList<string, WaitToLoadItem>();

            // The creater is given the mABWaitingList object itself and calls AfterDependeceAdded,
            // so it is built after the list and must be rebuilt whenever the list is replaced, as
            // OnEnable does.
            this.mDependencesCreater = new DependencesCreater(this.mABWaitingList, this.AfterDependeceAdded);
        }

        private void OnEnable() {

            // Only after Purge, since Awake already built everything for the first enable;
            // mABWaitingQueue, mNetworkAssets and mAutoUpdateList are not reclaimed by Purge and
            // are kept.
            if (this.mIsPurged) {
                this.mAssetsItemCount = 0;
                this.mLoaders = new Queue<AssetsLoader>();
                this.mABWaitingList = new List<string>();
                this.mABConfigWaitingList = new List<string>();
                this.m_LoadedABNames = new List<string>();
                this.mDependencesCreater = new DependencesCreater(this.mABWaitingList, this.AfterDependeceAdded);
                this.mIsPurged = false;
            }
        }

        private void Purge() {

            this.mIsPurged = true;
            // 移除资源
            if (this.mLoaders != null) {
                // The count is read once into ii because each Dequeue shrinks Count: with four
                // loaders, comparing against the live Count would reclaim only two.
                for (int ii = this.mLoaders.Count, mm = 0; mm < ii; mm++) {
                    Utils.Reclaim(this.mLoaders.Dequeue());
                }
            }

            // Loaders held outside the queue are reclaimed separately.
            Utils.Reclaim(this.mLoaderTemp);
            Utils.Reclaim(this.mCurrentLoader);

            Utils.Reclaim(ref this.mLoaders, false, false);
            Utils.Reclaim(ref this.mABWaitingList, false, false);
            Utils.Reclaim(ref this.mABConfigWaitingList, false, false);
            Utils.Reclaim(ref this.m_LoadedABNames, false, false);

            this.mDependencesCreater?.Clean();
            this.mDependencesCreater = null;

            this.mCurrentLoader = null;
            this.mLoaderTemp = null;

            this.mWillLoadAginTarget = null;

            this.mAssetsItemCount = 0;

            // Drops the retry handler OnLoadFailed may have registered, so a continue notice after
            // disposal does not reach this item.
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_CONTINUE, OnContinueLoad);
        }

        /// <summary>
        /// Takes the head remote entry: dequeues one loader and one version info together and
        /// starts the remote load. If the loader's URL is empty it sets statu to 1 instead, and the
        /// caller falls through to LoadNext. Success goes to the config or bundle handler according
        /// to the info's IsConfigFile.
        /// </summary>
        private void CheckResVersion(out int statu) {
            statu = 0;
            this.mAssetsItemCount--;
            this.mCurrentLoader = this.mLoaders.Dequeue();
            AssetsLoaderResponder responder = Pooling<AssetsLoaderResponder>.From();
            if (this.mNetworkAssets.Shift().IsConfigFile) {
                responder.Reinit(OnLoadABConfigSuccess, OnLoadFailed);
            } else {
                responder.Reinit(OnLoadABResSuccess, OnLoadFailed);
            }
            // 当前资源没有版本要求
            if (this.mCurrentLoader.Url == string.Empty) {
                statu = 1;
                // The responder goes back to the pool unused because no load starts for this
                // entry.
                Pooling<AssetsLoaderResponder>.To(responder);
                return;
            }
            // The remote load is started only when statu is 0, so only one load is in flight at
            // once.
            this.mCurrentLoader.Load(responder);
        }

        /// <summary>
        /// 写下载的文件
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="loader"></param>
        private void WriteDownloadedData(ref string dir, ref AssetsLoader loader) {
            // The notice is pooled: it is reinitialised with the target path and downloaded bytes,
            // sent as a file command to the core controller, and returned straight after sending.
            FileNotice notice = Pooling<FileNotice>.From();
            notice.Reinit(dir, loader.DonwloadData);
            notice.SendCommand(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_FILE);
            Pooling<FileNotice>.To(notice);
        }

        /// <summary>
        /// Passes the loader's name, version and load name, together with the written path, to
        /// SetVersionToLocal on a pooled ResourceInfoNotice.
        /// </summary>
        private void UpdateVersionCache(ref string dir, ref AssetsLoader loader) {

            string url = loader.Name;
            string version = loader.AssetsVersion;

            string loadName = loader.ABLoadName;

            var verNotice = Pooling<ResourceInfoNotice>.From();
            verNotice.SetVersionToLocal(ref loadName, ref version, ref url, dir);
        }

        private void WriteAssetFile(ref AssetsLoader loader) {
            // Target is the read-write root, then "/", then ABLoadName; an ABLoadName of "ui/main"
            // gives "<read-write root>/ui/main".
            string dir = PathUtils.GetPath(PathUtils.URL_READ_WRITE).Append(ref mSbd, "/", loader.ABLoadName);
            WriteDownloadedData(ref dir, ref loader);
            UpdateVersionCache(ref dir, ref loader);
            UpdateLoadingPrgress();
            // The loader is handed to the checker and goes back to the pool only in
            // OnUpdateFileWriteFinished, after the checker reports the file at dir.
            FileWriteFinishChecker checker = new FileWriteFinishChecker() {
                FileDir = dir,
            };
            checker.StartCheck(this, loader, OnUpdateFileWriteFinished);
        }

        private void OnUpdateFileWriteFinished(AssetsLoader target) {
            Pooling<AssetsLoader>.To(target);
        }

        private void UpdateLoadingPrgress() {
            // Sent after each bundle, config or manifest is registered and after each downloaded
            // file is written.
            NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, false);
        }

        /// <summary>
        /// 添加直接下载的资源
        /// </summary>
        /// <param name="info"></param>
        public void LoadAssetRemote(ref IResVersionInfo info) {
            // Remote loaders use type NONE and IsFromFile false, which routes their success to
            // WriteAssetFile instead of registering a bundle.
            this.mLoaderTemp = Pooling<AssetsLoader>.From();
            this.mLoaderTemp.Reinit(info.ResourceURL, AssetsLoader.AssetsLoaderType.NONE, AudioType.UNKNOWN);
            this.mLoaderTemp.Name = info.ResourceName;
            this.mLoaderTemp.ABLoadName = info.ResourceDir;
            this.mLoaderTemp.AssetsVersion = info.VersionCode;

            this.mLoaderTemp.IsFromFile = false;

            // Loader and info are added as a pair; CheckResVersion takes one of each per step, so
            // both collections stay in the same order.
            this.mLoaders.Enqueue(this.mLoaderTemp);
            this.mLoaderTemp = null;
            this.mAssetsItemCount++;
            this.mNetworkAssets.Add(info);
        }

        /// <summary>
        /// 动态资源加载
        /// </summary>
        /// <param name="info"></param>
        public void LoadDynamicUpdate(string relativePath, ref IResVersionInfo info, bool isAutoUpdateAsset = true) {
            // Without IsNeedDynamicUpdate no download is queued, but the path can still be
            // scheduled for loading below.
            if (info.IsNeedDynamicUpdate) {
                this.LoadAssetRemote(ref info);
            }
            Singletons<Tester>.Instance.ExpressionTestValue(relativePath, Singletons<TesterAssets>.Instance.OnTestAutoUpdateItem, false);
            // 可能需要加载 AB Config
            if (isAutoUpdateAsset) {
                this.AddLoadItemAfterDynamics(relativePath, info.IsConfigFile);
            }
        }

        /// <summary>
        /// 添加动态后，自动加载依赖项
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="isConfigFile"></param>
        public void AddLoadItemAfterDynamics(string relativePath, bool isConfigFile) {
            // Empty paths and paths already pending are ignored, so repeated calls before Commit
            // queue one load per path.
            if (relativePath.IsNullOrEmpty() || this.mAutoUpdateList.IsContainsKey(relativePath)) {
                return;
            }

            if (!this.m_IsAutoUpdateAsset) {
                this.m_IsAutoUpdateAsset = true;
            }

            WaitToLoadItem item = Pooling<WaitToLoadItem>.From();
            // Codes match AddLoad: 2 loads a config, 1 a bundle.
            item.loadType = isConfigFile ? 2 : 1;
            item.relativePath = relativePath;

            this.mAutoUpdateList[relativePath] = item;
        }

        /// <summary>
        /// Dispatches by code: 0 manifest, 1 bundle, 2 config; any other value is ignored.
        /// </summary>
        public void AddLoad(int loadType, string relativePath) {
            switch (loadType) {
                case 0:
                    this.LoadManifest(relativePath);
                    break;
                case 1:
                    this.LoadAB(relativePath);
                    break;
                case 2:
                    this.LoadABConfig(relativePath);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 对应 每次加载都需要访问网络
        /// </summary>
        /// <param name="versionInfo"></param>
        public void AddLoad(ref IResVersionInfo versionInfo) {
            this.LoadAssetRemote(ref versionInfo);
        }

        public void AddLoad(ref string relativePath, ref IResVersionInfo versionInfo, bool isAutoLoadAsset = true) {
            this.LoadDynamicUpdate(relativePath, ref versionInfo, isAutoLoadAsset);
        }

        /// <summary>
        /// 资源自动加载
        /// </summary>
        private void AddWillAutoLoadItemsWhenCommit() {
            // The flag skips the pass when nothing new was added, and it is cleared before the
            // loop.
            if (this.m_IsAutoUpdateAsset) {
                this.m_IsAutoUpdateAsset = false;

                WaitToLoadItem item;
                var items = this.mAutoUpdateList.Values;
                for (int ii = items.Count, mm = 0; mm < ii; mm++) {
                    item = items[mm];
                    this.AddLoad(item.loadType, item.relativePath);
                    // Each item goes back to the pool right after its load is queued, and the map
                    // is then cleared so the next Commit starts empty.
                    Pooling<WaitToLoadItem>.To(item);
                }

                this.mAutoUpdateList.Clear(false);
            }
        }

        private void OnLoadABResSuccess(AssetsLoader loader) {
            // Only local loads are registered with the manager here. Downloaded bundles are
            // written to disk instead; the checker that WriteAssetFile starts calls QueueNext
            // once the file is written.
            if (loader.IsFromFile) {
                // The local bundle is registered and its loader returned; AddAB itself continues
                // the queue.
                this.AddAB(loader.ABLoadName, loader.Assets);
                Pooling<AssetsLoader>.To(loader);
            } else {
                this.WriteAssetFile(ref loader);
            }
        }

        private void OnLoadABConfigSuccess(AssetsLoader loader) {
            if (loader.IsFromFile) {
                this.AddABConfig(loader.ABLoadName, loader.Assets);
                Pooling<AssetsLoader>.To(loader);
            } else {
                this.WriteAssetFile(ref loader);
            }
        }

        private void AddAB(string abName, AssetBundle target) {
            this.m_LoadedABNames.UniqueAdd(abName);
            // The null-conditional call only skips registration when the manager is missing; the
            // name is still recorded and the queue still moves on.
            this.Manager?.AddAB(abName, target);
            Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, Manager == null, "warning: bundles manager ref is null.");

            //////////////UI (加载进度)
            this.UpdateLoadingPrgress();

            this.QueueNext();
        }

        private void AddABConfig(string abName, AssetBundle target) {
            this.m_LoadedABNames.UniqueAdd(abName);
            this.Manager.AddABConfig(abName, target);

            /////////////UI(加载进度)
            this.UpdateLoadingPrgress();

            // Continues with the next queued entry.
            this.QueueNext();
        }

        /////////////////////////错误信息回调/////////////////////////
        private void OnLoadFailed(AssetsLoader loader) {
            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, 6, loader.Url, loader.LoadError);

            // 加载失败后，重新加载资源
            this.mWillLoadAginTarget = loader;

            /////////////错误弹窗
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_CONTINUE, OnContinueLoad);
            NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_FAILED, false);
        }

        private void OnContinueLoad(ref INotice param) {
            // Unsubscribes before retrying, so one continue notice retries once; a new failure
            // registers again.
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_CONTINUE, OnContinueLoad);

            if (this.mWillLoadAginTarget != null) {
                this.mWillLoadAginTarget.LoadAgin();
            }
        }

        private void OnManifestLoadSuccess(AssetsLoader loader) {
            // 先设置manifest
            this.SetManifest(loader.Assets);
            this.m_LoadedABNames.UniqueAdd(loader.ABLoadName);
            this.Manager?.AddAB(loader.ABLoadName, loader.Assets);
            this.UpdateLoadingPrgress();
            // 移除资源加载器
            Pooling<AssetsLoader>.To(loader);

            ///执行等待加载队列
            if (this.mABWaitingQueue.Count > 0) {
                // Drains bundle requests that arrived before the manifest. SetManifest must run
                // first: LoadAB re-enqueues into mABWaitingQueue while ABManifest is null, and
                // this loop would then never end.
                while (this.mABWaitingQueue.Count > 0) {
                    this.LoadAB(mABWaitingQueue.Dequeue());
                }
            }
            this.QueueNext();
        }

        /// <summary>
        /// Sets the manifest.
        /// </summary>
        /// <param name="manifestAB">Manifest AB.</param>
        public void SetManifest(AssetBundle manifestAB) {
            // Only the first manifest is kept; a later one is only logged and sends no notice.
            if (Manager.ABManifest == null) {
                // "AssetBundleManifest" is the name Unity gives the manifest object inside the
                // platform manifest bundle.
                Manager.ABManifest = manifestAB.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                Notice notice = Pooling<Notice>.From();
                notice.Send(CoreConsts.FNOTICE_SET_AB_MANIFEST, false);
                Pooling<Notice>.To(notice);
            } else {
                Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, 7);
            }
        }

        /// <summary>
        /// Callback from DependencesCreater: queues one placeholder bundle loader with an empty URL
        /// and counts it. SetCurrentLoader later dequeues one loader per path taken from a waiting
        /// list, and SetLoader gives it the real path.
        /// </summary>
        private void AfterDependeceAdded() {
            this.mAssetsItemCount++;
            this.mLoaderTemp = Pooling<AssetsLoader>.From();
            this.mLoaderTemp.Reinit(string.Empty, AssetsLoader.AssetsLoaderType.ASSET_BUNDLE, AudioType.UNKNOWN);
            this.mLoaders.Enqueue(this.mLoaderTemp);
            mLoaderTemp = null;
        }

        /// <summary>
        /// 设置Loader的Url
        /// </summary>
        /// <param name="url"></param>
        /// <param name="list"></param>
        private void SetCurrentLoader(ref string url, ref List<string> list, bool isDependence = false) {
            //push/pop 先加载依赖项，然后加载最后的资源，适用于AB加载
            //shift/unshift 熟悉加载顺序，适用于资源版本的热更新
            if (isDependence) {
                // Pop takes the last entry and Shift the first; DefineLoader uses the default, so
                // paths are taken from the front.
                url = list.Pop();
            } else {
                url = list.Shift();
            }
            // One loader is consumed per path, keeping mAssetsItemCount equal to the loaders still
            // in mLoaders.
            this.mAssetsItemCount--;
            this.mCurrentLoader = this.mLoaders.Dequeue();
        }

        /// <summary>
        /// 加载Manifest
        /// </summary>
        public void LoadManifest(string relativePath) {
            // Nothing is queued once a manifest is set.
            if (this.Manager.ABManifest != null) {
                return;
            }
            this.mDependencesCreater.AppendQueue(ref mABWaitingList, ref relativePath);
        }

        public void LoadABConfig(string relativePath) {
            this.mDependencesCreater.AppendQueue(ref mABConfigWaitingList, ref relativePath);
        }

        /// <summary>
        /// 加载AB包， 添加依赖项
        /// </summary>
        /// <param name="relativePath"></param>
        public void LoadAB(string relativePath) {
            // Dependencies cannot be resolved without the manifest, so the path is parked in
            // mABWaitingQueue for OnManifestLoadSuccess.
            if (this.Manager.ABManifest == null) {
                Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, "error: No manifest load in.");
                mABWaitingQueue.Enqueue(relativePath);
                return;
            }
            // 获取自身的-添加到加载队列
            this.mDependencesCreater.AddDependencies(relativePath);
            this.mDependencesCreater.ResetDependenceChecked();
            this.mDependencesCreater.AppendQueue(ref mABWaitingList, ref relativePath);
        }

        /// <summary>
        /// 赋值数据，按照存储的依赖关系队列，按顺序初始化资源下载器
        /// </summary>
        private void DefineLoader() {
            // Config paths take priority: with config list ["a"] and bundle list ["b"], "a" loads
            // first and "b" on a later step.
            bool isConfig = false;
            string path = string.Empty;
            List<string> list = null;

            if (this.HasABConfigWaitingLoad) {
                isConfig = true;
                list = this.mABConfigWaitingList;
            } else if (this.HasABWaitingLoad) {
                isConfig = false;
                list = this.mABWaitingList;
            }

            // With both lists empty no loader is set, and LoadCurrent then does nothing.
            if (list != null) {
                this.SetCurrentLoader(ref path, ref list);
                this.SetLoader(ref path, isConfig);
            }
        }

        /// <summary>
        /// 依赖队列
        /// </summary>
        private void LoadNext() {

            this.DefineLoader();
            this.LoadCurrent();
        }

        private void LoadCurrent() {

            if (this.mCurrentLoader != null) {
                // The responder was prepared by SetConfigResponder, SetResResponder or
                // SetManifestLoader; mCurrentLoader is null when SetNormalLoader found the entry
                // already loaded.
                this.mCurrentLoader.Load(this.mCurrentLoader.Responder);
            }

        }

        /// <summary>
        /// 全部加载完成
        /// </summary>
        private void LoadFinish() {

            // The loaded notice, carrying LoadID, is sent only while no bundle request is still
            // waiting for a manifest.
            if (!this.HasWaitingQueue) {
                CommonValueNotice<string> notice = Pooling<CommonValueNotice<string>>.From();
                this.mLoadIDTemp = this.LoadID;
                notice.Call(CoreConsts.FNOTICE_ASSETS_LOADED, mLoadIDTemp);
                Pooling<CommonValueNotice<string>>.To(notice);
            }
        }

        /// <summary>
        /// 检查下一个条目是否需要加载
        /// </summary>
        private void CheckNextWaiting() {
            // Remote entries come before waiting paths. A remote entry with a URL starts its load
            // and waits for its callback, while an empty URL falls through to LoadNext in the same
            // call.
            if (this.NeedCheckNext) {
                if (this.IsNeedLoadRemote) {
                    int statu;
                    this.CheckResVersion(out statu);
                    if (statu > 0) {
                        this.LoadNext();
                    }
                } else {
                    this.LoadNext();
                }

            } else {
                this.LoadFinish();
            }
        }

        /// <summary>
        /// 设置Manifest的下载器，用于下载Manifest
        /// </summary>
        /// <param name="loader"></param>
        /// <param name="path"></param>
        private void SetManifestLoader(ref AssetsLoader loader, ref string path) {
            // The local key derived from the path serves as both the lookup name for the device
            // path and the loader's ABLoadName.
            string loadName = PathUtils.GetResLocalKeyFromRelative(ref path);
            path = PathUtils.GetDirFromDeviceLocalChecked(ref path, false, loadName, true);
            // 设定Loder的参数
            loader.Reinit(path, AssetsLoader.AssetsLoaderType.ASSET_BUNDLE, AudioType.UNKNOWN);
            // Only the success handler is replaced, so the manifest goes through
            // OnManifestLoadSuccess rather than AddAB.
            loader.Responder.Successed = OnManifestLoadSuccess;
            loader.IsFromFile = true; // 本地下载
            loader.ABLoadName = loadName;
        }

        private bool SetConfigResponder(ref string relativePath, ref string path) {
            bool isValid = true;
            // An already registered config is skipped: QueueNext moves the chain on before this
            // returns, and false makes SetNormalLoader set mCurrentLoader to null.
            if (this.Manager.HasABConfig(relativePath)) {
                isValid = false;
                this.QueueNext();
            } else {
                string loadName = PathUtils.GetConfigLocalKeyFromRelative(ref relativePath);
                path = PathUtils.GetDirFromDeviceLocalChecked(ref relativePath, true, loadName, true);

                this.mCurrentLoader.Responder.Reinit(OnLoadABConfigSuccess, OnLoadFailed);
            }

            return isValid;
        }


        private bool SetResResponder(ref string relativePath, ref string path) {
            bool isValid = true;
            // Same skip rule as for configs, checked against loaded bundles.
            if (this.Manager.HasAB(relativePath)) {
                // 如果已经存在，不用再次加载
                isValid = false;
                this.QueueNext();
            } else {
                string loadName = PathUtils.GetResLocalKeyFromRelative(ref relativePath);
                path = PathUtils.GetDirFromDeviceLocalChecked(ref relativePath, false, loadName, true);

                this.mCurrentLoader.Responder.Reinit(OnLoadABResSuccess, OnLoadFailed);
            }

            return isValid;
        }

        private void SetLoader(ref string relativePath, bool isConfig = false) {
            if (this.mCurrentLoader == null) {
                return;
            }

            if (this.mCurrentLoader.Responder == null) {
                this.mCurrentLoader.Responder = Pooling<AssetsLoaderResponder>.From();
            }

            // The path "res" is treated as the manifest bundle and bypasses the already-loaded
            // check in SetNormalLoader.
            if (relativePath == "res") {
                this.SetManifestLoader(ref this.mCurrentLoader, ref relativePath);
            } else {
                this.SetNormalLoader(ref relativePath, isConfig);

            }
        }

        private void SetNormalLoader(ref string relativePath, bool isConfig = false) {
            string path = string.Empty;
            bool isValid = this.IsValidLoader(ref path, ref relativePath, isConfig);

            if (isValid) {
                // 设定Loader的参数
                this.mCurrentLoader.Reinit(path, AssetsLoader.AssetsLoaderType.ASSET_BUNDLE, AudioType.UNKNOWN);
                this.mCurrentLoader.ABLoadName = relativePath;
                this.mCurrentLoader.IsFromFile = true; // 本地下载
            } else {
                this.mCurrentLoader = null;
            }
        }

        private bool IsValidLoader(ref string path, ref string relativePath, bool isConfig = false) {
            bool isValid;
            if (isConfig) {
                isValid = this.SetConfigResponder(ref relativePath, ref path);
            } else {
                isValid = this.SetResResponder(ref relativePath, ref path);
            }

            return isValid;
        }

        private bool HasABWaitingLoad { get { return this.mABWaitingList.Count > 0; } }

        public bool HasABConfigWaitingLoad { get { return this.mABConfigWaitingList.Count > 0; } }

        public bool IsNeedLoadRemote { get { return this.mNetworkAssets.Count > 0; } }

        /// <summary>
        /// True while remote entries or either waiting list remain; this decides between LoadNext
        /// and LoadFinish.
        /// </summary>
        public bool NeedCheckNext { get { return this.IsNeedLoadRemote || this.HasABConfigWaitingLoad || this.HasABWaitingLoad; } }

        private bool HasWaitingQueue { get { return this.mABWaitingQueue.Count > 0; } }

        /// <summary>
        /// Counts loaders rather than paths; QueueNext uses it with HasWaitingQueue to decide
        /// whether to continue here or hand off.
        /// </summary>
        private bool HasAssetQueue { get { return this.mAssetsItemCount > 0; } }

        /// <summary>
        /// IDispose
        /// </summary>
        public void Dispose() {
            // The object goes back to the pool before Purge; when the item is reused, OnEnable
            // rebuilds what Purge reclaimed.
            Singletons<GameObjectPoolManager>.Instance.ToPool(CoreConsts.POOL_ASSET_RES_ITEM, this);
            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, 8, this.m_LoadID);
            this.Purge();
        }

        #region IQueueExecuter Members
        /// <summary>
        /// Queues pending auto-update items first so they join this run, then takes the first step.
        /// </summary>
        public virtual void Commit() {
            this.AddWillAutoLoadItemsWhenCommit();
            this.CheckNextWaiting();
        }

        /// <summary>
        /// Called after each entry completes or is skipped. With queued loaders or parked bundle
        /// requests it continues here; otherwise OnNextUnit receives this executer, and without a
        /// handler CheckNextWaiting runs anyway.
        /// </summary>
        public void QueueNext() {
            this.mWillLoadAginTarget = null;
            if (this.HasAssetQueue || this.HasWaitingQueue) {
                this.CheckNextWaiting();
            } else {
                if (this.OnNextUnit != null) {
                    this.OnNextUnit(this);
                } else {
                    this.CheckNextWaiting();
                }
            }
        }

        /// <summary>
        /// ab加载队列 + 资源下载队列
        /// </summary>
        /// <value>The size of the queue.</value>
        public int QueueSize {
            get {
                // For example, 3 queued loaders and 2 parked bundle paths give 5.
                int abSize = this.mABWaitingQueue == null ? 0 : this.mABWaitingQueue.Count;
                return this.mAssetsItemCount + abSize;
            }
        }

        public Action ActionUnit { get; set; }

        public MethodElement MethodUnit { get; set; }

        public QueueNextUnit OnNextUnit { get; set; }

        public QueueUnitCompleted OnUnitCompleted { get; set; }

        public QueueUnitExecuted OnUnitExecuted { get; set; }

        public string LoadID { get { return this.m_LoadID; } set { this.m_LoadID = value; } }

        #endregion

        public List<string> LoadedABNames { get { return this.m_LoadedABNames; } }

        /// <summary>
        /// 0 when no loader is current, including after a skipped entry.
        /// </summary>
        public float DownloadProgress { get { return (this.mCurrentLoader == null) ? 0 : this.mCurrentLoader.DownloadProgress; } }

        /// <summary>
        /// Resolved from the singleton on every access, not stored.
        /// </summary>
        public AssetBundlesManager Manager { get { return Singletons<AssetBundlesManager>.Instance; } }
    }
}
