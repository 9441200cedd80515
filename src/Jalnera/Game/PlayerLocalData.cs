/*
 * Singleton over PlayerPrefs and a resource version file, holding device, player and resource
 * cache state. The constructor subscribes to notices. On the ready notice, the instance loads
 * device info, the last account's player info and the version cache once, then forwards a sync
 * notice. On the exit notice, it drops its subscriptions. FlushInfos writes everything back,
 * storing empty account data when CleanAllInfos was called first. PlayerLocalDataKeys builds and
 * caches composite keys, including the player info key built from the stored account id.
 */
using System.Text;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Tools;
using System;
using Jalnera.Framework.Managers;
using UnityEngine;
using System.Collections.Generic;
using Jalnera.Framework;




namespace Jalnera.Game
{
    // 游戏本地数据记录
    public class PlayerLocalData : Singletons<PlayerLocalData>, IPrefabData
    {
        /// <summary>
        /// Static, so InitLocalData loads only once until FlushInfos resets the flag.
        /// </summary>
        private static bool isInited;

        /// <summary>
        /// 单例就绪的通知名：收到后读入本地数据
        /// </summary>
        public int SingletonReadyNoticeName { get; private set; }
        public PlayerLocalData()
        {
            SingletonReadyNoticeName = Consts.NOTICE_PLAYER_LOCAL_DATA_READY;
            NoticeManagerExtensions.AddNotice(SingletonReadyNoticeName, InitLocalData);
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_APPLICATION_EXITED, OnApplicationExited);
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_UPDATE_RES_INFO_CACHE, OnUpdateResInfoCache);
        }

        public PlayerLocalDataInfo PlayerInfo { get; private set; }

        public DeviceLocalDataInfo DeviceInfo { get; private set; }

        public ResVersionCachesInfo ResCachesInfo { get; private set; }

        /// <summary>
        /// 资源版本信息本地存储地址
        /// </summary>
        public string ResCachesInfoFileDir { get; } = Application.persistentDataPath + "/res_infos/" + "res_versions.txt";


        /// <summary>
        /// The getter loads device info on first use; the setter needs DeviceInfo to be loaded
        /// already.
        /// </summary>
        public bool IsLogined
        {
            get
            {
                if (DeviceInfo == null) InitDeviceInfo();
                return DeviceInfo.is_login;
            }
            set
            {
                DeviceInfo.is_login = value;
            }
        }
        // 设备与账号相关数据


        public string NetToken
        {
            get
            {
                // Loads player info on first use, keyed by the last used account.
                if (PlayerInfo == null) InitPlayerInfo();
                return PlayerInfo.access_token;
            }
        }
        
        /// <summary>
        /// 设备相关信息初始化,即设置登录状态相关的操作指标,启动至登录成功前需要初始化
        /// </summary>
        private void InitDeviceInfo()
        {
            // A missing or empty entry yields a default DeviceLocalDataInfo.
            var devInfoStr = GetLocalStringData(PlayerLocalDataKeys.DEVICE_INFO);
            if (devInfoStr.IsNullOrEmpty())
            {
                DeviceInfo = new DeviceLocalDataInfo();
            }
            else
            {
                DeviceInfo = JsonUtility.FromJson<DeviceLocalDataInfo>(devInfoStr);
            }
        }

        /// <summary>
        /// Reads the info stored under PlayerInfoKey, which is built from the stored account id. If
        /// that parse gives null, a fresh info carrying lastAccountID is made and patched.
        /// </summary>
        private void GetPlayerInfoByInfoKey(ref string lastAccountID)
        {
            var plInfoStr = GetLocalStringData(PlayerLocalDataKeys.PlayerInfoKey);
            PlayerInfo = JsonUtility.FromJson<PlayerLocalDataInfo>(plInfoStr);

            if (PlayerInfo == null)
            {
                PlayerInfo = new PlayerLocalDataInfo() { account_id = lastAccountID };
                PlayerInfo.CheckInfoPatch();
            }
        }

        /// <summary>
        /// Writes lastAccountID as the current account so the player info key can resolve to it. If
        /// the held info belongs to another account, it is first saved under PLAYER_INFO plus that
        /// account's id, then replaced by lastAccountID's info. Info for the same account is kept
        /// as it is.
        /// </summary>
        private void InitPlayerInfoFromLast(ref string lastAccountID)
        {
            UpdateLocalData(PlayerLocalDataKeys.ACCOUNT_ID, lastAccountID);
            if (PlayerInfo != null)
            {
                if (PlayerInfo.account_id != lastAccountID)
                {
                    PlayerInfo.CheckInfoPatch();

                    string key = PlayerLocalDataKeys.PLAYER_INFO + PlayerInfo.account_id;
                    string value = JsonUtility.ToJson(PlayerInfo);

                    UpdateLocalData(key, value);
                    PlayerInfo = null;
                    GetPlayerInfoByInfoKey(ref lastAccountID);
                }
            }
            else
            {
                GetPlayerInfoByInfoKey(ref lastAccountID);
            }
        }

        /// <summary>
        /// 最后使用的账号ID初始化后,设置玩家信息,并强制更新!
        /// </summary>
        private void InitPlayerInfo()
        {
            // With no last account there is nothing to load, so an empty info is used.
            string lastAccountID = GetLocalStringData(PlayerLocalDataKeys.LAST_ACCOUNT_ID);

            if (lastAccountID.IsNullOrEmpty())
            {
                PlayerInfo = new PlayerLocalDataInfo();
                return;
            }

            InitPlayerInfoFromLast(ref lastAccountID);
        }

        /// <summary>
        /// 资源版本信息初始化
        /// </summary>
        private void InitResVersionCacheInfo()
        {
            // Same path as ResCachesInfoFileDir, which FlushResCachesInfo writes to.
            string resInfoRaw = FileOperater.ReadUTF8Text(Application.persistentDataPath + "/res_infos/" + "res_versions.txt");

            // 初始化资源数据互信息;
            ResCachesInfo = new ResVersionCachesInfo();

            // With no file content, a fresh cache is committed; otherwise the file's JSON is
            // parsed and passed to Sync.
            if (resInfoRaw.IsNullOrEmpty())
            {
                ResCachesInfo.CommitCacheValue();
                return;
            }

            ResVersionCachesValue result = JsonUtility.FromJson<ResVersionCachesValue>(resInfoRaw);

            ResCachesInfo.Sync(ref result);
        }

        /// <summary>
        /// Runs on the ready notice. The handler is removed on the first call, and isInited stops a
        /// second load. Device info, player info and the resource cache load in that order before
        /// the notice is forwarded.
        /// </summary>
        private void InitLocalData(ref INotice notice)
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_PLAYER_LOCAL_DATA_READY, InitLocalData);
            if (isInited) return;
            isInited = true;

            // 权限验证标识判断,并初始化账户数据
            InitDeviceInfo();
            // 若玩家以登出状态启动,则需强制更新账户数据
            InitPlayerInfo();
            // 初始化数据缓存数据;
            InitResVersionCacheInfo();

            NoticeManagerExtensions.Send(notice, Consts.NOTICE_SYNC_PLAYER_LOCAL_DATA_TO_CLIENT_CONF, false);
        }

        // 存储所有本地客户端数据
        public void FlushInfos()
        {
            // 若处于非登陆状态,需要清除用户账户数据,避免发送服务器

            string accountID = mIsClean ? string.Empty : PlayerInfo.account_id;


            // 照顾数据未发生变化的时候APP关闭的情况
            if (!accountID.IsNullOrEmpty())
            {
                // With an account held, it is written as both the current and the last account.
                // The player info is saved under its key unless that key is empty because no
                // account id is stored. Reading PlayerInfo here needs it loaded whenever mIsClean
                // is false.
                UpdateLocalData(PlayerLocalDataKeys.ACCOUNT_ID, accountID);
                UpdateLocalData(PlayerLocalDataKeys.LAST_ACCOUNT_ID, accountID);

                var key = PlayerLocalDataKeys.PlayerInfoKey;
                if (!key.IsNullOrEmpty())
                {
                    var value = JsonUtility.ToJson(PlayerInfo);
                    UpdateLocalData(key, value);
                }
            }
            else
            {
                // After CleanAllInfos, or with no account id, both account keys are written empty,
                // so the next start loads an empty player info.
                UpdateLocalData(PlayerLocalDataKeys.ACCOUNT_ID, accountID);
                UpdateLocalData(PlayerLocalDataKeys.LAST_ACCOUNT_ID, accountID);
            }

            

            // 存储设备相关信息
            if (DeviceInfo != null)
            {
                // After CleanAllInfos, the saved login flag becomes false (true &= !true gives
                // false); otherwise it is kept.
                DeviceInfo.is_login &= !mIsClean;
                var value = JsonUtility.ToJson(DeviceInfo);
                UpdateLocalData(PlayerLocalDataKeys.DEVICE_INFO, value);
            }

            // 存储本地数据值记录
            FlushResCachesInfo(out string infoRaw, out int statu);
            Flush();
            // Both flags reset, so a following InitLocalData call would load again.
            mIsClean = false;
            isInited = false;
        }

        /// <summary>
        /// Serializes the committed cache to ResCachesInfoFileDir and sets statu to 0. With no
        /// cache loaded, it sets statu to 1 and infoRaw to empty.
        /// </summary>
        public void FlushResCachesInfo(out string infoRaw, out int statu)
        {
            statu = 0; // 未发生错误;

            if (ResCachesInfo != null)
            {
                var t = Time.realtimeSinceStartup / 1000f;
                var value = ResCachesInfo.CommitCacheValue();
                infoRaw = JsonUtility.ToJson(value);
                FileOperater.WriteUTF8Text(infoRaw, this.ResCachesInfoFileDir);

                Debug.Log((Time.realtimeSinceStartup - t/1000));
                // 直接移除掉,会导致卡顿
                value.Clean();
            }
            else
            {
                statu = 1; // ERROR;
                infoRaw = string.Empty;
            }
        }

        /// <summary>保存PlayerPrefs的存储数据,尽量不要频繁使用,否则会卡IO,寻路时避免调用</summary>
        public void Flush()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Needs ResCachesInfo loaded; unlike GetAppVersionForRes, there is no null check here.
        /// </summary>
        public string GetResVersionFromLocal(string dirKey, out int statu, string defaultVersion = "0")
        {
            return ResCachesInfo.GetResVersionFromLocal(dirKey, out statu, defaultVersion);
        }

        /// <summary>
        /// Stamps the notice with the current app version before the cache records it; the update
        /// is skipped when the cache is not loaded.
        /// </summary>
        private void OnUpdateResInfoCache(ref INotice param)
        {
            var resInfo = param as ResourceInfoNotice;

            Singletons<Tester>.Instance.Log(18, !resInfo.resDir.IsNullOrEmpty(), resInfo.versionCacheKey, resInfo.resDir);

            Singletons<Tester>.Instance.Log(-1, ResCachesInfo == null, "error: Player local data res version is missing.");

            resInfo.appVersion = Framework.Tools.Singletons<Services>.Instance.AppVersion;

            ResCachesInfo?.UpdateResVersionCache(ref resInfo);
        }

        private void OnApplicationExited(ref INotice param)
        {
            // Both handlers registered in the constructor are dropped on exit.
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_APPLICATION_EXITED, OnApplicationExited);
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_UPDATE_RES_INFO_CACHE, OnUpdateResInfoCache);
        }

        // 任何本地资源信息存储模块的相关操作
        #region PlayerLocalData

        // 是否存在当前本地存储key,可删除
        public bool HasKey(string keyName)
        {
            return PlayerPrefs.HasKey(keyName);
        }

        /// <summary>
        /// Deletes and logs only when the key exists.
        /// </summary>
        public void DeleteKey(string keyName)
        {
            if (PlayerPrefs.HasKey(keyName))
            {
                PlayerPrefs.DeleteKey(keyName);
                Singletons<Tester>.Instance.Log(19, keyName);
            }
        }

        // 删除PlayerPrefs之中的所有KEY
        public void DeleteAllData()
        {
            PlayerPrefs.DeleteAll();
            Flush();
            Singletons<Tester>.Instance.Log(-1, "warning: All player local data is deleted");
        }
        
        
        /// <summary>
        /// Saves current data first, then resets player info, logs out the device and resets the
        /// network token. The cached player info key is cleared last, so the next PlayerInfoKey is
        /// rebuilt from the stored account id. DeviceInfo must be loaded.
        /// </summary>
        public void CleanUserInfos(Action afterClear)
        {
            FlushInfos();
            
            PlayerInfo = new PlayerLocalDataInfo() { };
            DeviceInfo.is_login = false;

            Singletons<NetDistributer>.Instance.ResetToken();

            if (afterClear != null) afterClear.Invoke();

            
            PlayerLocalDataKeys.ClearPlayerInfoKey();
        }

        // 从PlayerPrefs中获取string数据
        public string GetLocalStringData(string keyName)
        {
            // Null, empty or missing keys read as an empty string. The int and float readers below
            // return -1, so a stored -1 looks the same as a missing key.
            string localData = string.Empty;
            if (!string.IsNullOrEmpty(keyName) && HasKey(keyName))
            {
                localData = PlayerPrefs.GetString(keyName);
            }
            return localData;
        }

        // 从PlayerPrefs中获取int数据
        public int GetLocalIntData(string keyName)
        {
            int localData = -1;
            if (!string.IsNullOrEmpty(keyName) && HasKey(keyName))
            {
                localData = PlayerPrefs.GetInt(keyName);
            }
            return localData;
        }

        // 从PlayerPrefs中获取float数据
        public float GetLocalFloatData(string keyName)
        {
            float localData = -1;
            if (!string.IsNullOrEmpty(keyName) && HasKey(keyName))
            {
                localData = PlayerPrefs.GetFloat(keyName);
            }
            return localData;
        }

        /// <summary>
        /// Reads the stored string, appends each value in order through the shared StringBuilder,
        /// writes the result back and hands it out through temp.
        /// </summary>
        public void UpdateLocalStringData(string key, ref StringBuilder sbd, ref string temp, params string[] newValues)
        {
            temp = this.GetLocalStringData(key);
            for (int i = 0, len = newValues.Length; i < len; i++)
            {
                temp = temp.Append(ref sbd, newValues[i]);
            }
            this.UpdateLocalData(key, temp);
        }

        public void UpdateLocalData(string keyName, string data)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                // Writing is skipped when the stored value is already the same.
                if (HasKey(keyName) && data == PlayerPrefs.GetString(keyName)) return;
                PlayerPrefs.SetString(keyName, data);

                // Values under keys starting with player_info_ are masked in the log.
                string logData = keyName.StartsWith(PlayerLocalDataKeys.PLAYER_INFO) ? "***" : data;
                Singletons<Tester>.Instance.Log(14, keyName, logData);
            }
        }

        public void UpdateLocalData(string keyName, int data)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                if (HasKey(keyName) && data == PlayerPrefs.GetInt(keyName)) return;
                PlayerPrefs.SetInt(keyName, data);

                Singletons<Tester>.Instance.Log(15, keyName, data.ToString());
            }
        }

        public void UpdateLocalData(string keyName, float data)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                // CompareTo is 0 only for an equal float, so any changed value is written.
                if (HasKey(keyName) && data.CompareTo(PlayerPrefs.GetFloat(keyName)) == 0) return;
                PlayerPrefs.SetFloat(keyName, data);

                Singletons<Tester>.Instance.Log(16, keyName, data.ToString());
            }
        }
        
        public void AddResToPriv(ref string res)
        {
            ResCachesInfo.AddResToPriv(ref res);
            Singletons<Tester>.Instance.Log(20, mNeedLoadFromPrivRes);
        }

        public bool HasPrivRes(string res)
        {
            return ResCachesInfo.HasPrivRes(res);
        }

        public bool HasPrivRes(ref IResVersionInfo resVersInfo)
        {
            return HasPrivRes(resVersInfo.ResourceDir);
        }

        public int RemovePrivRes(string versionPrivKey)
        {
            return ResCachesInfo.RemovePrivRes(ref versionPrivKey);
        }

        private string mNeedLoadFromPrivRes;
        #endregion

        private bool mIsClean;
        /// <summary>
        /// Only sets a flag; the next FlushInfos stores empty account data and a logged-out device,
        /// then clears the flag.
        /// </summary>
        public void CleanAllInfos()
        {
            mIsClean = true;
        }

        public void CheckAndInitDeviceInfo()
        {
            if (DeviceInfo == null)
                InitDeviceInfo();
        }

        public void HasOpenEvluatingWindow()
        {
            DeviceInfo.has_open_evaluating_window = true;
        }

        /// <summary>
        /// statu is -1 when the cache is not loaded; otherwise the cache sets it.
        /// </summary>
        public string GetAppVersionForRes(string versionCacheKey, out int statu)
        {
            if (ResCachesInfo == null)
            {
                statu = -1;
                return string.Empty;
            }
            return ResCachesInfo.GetAppVersionForRes(versionCacheKey, out statu);
        }
    }

    /// <summary>
    /// Builds composite PlayerPrefs keys and caches them by raw key. The singleton and the cache
    /// are set up on first use.
    /// </summary>
    public static class PlayerLocalDataKeys
    {
        public const string IS_NEW_APP = "is_new_app";
        public const string DEVICE_INFO = "device_info";
        public const string PLAYER_INFO = "player_info_";
        public const string LAST_ACCOUNT_ID = "last_account_id";
        public const string ACCOUNT_ID = "account_id";


        private const string APP_VERSION = "app_version";
        private const string NEED_LOAD_FROM_PRIV_RES_KEY = "need_load_from_priv_res";
        public const string RES_VERSION_CACHE_INFO_KEY = "res_version_caches";

        static StringBuilder sbd;
        static PlayerLocalData mPlayerLocalData;

        static KeyValueList<string, string> mLocalCombinationKeys;

        /// <summary>
        /// Returns the cached key if present, otherwise builds it. For the player info key, the
        /// result is empty while no account id is stored.
        /// </summary>
        private static string GetCombinationKey(string keyRaw)
        {
            CheckPlayerLocalDataNotEmpty();

            string result = string.Empty;
            if (mLocalCombinationKeys.IsContainsKey(keyRaw))
            {
                result = mLocalCombinationKeys[keyRaw];
            }
            else
            {
                CreateCombinationKey(ref keyRaw, ref result);
            }
            return result;
        }

        private static void CreateCombinationKey(ref string keyRaw, ref string result)
        {
            switch (keyRaw)
            {
                case APP_VERSION:
                case NEED_LOAD_FROM_PRIV_RES_KEY:
                    // The version and private-resource keys are the raw key with "2" appended
                    // through the Append extension.
                    mLocalCombinationKeys[keyRaw] = keyRaw.Append(ref sbd, 2.ToString());
                    break;
                case PLAYER_INFO:
                    // The player info key is PLAYER_INFO followed by the stored account id. With
                    // no id nothing is cached, so a later call tries again. Once cached, the key
                    // stays until ClearPlayerInfoKey, even if ACCOUNT_ID changes.
                    string accountID = mPlayerLocalData.GetLocalStringData(ACCOUNT_ID);
                    if (accountID.IsNullOrEmpty())
                    {
                        result = string.Empty;
                        return;
                    }
                    mLocalCombinationKeys[keyRaw] = keyRaw.Append(ref sbd, accountID);
                    break;
                default:
                    break;
            }
            result = mLocalCombinationKeys[keyRaw];
        }

        private static void CheckPlayerLocalDataNotEmpty()
        {
            if (mPlayerLocalData == null)
            {
                mLocalCombinationKeys = new KeyValueList<string, string>();
                mPlayerLocalData = Singletons<PlayerLocalData>.Instance;
            }
        }

        public static string ApplcationVersionKey { get { return GetCombinationKey(APP_VERSION); } }

        public static string NeedLoadFromPrivRes { get { return GetCombinationKey(NEED_LOAD_FROM_PRIV_RES_KEY); } }

        public static string PlayerInfoKey { get { return GetCombinationKey(PLAYER_INFO); } }

        /// <summary>
        /// Forces the next PlayerInfoKey read to rebuild from the current stored account id.
        /// </summary>
        public static void ClearPlayerInfoKey()
        {
            CheckPlayerLocalDataNotEmpty();
            mLocalCombinationKeys.Remove(PLAYER_INFO);
        }
    }
}
