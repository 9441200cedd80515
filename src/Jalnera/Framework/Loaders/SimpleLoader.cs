/*
 * Queues config, asset bundle, manifest and stream resources on a pooled or newly instantiated
 * AssetsItemComponent, commits them, and reports completion through OnLoaded. Two static maps link
 * loaders: one keyed by LoadID, and one keyed by resource path that remembers which loader first
 * asked for each path. A later loader asking for a path another loader owns skips that load and
 * waits for that loader's loaded notice as well as its own. Dynamic-update tasks are collected
 * with their dependencies and resolved to version infos in StartLoad, before the definition arrays
 * are queued.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Components;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Components.Cores;
using Jalnera.Applications.Data;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 简易版的“资源加载器”。
    /// <para>为了方便使用，不做过多的封装，当使用者构建一个简易的加载器对象后，通过调用 AddXXX方法 来添加不同类型的资源,然后调用StartLoad进行加载。</para>
    /// <para>当加载完毕后，使用者从 Assets 获取其获取任务集中需要的资源</para>
    /// </summary>
    public class SimpleLoader : ICommonLoader
    {
        /// <summary>
        /// AddLoad的加载类型
        /// </summary>
        public static class ResourceType
        {
            /// <summary>
            /// These are the values of AddLoad's loadType and of a resource item's LoadType; the
            /// loader itself passes the literals, so 2 in SetAssetDefs matches Config and 1 matches
            /// AssetBundle.
            /// </summary>
            public const int Manifest = 0;
            public const int AssetBundle = 1;
            public const int Config = 2;
            public const int Stream = 3;
        }

        #region ............静态...........
        /// <summary>
        /// Maps each loader's LoadID to the loader; an entry is added on creation and removed when
        /// the load finishes or the loader is disposed.
        /// </summary>
        private static readonly KeyValueList<string, SimpleLoader> mapForMergeLoad = new KeyValueList<string, SimpleLoader>();
        /// <summary>
        /// Maps a resource path or name to the loader that first requested it. CheckLoadTaskExisted
        /// fills it, and RemoveLoaderCached drops every entry owned by a finishing or disposed
        /// loader, so the path can then be requested afresh.
        /// </summary>
        private static readonly KeyValueList<string, SimpleLoader> resNameForMergeLoad = new KeyValueList<string, SimpleLoader>();
        /// <summary>
        /// Each construction takes the current value as its LoadID and increments it, so the first
        /// loader gets "0" and the next "1".
        /// </summary>
        private static int autoLoadID = 0;
        /// <summary>
        /// With true the AssetsItemComponent is instantiated from the prefab instead of taken from
        /// the pool; auto-release stays off.
        /// </summary>
        public static SimpleLoader GetSimpleLoaderByNewAssetsItem(bool isNewAssetsItem) { return new SimpleLoader(isNewAssetsItem); }
        /// <summary>
        /// Each item's LoadType and ABName are queued at once and the item is disposed; with
        /// isStartImmediately the load is committed before returning.
        /// </summary>
        public static SimpleLoader GetSimpleLoaderWithResItems(SimpleLoaderResItem[] resList, Action<SimpleLoader> onLoaded=null,bool isStartImmediately=false,bool isAutoRelease= true)
        {
            return new SimpleLoader(resList, onLoaded, isStartImmediately, isAutoRelease);
        }
        /// <summary>
        /// The definitions are only stored here; their paths are queued when StartLoad runs, and
        /// isAutoReleaseRes decides whether Dispose unloads their asset bundles.
        /// </summary>
        public static SimpleLoader GetSimpleLoaderWithDefs(ref ConfDef[] confs, ref AssetDef[] assets, bool isAutoReleaseRes = true)
        {
            return new SimpleLoader(ref confs, ref assets, isAutoReleaseRes);
        }
        /// <summary>
        /// Appends the loader's loaded bundle names that the collection lacks, so calling it for
        /// several loaders builds one list without duplicates; a null collection is left alone.
        /// </summary>
        public static void CollectLoadedABName(ref SimpleLoader loader, ref List<string> collection)
        {
            if (collection == null) return;
            List<string> loadeds = loader.LoadedABNames;
            int count = loadeds.Count;
            string name;
            for (int i = 0; i < count; i++)
            {
                name = loadeds[i];
                if (collection.Contains(name)) continue;
                collection.Add(name);
            }
        }
        #endregion

        #region ............实例............
        #region { 实例化  }
        public SimpleLoader()
        {
            // Both IsAutoRelease and resource auto-release start off, so the owner has to call
            // Dispose.
            mIsAutoReleaseRes = false;
            InitAssetItem();
        }
        private SimpleLoader(bool isNewAssetsItem)
        {
            mIsAutoReleaseRes = false;
            InitAssetItem(isNewAssetsItem);
        }
        private SimpleLoader(SimpleLoaderResItem[] resList, Action<SimpleLoader> onLoaded = null, bool isStartImmediately = false, bool isAutoRelease = true)
        {
            mIsAutoReleaseRes = false;
            IsAutoRelease = isAutoRelease;
            InitAssetItem();
            if (onLoaded != null) OnLoaded += onLoaded;
            if (resList != null)
            {
                int count = resList.Length;
                for (int i = 0; i < count; i++)
                {
                    // The field is a temporary slot during this loop and is cleared after it.
                    mDynamicUpdateInfoItem = resList[i];
                    AddLoad(mDynamicUpdateInfoItem.LoadType, mDynamicUpdateInfoItem.ABName);
                    mDynamicUpdateInfoItem.Dispose();
                }
                mDynamicUpdateInfoItem = null;
            }
            if (isStartImmediately) StartLoad();
        }
        private SimpleLoader(ref ConfDef[] confs, ref AssetDef[] assets, bool isAutoReleaseRes = true)
        {
            mConfDefs = confs;
            mAssetDefs = assets;
            mIsAutoReleaseRes = isAutoReleaseRes;
            InitAssetItem();
        }
        /// <summary>
        /// Obtains the AssetsItemComponent, assigns the next LoadID and registers the loader in the
        /// LoadID map.
        /// </summary>
        private void InitAssetItem(bool isNewAssetsItem = false)
        {
            IsAssetsItemNoticeRecived = false;
            AssetsItemComponent prefab = ComponentSingletons.Get<AssetsComponent>(CoreConsts.COMP_ASSETS).AssetsItemCompPrefab;
            if (isNewAssetsItem)
            {
                Assets = UnityEngine.Object.Instantiate<AssetsItemComponent>(prefab);
            }
            else
            {
                Assets = Singletons<GameObjectPoolManager>.Instance.FromComponentPool<AssetsItemComponent>(CoreConsts.POOL_ASSET_RES_ITEM, ref prefab);
            }

            // The LoadID setter only stores the value while Assets is non-null, so Assets must be
            // assigned first; the setter also copies the ID to Assets, which is how loaded notices
            // are matched back to this loader.
            LoadID = autoLoadID.ToString();
            autoLoadID++;
            // Registration happens during construction, so every loader is in the merge map until
            // Finished or Dispose removes it.
            AddLoaderCache();
            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, 15, LoadID);
        }
        #endregion

        #region { 刷新 }
        /// <summary>
        /// While loads shared with other loaders are pending, disposal is deferred: the flag makes
        /// Finished call Dispose again once the last shared notice has arrived.
        /// </summary>
        public void Dispose()
        {
            if (HasMergeLoadRes())
            {
                mIsDisposeFailed = true;
                return;
            }
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_ASSETS_LOADED, OnAssetsLoaded);
            // Must run while mLoadID still holds the ID, because the LoadID map is keyed by it.
            RemoveLoaderCached();
            Utils.Reclaim(Assets);
            Utils.Reclaim(ref mPrefabTemplates, true);
            Utils.Reclaim(ref mMergeLoadResIDs, true);
            Utils.Reclaim(ref mTaskAdded, true);
            Assets = null;
            LoadingTitle = string.Empty;
            // The field is cleared directly because Assets is already null and the setter would
            // ignore the write; OnAssetsLoaded checks for this empty ID and unsubscribes if a
            // notice still reaches it.
            mLoadID = string.Empty;
            IsAutoRelease = false;
            IsWaitingQueue = false;
            LoadedABNamesClone = null;
            OnLoaded = null;
            UnloadLoadedAB();
        }
        /// <summary>
        /// Only a loader built from definition arrays with isAutoReleaseRes set unloads each asset
        /// definition's bundle; otherwise the arrays are dropped and the bundles stay loaded.
        /// </summary>
        public void UnloadLoadedAB()
        {
            if (mIsAutoReleaseRes)
            {
                AssetBundlesManager manager = Singletons<AssetBundlesManager>.Instance;
                int count = mAssetDefs == null ? 0 : mAssetDefs.Length;
                for (int i = 0; i < count; i++)
                {
                    manager.UnloadAB(mAssetDefs[i].ABPath, true);
                }
                Utils.Reclaim(ref mConfDefs, true);
                Utils.Reclaim(ref mAssetDefs, true);
            }
            else
            {
                mConfDefs = null;
                mAssetDefs = null;
            }
        }
        #endregion

        #region { 操作 }
        public void StartLoad()
        {
            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, 16, Assets == null ? "E" : Assets.LoadID);
            // 先把已添加、尚未开始的更新任务(AddXXXUpdate 时未 isStartLoad)加入加载
            if (mDynamicUpdateLoaderInfos != null && mDynamicUpdateLoaderInfos.Count > 0) GetUpdateAndLoadList();
            // Definition paths are queued after the dynamic-update items, configs (type 2) before
            // asset bundles (type 1).
            SetAssetDefs();
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_ASSETS_LOADED, OnAssetsLoaded);
            // With IsWaitingQueue set the loader is subscribed to loaded notices but this method
            // does not commit Assets, and the begin notice is not sent.
            if (!IsWaitingQueue && Assets != null)
            {
                NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_BEGIN, false);
                Assets.Commit();
            }
        }
        private void SetAssetDefs()
        {
            int count = mConfDefs == null ? 0 : mConfDefs.Length;
            for (int i = 0; i < count; i++)
            {
                AddLoad(2, mConfDefs[i].ABPath);
            }
            count = mAssetDefs == null ? 0 : mAssetDefs.Length;
            for (int i = 0; i < count; i++)
            {
                AddLoad(1, mAssetDefs[i].ABPath);
            }
        }
        public void AddLoad(int loadType, string relativePath)
        {
            if (Assets == null)
                return;

            // The path check runs before the type test, so a manifest path (type 0) is still
            // registered or recorded as shared yet always queued; any other type whose path is
            // already registered is skipped, and the owner's LoadID joins the IDs this loader
            // waits for.
            if (CheckLoadTaskExisted(relativePath) && loadType != 0)
                return;

            Assets.AddLoad(loadType, relativePath);
        }
        public void AddLoad(ref IResVersionInfo versionInfo)
        {
            if (Assets == null)
                return;
            // Deduplicated by the version info's ResourceName, with no manifest exemption.
            if (CheckLoadTaskExisted(versionInfo.ResourceName))
                return;

            Assets.AddLoad(ref versionInfo);
        }
        public void AddLoad(string relativePath, ref IResVersionInfo versionInfo, bool isAutoLoadAsset = true)
        {
            // Goes straight to Assets without the shared-path check; GetUpdateAndLoadList uses it
            // for resources that need a dynamic update.
            if (Assets != null) Assets.AddLoad(ref relativePath, ref versionInfo, isAutoLoadAsset);
        }
        /// <summary>
        /// Adds a config (type 2) through the dynamic-update path; with isStartLoad the task is
        /// resolved and committed at once, otherwise it waits for StartLoad. isLoadAlway makes it
        /// load even when no update is needed.
        /// </summary>
        public void AddConfigUpdate(string abName, string dynamicLoadName, bool isStartLoad = false, bool isLoadAlway = false)
        {
            mDynamicUpdateInfoItem = new SimpleLoaderResItem(2, abName, dynamicLoadName, isLoadAlway);
            CreateUpdateTask(ref mDynamicUpdateInfoItem, isStartLoad);
        }
        public void AddABUpdate(string abName, string dynamicLoadName, bool isStartLoad = false, bool isLoadAlway = false)
        {
            mDynamicUpdateInfoItem = new SimpleLoaderResItem(1, abName, dynamicLoadName, isLoadAlway);
            CreateUpdateTask(ref mDynamicUpdateInfoItem, isStartLoad);
        }
        public void AddSteamUpdate(string abName, string dynamicLoadName,bool isStartLoad = false)
        {
            // Stream items (type 3) never set the load-always flag and are later fetched without
            // loading an asset.
            mDynamicUpdateInfoItem = new SimpleLoaderResItem(3, abName, dynamicLoadName, false);
            CreateUpdateTask(ref mDynamicUpdateInfoItem, isStartLoad);
        }
        /// <summary>
        /// Registers the item and its dependencies as pending tasks; with isStartLoad the
        /// dependency checker is reset, the pending tasks are turned into loads, and StartLoad
        /// commits them.
        /// </summary>
        private void CreateUpdateTask(ref SimpleLoaderResItem item, bool isStartLoad = false)
        {
            AddUpdateTasks(ref item);
            CheckDependences(ref item);
            if (isStartLoad)
            {
                if(mDependencesCreater!=null) mDependencesCreater.ResetDependenceChecked();
                GetUpdateAndLoadList();
                StartLoad();
            }
            // Because item is passed by ref, this clears the mDynamicUpdateInfoItem field that the
            // Add*Update callers passed in.
            item = null;
        }

        
        private void AddUpdateTasks(ref SimpleLoaderResItem item)
        {
            if (mTaskAdded == null) mTaskAdded = new KeyValueList<string, bool>();
            if (mDynamicUpdateLoaderInfos == null) mDynamicUpdateLoaderInfos = new List<SimpleLoaderResItem>();
            string name = item.DynamicLoadName;
            // Tasks are deduplicated by DynamicLoadName; mTaskAdded is not cleared when the
            // pending list is flushed, so a name added once is ignored until Dispose reclaims the
            // map.
            if(!mTaskAdded.IsContainsKey(name))
            {
                mTaskAdded[name]= true;
                mDynamicUpdateLoaderInfos.Add(item);
            }
        }
        private void CheckDependences(ref SimpleLoaderResItem item)
        {
            // Items without an AB name have no dependencies to collect.
            if (item.ABName.IsNullOrEmpty()) return;

            if (mDependencesCreater == null)
            {
                mDependencesResult = new List<string>();
                mDependencesCreater = new DependencesCreater(mDependencesResult);
                mDependencesCreater.OnlyGetDependeces = true;

            }
            // The name "res" is appended to the checker's waiting list as it is, without asking
            // for its dependencies.
            if (item.ABName == "res")
            {
                string target = item.ABName;
                List<string> waitingList = mDependencesCreater.ABWaitingList;
                mDependencesCreater.AppendQueue(ref waitingList, ref target);
            }
            else
                mDependencesCreater.AddDependencies(item.ABName);

            // Each waiting-list entry becomes a task with the parent's load type; entries already
            // added are filtered by the name check in AddUpdateTasks.
            List<string> depens = mDependencesCreater.ABWaitingList;
            int count = depens.Count;
            string relativePath;
            string loadName;
            SimpleLoaderResItem depenItem;

            for (int i = 0; i < count; i++)
            {
                relativePath = depens[i];
                loadName = Consts.SplitToResVersionName(relativePath, false);
                depenItem = new SimpleLoaderResItem(item.LoadType, relativePath, loadName);
                AddUpdateTasks(ref depenItem);
            }
        }
        private void GetUpdateAndLoadList()
        {
            // All pending items go out in one call and the returned version infos are matched by
            // index: with three pending items and two results, the third is neither loaded nor
            // logged.
            mDynamicUpdateVersions = IOCExtensions.Emit<List<SimpleLoaderResItem>, List<IResVersionInfo>>("GetDynamicUpdateList", mDynamicUpdateLoaderInfos, "simpleLoaderItems_ResVersionInfos", "");
            int count = mDynamicUpdateLoaderInfos.Count;
            int loadCount = mDynamicUpdateVersions.Count;
            string loadName;
            for (int i = 0; i < count; i++)
            {
                mDynamicUpdateInfoItem = mDynamicUpdateLoaderInfos[i];
                if (i < loadCount)
                {
                    mDynamicUpdateVersion = mDynamicUpdateVersions[i];
                    Singletons<Tester>.Instance.ExpressionTestValue(mDynamicUpdateVersion, Singletons<TesterAssets>.Instance.OnTestDynamicAB);
                    loadName = mDynamicUpdateInfoItem.ABName;
                    // A resource needing a dynamic update is queued with its version info, and for
                    // stream items isAutoLoadAsset is false so only the file is fetched; a
                    // resource with no update is queued after the dynamic loads only when marked
                    // load-always, otherwise just logged.
                    if (IsDynamicUpdate(ref mDynamicUpdateVersion))
                    {
                        bool isSteammingUpdate = IsSteammingUpdate(ref mDynamicUpdateInfoItem);
                        AddLoad(loadName, ref mDynamicUpdateVersion, !isSteammingUpdate);
                    }
                    else
                    {
                        if (mDynamicUpdateInfoItem.LoadAlway)
                        {
                            Assets.AddLoadItemAfterDynamics(loadName, mDynamicUpdateVersion.IsConfigFile);
                        }
                        else
                            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, 4, loadName);
                    }
                }
            }
            // Both lists are released here, so each resolve pass handles the pending tasks once.
            Utils.Reclaim(ref mDynamicUpdateVersions, true);
            Utils.Reclaim(ref mDynamicUpdateLoaderInfos, true, true);
        }
        private bool IsDynamicUpdate(ref IResVersionInfo target)
        {
            return target != null && target.IsNeedDynamicUpdate;
        }
        private bool IsSteammingUpdate(ref SimpleLoaderResItem target)
        {
            return target.LoadType == 3;
        }
        /// <summary>
        /// Removes the notified ID from the IDs this loader waits for and reports whether any
        /// remain; with no shared loads it returns false, letting the caller finish.
        /// </summary>
        private bool CheckMergeLoadRes(ref string IDValue)
        {
            bool isMergedLoad = HasMergeLoadRes();
            if (isMergedLoad)
            {
                if (mMergeLoadResIDs.IndexOf(IDValue) != -1)
                    mMergeLoadResIDs.Remove(IDValue);
                isMergedLoad = mMergeLoadResIDs.Count > 0;
            }
            return isMergedLoad;
        }
        private bool HasMergeLoadRes()
        {
            return mMergeLoadResIDs != null && mMergeLoadResIDs.Count > 0;
        }

        private void CreateAssetTemplate(ref GameObject template,ref AssetDef assetDef,ref string assetName)
        {
            // Fetches the named asset from the definition's bundle; a missing asset is not stored,
            // and a name found in two definitions keeps the later template.
            template = Assets.Manager.GetAsset(assetDef.ABPath, assetName);
            if (template != null)
            {
                if (mPrefabTemplates == null) mPrefabTemplates = new KeyValueList<string, GameObject>();
                mPrefabTemplates[assetName] = template;
            }
        }
        /// <summary>
        /// Runs from Finished before OnLoaded, so callbacks can already read templates through
        /// GetPrefabTemplate.
        /// </summary>
        private void InitPrefabTemplates()
        {
            string[] sourcepPaths;
            int count;
            string itemName;
            AssetDef assetDef;
            GameObject template = null;
            int mCount = mAssetDefs == null?0: mAssetDefs.Length;
            for(int i = 0; i< mCount; i++)
            {
                sourcepPaths = mAssetDefs[i].sourcePaths;
                count = sourcepPaths.Length;
                if (count <= 0) continue;

                for(int j = 0; j < count; j++)
                {
                    assetDef = mAssetDefs[i];
                    itemName = sourcepPaths[j];
                    CreateAssetTemplate(ref template, ref assetDef, ref itemName);
                }
            }
        }
        #endregion

        #region { 事件 }
        /// <summary>
        /// Unsubscribes, builds templates and calls OnLoaded, then leaves both static maps so later
        /// loaders request the paths afresh. Dispose follows when IsAutoRelease is set or an
        /// earlier Dispose was deferred; otherwise the owner keeps the loader and must dispose it.
        /// </summary>
        private void Finished()
        {
            Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, $"log: AssetsLoader fnished, load id is {mLoadID}");
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_ASSETS_LOADED, OnAssetsLoaded);
            InitPrefabTemplates();
            if (OnLoaded != null) OnLoaded(this);
            RemoveLoaderCached();
            if (IsAutoRelease || mIsDisposeFailed)
                Dispose();
        }
        private void OnAssetsLoaded(ref INotice param)
        {
            CommonValueNotice<string> notice = param as CommonValueNotice<string>;
            // The end notice goes out for every loaded notice received, whichever loader it names.
            NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_END, false);
            if (mLoadID.IsNullOrEmpty())
            {
                NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_ASSETS_LOADED, OnAssetsLoaded);
                return;
            }
            string value = notice.Value;
            // Example: loader "3" shares a path first requested by loader "2", so it waits for
            // ["2"]. Notice "3" sets the received flag but "2" is still pending; notice "2"
            // empties the list and, since "3" was received, Finished runs.
            bool isCanDispatch = !CheckMergeLoadRes(ref value);
            if (value == mLoadID)
            {
                IsAssetsItemNoticeRecived = true;
                if (isCanDispatch) Finished();
            }
            else if (IsAssetsItemNoticeRecived && isCanDispatch)
                Finished();
        }
        private void AddLoaderCache()
        {
            mapForMergeLoad[mLoadID] = this;
        }
        /// <summary>
        /// Keys are collected first and removed afterwards, so the path map is not changed while
        /// its key and value lists are read.
        /// </summary>
        private void RemoveLoaderCached()
        {
            mapForMergeLoad.Remove(mLoadID);
            List<string> keys = new List<string>();
            List<string> resKeys = resNameForMergeLoad.Keys;
            List<SimpleLoader> values = resNameForMergeLoad.Values;
            int count = values.Count;
            for (int i = 0; i < count; i++)
            {
                if (values[i] != this) continue;
                keys.Add(resKeys[i]);
            }

            count = keys.Count;
            for (int i = 0; i < count; i++)
            {
                resNameForMergeLoad.Remove(keys[i]);
            }
        }
        /// <summary>
        /// The first request for a path makes this loader its owner and returns false. A repeat
        /// returns true and adds the owner's LoadID once; if the owner is this loader, its own ID
        /// is added and removed again by its own notice.
        /// </summary>
        private bool CheckLoadTaskExisted(string value)
        {
            bool isKeyExisted = resNameForMergeLoad.IsContainsKey(value);
            if (!isKeyExisted)
            {
                resNameForMergeLoad[value] = this;
                return isKeyExisted;
            }
            if (mMergeLoadResIDs == null) mMergeLoadResIDs = new List<string>();
            string mergeID = resNameForMergeLoad[value].LoadID;
            if (!mMergeLoadResIDs.Contains(mergeID))
                mMergeLoadResIDs.Add(mergeID);
            return isKeyExisted;
        }
        #endregion
        #endregion

        #region ............属性(参数)............

        public GameObject GetPrefabTemplate(string assetName)
        {
            // Null when no asset definition yielded a template.
            return PrefabTemplates == null ? null : PrefabTemplates[assetName];
        }
        public KeyValueList<string, GameObject> PrefabTemplates
        {
            get { return mPrefabTemplates; }
        }

        private List<string> LoadedABNamesClone { get; set; }
        /// <summary>
        /// The names are copied from Assets on first read and cached, so later reads return the
        /// same copy until Dispose clears it; the result is null when Assets is missing and nothing
        /// was cached.
        /// </summary>
        public List<string> LoadedABNames
        {
            get
            {
                if (Assets != null && LoadedABNamesClone == null)
                {
                    int count = Assets.LoadedABNames.Count;
                    LoadedABNamesClone = new List<string>(count);
                    for (int i = 0; i < count; i++)
                    {
                        LoadedABNamesClone.Add(Assets.LoadedABNames[i]);
                    }
                }
                return LoadedABNamesClone;
            }
        }
        public float DownloadProgress
        {
            get { return Assets == null ? 0 : Assets.DownloadProgress; }
        }
        private string mLoadID;
        public string LoadID
        {
            get { return mLoadID; }
            // Writes are ignored while Assets is null; otherwise the ID is mirrored to Assets,
            // whose loaded notices carry it.
            set
            {
                if (Assets != null)
                {
                    mLoadID = value;
                    Assets.LoadID = value;
                }
            }
        }
        public AssetsItemComponent Assets { get; private set; }
        public Action<SimpleLoader> OnLoaded { get; set; }
        public string LoadingTitle { get; set; }
        public bool IsAutoRelease { get; set; }
        public bool IsWaitingQueue { get; set; }
        /// <summary>
        /// Set when this loader's own loaded notice has arrived; Finished may then run on a later
        /// notice from a loader it shares paths with.
        /// </summary>
        public bool IsAssetsItemNoticeRecived { get; set; }
        #endregion

        #region ............参数列表............
        /// <summary>
        /// Set only by the definition-array constructor; decides whether UnloadLoadedAB unloads
        /// bundles.
        /// </summary>
        private bool mIsAutoReleaseRes;
        /// <summary>
        /// Set when Dispose was called while shared loads were pending, so Finished disposes
        /// afterwards.
        /// </summary>
        private bool mIsDisposeFailed;
        private ConfDef[] mConfDefs;
        private AssetDef[] mAssetDefs;
        private DependencesCreater mDependencesCreater;
        /// <summary>
        /// Temporary slot reused by the constructor, the Add*Update methods and
        /// GetUpdateAndLoadList.
        /// </summary>
        private SimpleLoaderResItem mDynamicUpdateInfoItem;
        /// <summary>
        /// LoadIDs of loaders whose notices this loader still awaits because they own paths it also
        /// requested.
        /// </summary>
        private List<string> mMergeLoadResIDs;
        private List<string> mDependencesResult;
        private List<SimpleLoaderResItem> mDynamicUpdateLoaderInfos;
        private IResVersionInfo mDynamicUpdateVersion;
        private List<IResVersionInfo> mDynamicUpdateVersions;
        private KeyValueList<string, GameObject> mPrefabTemplates;
        private KeyValueList<string, bool> mTaskAdded;
        #endregion
    }
}
