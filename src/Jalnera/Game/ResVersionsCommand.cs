#define G_LOG

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// ResVersionsCommand responsible for load and check the resources versions, 
    /// write to memory or cache local storage, prepare for the download initialize, 
    /// the function diversity by based on the command-subcommand pattern.
    /// </summary>
    public class ResVersionsCommand : Command, IResVersionsHolder
    {
        /// <summary>Sub Command Name of get versions in initialization.</summary>
        public const int SUB_GET_VERSIONS_IN_INIT = 0;
        /// <summary>Sub Command Name of Get Resource Update Loader Object.</summary>
        public const int SUB_GET_RES_UPDATE_LOADER = 2;
        /// <summary>Sub Command Name of start load resources.</summary>
        public const int SUB_START_LOAD_RES = 3;
        /// <summary>Sub Command Name of start get the whole preload resources.</summary>
        public const int SUB_GET_PRELOAD_RES_LIST = 4;
        /// <summary>Sub Command Name of resend loading notice, when value storage in IOC container.</summary>
        public const int SUB_IS_LOADING_NOTICE_NEED_RESEND = 5;
        /// <summary>Sub Command Name of get dynamic download resources.</summary>
        public const int SUB_GET_DYNAMIC_UPDATE_RES = 6;

        /// <summary>The m client res version.</summary>
        [SerializeField]
        ResVersionConfig m_ClientResVersion = null;
        /// <summary>The m client res white list config.</summary>
        [SerializeField]
        ResWhiteListConfig m_ClientResWhiteList = null;
        /// <summary>The m pre update conf items.</summary>
        [SerializeField]
        List<PreloadItem> m_PreUpdateConfItems = null;
        /// <summary>The m pre update res items.</summary>
        [SerializeField]
        List<PreloadItem> m_PreUpdateResItems = null;

        /// <summary>The m json temp.</summary>
        string mJSONTemp;
        /// <summary>The m sbd temp.</summary>
        StringBuilder mSbdTemp;
        /// <summary>The m version temp.</summary>
        ResVersionInfo mVersionTemp;
        /// <summary>The m is net independence.</summary>
        bool mIsNetIndependence = false;

        /// <summary>The m local data.</summary>
        PlayerLocalData mLocalData = null;

        /// <summary>The m loader.</summary>
        SimpleLoader mResFirstLoader = null;

        /// <summary>The m res verision loader.</summary>
        SimpleLoader mResVerisionLoader = null;

        /// <summary>The m loading notice.</summary>
        ILoadingNotice mVersionResLoadingNotice = null;

        /// <summary>The m res first checks.</summary>
        List<string> mResFirstChecks = null;
        /// <summary>The m newer version code cache.</summary>
        KeyValueList<string, int> mNewerVersionCodeCache = new KeyValueList<string, int>();

        /// <summary>The m will auto update infos.</summary>
        List<IResVersionInfo> mWillAutoUpdateInfos = null;
        /// <summary>The m version comparer.</summary>
        ResVersionComparer mVersionComparer = null;

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        public override int Name { get { return Consts.COMMAND_RES_VERSION; } }

        /// <summary>Gets the client res version.</summary>
        /// <value>The client res version.</value>
        public ResVersionConfig ClientResVersion { get { return m_ClientResVersion; } }

        /// <summary>Gets the total of auto update file.</summary>
        /// <value>The total of the res auto.</value>
        public int AutoUpdateTotal { get; private set; }

        /// <summary>Checks the not empty.</summary>
        void CheckNotEmpty() 
        {
            // Lazy setup on the first Execute; the comparer needs the local data, so both are
            // created together.
            if (mLocalData == null)
            {
                mLocalData = Singletons<PlayerLocalData>.Instance;
                mVersionComparer = new ResVersionComparer(this, mLocalData);
            }
            // Preload names are gathered once; later Execute calls reuse the same list and
            // auto-update info list.
            if (mWillAutoUpdateInfos == null)
            {
                mWillAutoUpdateInfos = new List<IResVersionInfo>();
                InitPreloadResInfoItems();
            }
        }

        /// <summary>Inits the preload res info items.</summary>
        void InitPreloadResInfoItems()
        {
            m_ClientResVersion.SyncDynamicLoadTestSample();
            // The first-batch name list is built from config items first, then resource items, and
            // is never rebuilt.
            if (mResFirstChecks == null)
            {
                mResFirstChecks = new List<string>();
                int count = m_PreUpdateConfItems.Count;
                for (int i = 0; i < count; ++i)
                {
                    m_PreUpdateConfItems[i].CheckAndFillToPreloadList(ref mResFirstChecks);
                }
                count = m_PreUpdateResItems.Count;
                for (int i = 0; i < count; ++i)
                {
                    m_PreUpdateResItems[i].CheckAndFillToPreloadList(ref mResFirstChecks);
                }
            }
        }
        /// <summary>Sets the value of common value notice.</summary>
        /// <param name="value">The value.</param>
        /// <param name="notice">The notice.</param>
        /// <typeparam name="T">Any Type.</typeparam>
        void SetValueToCommonValueNotice<T>(ref T value, ref ICommandParam notice)
        {
            (notice as CommonValueNotice<T>).Value = value;
        }

        /// <summary>Executes the net independence.</summary>
        /// <param name="param">Parameter.</param>
        void ExecuteNetIndependence(ref ICommandParam param)
        {
            int sub = param.SubCommand;
            // Sub-commands handled locally clear mIsNetIndependence so Execute sends no request;
            // any other code sets it, and Execute then routes to the network path.
            switch (sub) {
                case SUB_GET_RES_UPDATE_LOADER:
                    mIsNetIndependence = false;
                    SetValueToCommonValueNotice(ref mResVerisionLoader, ref param);
                    break;
                case SUB_GET_PRELOAD_RES_LIST:
                    mIsNetIndependence = false;
                    int confCount = m_PreUpdateConfItems.Count;
                    // Example: 3 config items and 5 resource items give an array of 8, with config
                    // items at 0 to 2 and resource items at 3 to 7.
                    int count = confCount + m_PreUpdateResItems.Count;
                    PreloadItem[] items = new PreloadItem[count];
                    for (int i = 0; i < count; ++i) {
                        if (i < confCount) items[i] = m_PreUpdateConfItems[i];
                        else items[i] = m_PreUpdateResItems[i - confCount];
                    }
                    SetValueToCommonValueNotice(ref items, ref param);
                    break;
                case SUB_IS_LOADING_NOTICE_NEED_RESEND:
                    CheckResendLoadingNotice();
                    break;
                case SUB_GET_DYNAMIC_UPDATE_RES:
                    // The param must implement this value holder; otherwise the cast yields null
                    // and the call fails on first use.
                    GetDynamicUpdateRes(param as IValueHolder<List<SimpleLoaderResItem>, List<IResVersionInfo>>);
                    break;
                default:
                    mIsNetIndependence = true;
                    break;
            }
        }

        void CheckResendLoadingNotice()
        {
            mIsNetIndependence = false;
            if (mVersionResLoadingNotice != null)
            {
                // The notice is resent first, and only once it has been received is it handed to
                // the container and the preload begun.
                mVersionResLoadingNotice.Send(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, false);
                if (mVersionResLoadingNotice.IsRecivedNotice)
                {
                    int total = mVersionResLoadingNotice.ResTotalCount;
                    IOCExtensions.Store<ILoadingNotice>("LoadingNotice", mVersionResLoadingNotice);
                    // Clearing the field makes sure the same notice never starts a second preload.
                    mVersionResLoadingNotice = null;
                    ShouldPreUpdateAsset(total);
                }
            }
        }

        void GetDynamicUpdateRes(IValueHolder<List<SimpleLoaderResItem>, List<IResVersionInfo>> dynamicUpdateNotice)
        {
            mIsNetIndependence = false;
            List<SimpleLoaderResItem> loaderItems = dynamicUpdateNotice.GetValue();
            WalkDynamicUpdateLoaderItems(ref loaderItems);
            dynamicUpdateNotice.Result = mVersionComparer.WillDynUpdateInfos;
        }

        void WalkDynamicUpdateLoaderItems(ref List<SimpleLoaderResItem> loaderItems)
        {
            int count = loaderItems.Count;
            // The comparer's dynamic list is sized to the incoming items before they are walked.
            mVersionComparer.InitWillDynUpdateList(count);
            SimpleLoaderResItem item;
            string versionTemp = string.Empty;
            for (int i = 0; i < count; ++i)
            {
                item = loaderItems[i];
                mVersionComparer.SetDynamicUpdateLoaderItem(ref versionTemp, ref item);
            }
        }

        /// <summary>Execute the specified param.</summary>
        /// <param name="param">Parameter.</param>
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            CheckNotEmpty();
            ExecuteNetIndependence(ref param);
            if (mIsNetIndependence)
            {
                Services services = Singletons<Services>.Instance;
                KeyValueList<string, string> form = new KeyValueList<string, string>();
                form.Put("app_type", services.DeviceOS.ToString());
                form.Put("subject", services.CurrentGameID.ToString());
                form.Put("app_version_code", services.AppVersion);
                string action = "v1/Version/getResourceVersionList";
                DealWithResVersionNetRequest(ref action, ref form, ref param);
            }
        }

        /// <summary>Deals the with res version net request.</summary>
        /// <param name="action">Action.</param>
        /// <param name="form">Form.</param>
        /// <param name="param">Parameter.</param>
        void DealWithResVersionNetRequest(ref string action, ref KeyValueList<string, string> form, ref ICommandParam param)
        {
            switch (param.SubCommand)
            {
                case SUB_GET_VERSIONS_IN_INIT:
                    // Only this sub-command reaches the server; SUB_START_LOAD_RES works from
                    // versions already fetched.
                    Singletons<NetDistributer>.Instance.SendGET(action, ref form, OnGetInitVersionSuccess, OnGetInitVersionFailed, true);
                    break;
                case SUB_START_LOAD_RES:
                    StartLoadRes();
                    break;
            }
        }

        /// <summary>Starts the load res.</summary>
        void StartLoadRes()
        {
            // The loading screen is opened before the total is sent, so the widget is present when
            // the notice arrives.
            OpenLoading();
            SendAssetWillLoadTotal();
        }
        /// <summary>Checks the auto update version.</summary>
        /// <param name="resVersInfo">Res vers info.</param>
        /// <param name="defaultVersion">Default version.</param>
        public void CheckAutoUpdateVersion(ref IResVersionInfo resVersInfo, string defaultVersion = "")
        {
            Singletons<Tester>.Instance.ExpressionTestValue(resVersInfo, Singletons<TesterAssets>.Instance.OnTestFirstBatchesRes, true);
            int statu;
            mVersionComparer.CheckAndFillNewResVersion(ref resVersInfo, out statu);
            bool isError = IsNewerVersionBetweenSames(ref resVersInfo);
            // A non-bitwise "|" is used, so both checks always run; IsNewerVersionBetweenSames
            // must run to record the name even when statu already rejects the entry.
            if (statu != 0 | isError) return;
            if (mVersionComparer.CheckAndCacheDynamicUpdateRes(ref resVersInfo))
            {
                // A local version is only looked up for entries the comparer caches as
                // dynamic-update candidates.
                string curVersion = mVersionComparer.CheckExistsAndGetLocalVer(ref resVersInfo, out statu, 1, defaultVersion);
                if (statu == 0)
                    WillAutoUpdate(curVersion, ref resVersInfo);
            }
        }
        /// <summary>will auto check the packed version, and mark it is auto update or not</summary>
        /// <param name="curVersion">Current version.</param>
        /// <param name="resVersInfo">Res vers info.</param>
        void WillAutoUpdate(string curVersion, ref IResVersionInfo resVersInfo)
        {
            bool isDifferentVer = mVersionComparer.IsDifferentVersion(curVersion, ref resVersInfo, ref mWillAutoUpdateInfos);
            string url = resVersInfo.ResourceDir;
            // Video files are never queued for automatic download even when their version differs.
            if (isDifferentVer && !ResVersionConfig.IsVideoFile(ref url))
            {
                bool isFirstBatch = IsFirstBatchRes(ref resVersInfo);
                Singletons<Tester>.Instance.Log(23, isFirstBatch, resVersInfo.ResourceName);
                if (isFirstBatch)
                {
                    // First-batch resources go to their own loader, which runs before the version
                    // loader; they are not counted in AutoUpdateTotal.
                    if (mResFirstLoader == null) mResFirstLoader = new SimpleLoader();
                    mResFirstLoader.AddLoad(ref resVersInfo);
                }
                else
                {
                    if (resVersInfo.IsAutoUpdate)
                    {
                        // AutoUpdateTotal counts only what goes into mResVerisionLoader, and
                        // ShouldPreUpdateAsset uses it to decide between loading and skipping.
                        mResVerisionLoader.AddLoad(ref resVersInfo);
                        AutoUpdateTotal++;
                    }
                }
            }
        }


        bool IsFirstBatchRes(ref IResVersionInfo resVersInfo)
        {
            return mResFirstChecks != null &&  mResFirstChecks.IndexOf(resVersInfo.ResourceName) >= 0;
        }

        bool IsNewerVersionBetweenSames(ref IResVersionInfo resVersInfo)
        {
            bool isError = false;
            string resName = resVersInfo.ResourceName;
            // Throws if VersionCode is not a plain integer, so one malformed entry stops the whole
            // version walk.
            int verCode = int.Parse(resVersInfo.VersionCode);
            // The first sighting of a name is recorded and passes; a later entry with the same
            // name passes only if its code is strictly higher, and the cache keeps the first code,
            // not the newest.
            if (mNewerVersionCodeCache.IsContainsKey(resName))
            {
                int lastVer = mNewerVersionCodeCache[resName];
                if (verCode <= lastVer)
                {
                    isError = true;
                }
            }
            else mNewerVersionCodeCache[resName] = verCode;
            return isError;
        }

        /// <summary>Gets the res local version.</summary>
        /// <returns>The res local version.</returns>
        /// <param name="resVersInfo">Res vers info.</param>
        /// <param name="packResVer">Pack res ver.</param>
        /// <param name="result">Result.</param>
        /// <param name="defaultVersion">Default version.</param>
        /// <param name="isCheckPackedExists">Is check packed exists.</param>
        public string GetResLocalVersion(ref IResVersionInfo resVersInfo, ref ResVersion packResVer, out int result, string defaultVersion = "", bool isCheckPackedExists = true)
        {
            result = 1;
            string url = resVersInfo.ResourceDir;
            // An empty default falls back to "0", the value treated as no local version.
            string verDefault = defaultVersion.IsNullOrEmpty() ? "0" : defaultVersion;
            int status;
            string version = mLocalData.GetResVersionFromLocal(url, out status, verDefault);
            // A status of 0 triggers a second lookup with "0" as the default, so a caller-supplied
            // default is not kept in that case.
            if (status == 0)
            {
                int _status;
                version = mLocalData.GetResVersionFromLocal(url, out _status, 0.ToString());
            }
            Singletons<Tester>.Instance.Log(-1, resVersInfo.IsAutoUpdate, "log: Get res local version, statu = " + status);
            Singletons<Tester>.Instance.Log(-1, resVersInfo.IsAutoUpdate, "log: Get res local version, res name = " + resVersInfo.ResourceName);
            if (isCheckPackedExists)
            {/// when the local is empty, and exists packed file, use the packed file's version.
                if (version == 0.ToString())
                {
                    string filePath;
                    bool isExists = HasPackedResVersion(ref resVersInfo, ref packResVer, out filePath);
                    // A packed copy lends the server's version code, so the entry compares equal
                    // and is not marked for update.
                    if (isExists) version = resVersInfo.VersionCode;
                    else
                    {/// when the local version is empty, and packed file does't exists, so sign it will be update then.
                        result = 0;
                    }
                }
            }
            else result = 0;
            return version;
        }

        /// <summary>Files the exists or reset dynamic.</summary>
        /// <param name="resVersInfo">Res vers info.</param>
        /// <param name="packedResVer">Packed res ver.</param>
        public void FileExistsOrResetDynamic(ref IResVersionInfo resVersInfo, ref ResVersion packedResVer)
        {
            bool has_packed, has_priv;
            string _tempPath;
            has_packed = HasPackedResVersion(ref resVersInfo, ref packedResVer, out _tempPath);
            has_priv = mLocalData.HasPrivRes(ref resVersInfo);
            // Neither packed nor privately recorded means the file must be fetched on demand.
            if (!has_packed && !has_priv) resVersInfo.IsNeedDynamicUpdate = true;
            else
            {/// when has online cache and does't packed or has private record
                bool hasCache = HasCachedFile(ref resVersInfo, out _tempPath);
                if (has_packed)
                {
                    // A private record without a cached file on disk is stale; it is removed and
                    // the file marked for dynamic update.
                    if (has_priv && !hasCache)
                    {
                        resVersInfo.IsNeedDynamicUpdate = true;
                        mLocalData.RemovePrivRes(resVersInfo.ResourceDir);
                    }
                }
                else
                {
                    if (!hasCache)
                    {
                        resVersInfo.IsNeedDynamicUpdate = true;
                        mLocalData.RemovePrivRes(resVersInfo.ResourceDir);
                    }
                }
            }
        }

        /// <summary>Determines whether this instance has packed res version the specified resVersInfo packResVer filePath.</summary>
        /// <returns><c>true</c> if this instance has packed res version the specified resVersInfo packResVer filePath; otherwise, <c>false</c>.</returns>
        /// <param name="resVersInfo">Res vers info.</param>
        /// <param name="packedResInfo">Pack res ver.</param>
        /// <param name="filePath">File path.</param>
        bool HasPackedResVersion(ref IResVersionInfo resVersInfo, ref ResVersion packedResInfo, out string filePath)
        {
            filePath = Application.streamingAssetsPath + "/" + resVersInfo.ResourceDir;/// get asset relatively schema.
            // Existence is taken from the packed entry's flag; filePath is built but no file check
            // is made.
            bool isExists = packedResInfo.isAutoLoadUpdate;
            return isExists;
        }

        /// <summary>Determines whether this instance has cached file the specified resVersInfo filePath.</summary>
        /// <returns><c>true</c> if this instance has cached file the specified resVersInfo filePath; otherwise, <c>false</c>.</returns>
        /// <param name="resVersInfo">Res vers info.</param>
        /// <param name="filePath">File path.</param>
        bool HasCachedFile(ref IResVersionInfo resVersInfo, out string filePath)
        {
            filePath = Application.persistentDataPath + "/" + resVersInfo.ResourceDir;
            bool isExists = File.Exists(filePath);/// check the file in current namespace.
            return isExists;
        }

        bool HasResFirstNeedToLoad()
        {
            // True only when the first loader holds queued assets; an empty loader falls through
            // to NoFirstResNeedPreUpdate.
            bool has = mResFirstLoader != null && mResFirstLoader.Assets != null && mResFirstLoader.Assets.QueueSize > 0;
            return has;
        }

        /// <summary>Shoulds the update server version.</summary>
        /// <param name="list">List.</param>
        void ShouldNeedUpdateServerVersion(ref List<JSONObject> list)
        {
            Singletons<TesterApp>.Instance.CheckAndLogResVersionCountIsEmpty(ref list);
            string pattern = GExtension.Append("AB_Res/", ref mSbdTemp, "res/");// "AB_Res/res/"
            int index;
            string url;
            IResVersionInfo info;
            string packedResVersionCode = mVersionComparer.GetManifestResVersion();
            List<string> specialSymbolVersions = m_ClientResVersion.deleteVersions;
            int count = list.Count;
            List<IResVersionInfo> allResVersionInfos = new List<IResVersionInfo>();
            for (int i = 0; i < count; ++i)
            {
                mJSONTemp = list[i].ToString();
                mVersionTemp = JsonUtility.FromJson<ResVersionInfo>(mJSONTemp);
                // Removes only the first "s" in the URL, wherever it falls; an index of -1 here
                // would make Remove throw, so every URL from the server must contain an "s".
                index = mVersionTemp.resource_url.IndexOf("s", StringComparison.Ordinal);
                mVersionTemp.resource_url = mVersionTemp.resource_url.Remove(index, 1);
                url = mVersionTemp.resource_dir;
                // Dirs listed in deleteVersions are skipped completely: never compared, never
                // loaded and never passed to ResAutoUpdateOrResetVersion.
                if (!specialSymbolVersions.Contains(url))
                {
                    index = url.IndexOf(pattern, StringComparison.Ordinal);
                    // Entries whose dir lacks the "AB_Res/res/" pattern count as config; a dir
                    // that merely contains it elsewhere still counts as a resource.
                    mVersionTemp.isConfig = index == -1;
                    info = mVersionTemp;
                    allResVersionInfos.Add(info);
                    mVersionComparer.ShouldRealignVersion(ref info);
                    CheckResMainestVersion(ref info, ref packedResVersionCode);
                }
            }
            // Runs once after the loop over the full filtered list, so the comparer sees every
            // entry together rather than one at a time.
            mVersionComparer.ResAutoUpdateOrResetVersion(ref allResVersionInfos, ref packedResVersionCode);
            mVersionTemp = null;
            mJSONTemp = string.Empty;
            // The per-name cache is cleared after each server list, so duplicate detection only
            // spans one response.
            mNewerVersionCodeCache.Clear(false);
            Utils.Reclaim(ref allResVersionInfos, true, false);
        }

        void CheckResMainestVersion(ref IResVersionInfo info, ref string packedResVersionCode)
        {
            // Only the entry named "res" rebuilds the first loader, dropping any first-batch items
            // queued before it; "res" is always queued, its versioned entry only when a dynamic
            // update is needed.
            if (mVersionTemp.resource_name == "res" && info.ResourceName.Equals("res"))
            {/// judge the resources dynamic update.
                mVersionComparer.InitWillDynUpdateList(0);
                mVersionComparer.CheckDynamicUpdateRes(ref info, packedResVersionCode);
                // The old first loader is disposed before being replaced so its queue is not left
                // alive.
                if (mResFirstLoader != null) mResFirstLoader.Dispose();
                mResFirstLoader = new SimpleLoader();
                if (info.IsNeedDynamicUpdate) mResFirstLoader.AddLoad(ref info);
                mResFirstLoader.AddLoad(0, "res");
            }
        }

        /// <summary>Opens the loading ui.</summary>
        void OpenLoading()
        {
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("LoadingWidget", "UISystem");
            agent.ABName = Consts.GetUIABName("ui_loading_widget", true);
            agent.IsOpen = true;
            agent.Vaild = true;
        }
        void SendAssetWillLoadTotal()
        {
            string NoticeID = "LoadingNotice";
            ILoadingNotice notice = "StartPreLoading".VarEnd<ILoadingNotice>(NoticeID, null, false);
            if (notice != null)
            {
                // Received notice: preload starts now. Otherwise it is kept, and
                // CheckResendLoadingNotice starts the preload later; any previously held notice is
                // stored first so it is not lost.
                if (notice.IsRecivedNotice)
                {
                    ShouldPreUpdateAsset(AutoUpdateTotal);
                    IOCExtensions.Store(NoticeID, notice);
                }
                else
                {
                    if (mVersionResLoadingNotice != null)
                        IOCExtensions.Store(NoticeID, mVersionResLoadingNotice);
                    mVersionResLoadingNotice = notice;
                }
            }
            else ShouldPreUpdateAsset(AutoUpdateTotal);
        }

        /// <summary>Skips the asset pre update.</summary>
        void SkipAssetPreUpdate(int time)
        {
            IOCExtensions.Emit<string>("SkipAssetsPreUpdate", mResVerisionLoader.LoadID, "GetStringNotice", "");
        }

        #region ==Load Event==
        /// <summary>Ons the get init version success.</summary>
        /// <param name="result">Result.</param>
        void OnGetInitVersionSuccess(JSONObject result)
        {
            AutoUpdateTotal = 0;
            // Each successful response starts from a fresh version loader and a zero total, so
            // repeat requests do not stack downloads.
            if (mResVerisionLoader != null) mResVerisionLoader.Dispose();
            mResVerisionLoader = new SimpleLoader();
            ShouldNeedUpdateServerVersion(ref result.list);
            // When first-batch files exist, completion is reported only after they load; otherwise
            // at once.
            if (HasResFirstNeedToLoad())
            {
                // The handler is attached before StartLoad so a load that completes immediately
                // still reaches it.
                mResFirstLoader.OnLoaded += ResFirstLoaded;
                mResFirstLoader.StartLoad();
            }
            else NoFirstResNeedPreUpdate();
        }

        void ResVersionsChecked()
        {
            IResVersionGetNotice notice = IOCExtensions.Resolve<IResVersionGetNotice>("ResVersionGetNotice", "");
            notice.Result = mWillAutoUpdateInfos;
            notice.Send(Consts.NOTICE_RES_VERSION_GET, true);
        }

        void ResFirstLoaded(SimpleLoader target)
        {
            mResFirstLoader.Dispose();
            // Deferred through GameUpdater, so the checked notice is sent after the loaded
            // callback returns rather than inside it.
            Singletons<GameUpdater>.Instance.CallLater(AfterFirstResPreUpdated);
        }

        /// <summary>Ons the get init version failed.</summary>
        /// <param name="result">Result.</param>
        void OnGetInitVersionFailed(JSONObject result)
        {
            Singletons<TesterApp>.Instance.LogResUpdateFailed();
            #region == Net ==
            int retCode = (int)result["ret_code"].n;
            // A retry is requested only when the ret_code check approves; otherwise the failure is
            // just logged.
            if ("CheckNetRequestRetCode".Var(retCode).VarEnd("GetBoolNotice", true, false))
            {/// do check net request is ok or not.
                IOCExtensions.Appoints<INotice>("GetResVersion", "", null);
            }/// otherwise do nothing.
            #endregion
        }

        void NoFirstResNeedPreUpdate()
        {
            if (mResFirstLoader != null)
            {
                mResFirstLoader.Dispose();
                mResFirstLoader = null;
            }
            ResVersionsChecked();
        }

        void ShouldPreUpdateAsset(int resCount)
        {
            // With nothing to auto-update, a skip is emitted on a later update; otherwise the loader
            // is started by the one who waits for it (PreloadCommand.OnResVersionGet, on 2036 below).
            if (resCount <= 0) Singletons<GameUpdater>.Instance.CallLater(SkipAssetPreUpdate);
            ResVersionsChecked();
            // The list is cleared after the checked notice has been sent, since the notice holds
            // this same list as its Result.
            mWillAutoUpdateInfos.Clear();
        }

        void AfterFirstResPreUpdated(int time)
        {
            ResVersionsChecked();/// the first preloaded, make possed to show login ui.
        }
        #endregion
    }
}
