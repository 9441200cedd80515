/*
 * Holds the signed-in player's profile in memory and mirrors it to the PlayerLocalData singleton.
 * The constructor loads the fields from local storage, FlushToLocal writes them back and persists
 * them, and an application-exit notice triggers that write. After a login, UpdateAfterLogin
 * records the account ids, flushes, requests child info and other user data through named calls,
 * and pushes account details to the TalkingData SDK. It also keeps a list of login-status
 * receivers: each one is updated when a login or logout notice arrives, and unregistered ones are
 * removed only after that pass. Lock-screen time, new-client state and day/night state come from
 * per-phone or per-account local keys and from client config.
 */
using System;

using UnityEngine;


using Jalnera.Applications.SDK;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores.Observer.Datas;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework;

namespace Jalnera.Game
{
	/// <summary>
	/// 玩家基类数据，作为 profile component 的静态数据抽离出来 
	/// </summary>
	public class ProfileProxy : Proxy, IBinderNames
	{
		/// <summary>
		/// 头像的绑定名，及其两种值：默认头像、已设置的头像
		/// </summary>
		public const string BINDER_NAME_HEAD_IMAGE = "headerImage";
		public const string BINDER_NAME_HEAD_DEFAULT = "headerDefault";
		public const string BINDER_NAME_HEAD_SET = "headerSet";

		/// <summary>
		/// 本代理通知其观察者的状态：用户概况从本地库或服务器同步、客户端配置同步
		/// </summary>
		public enum Status
		{
			STATUS_SYNC_OVERVIEW_FROM_SERVER = Consts.PROXY_NOTICE_GET_OVERVIEW_FROM_SERVER,
			STATUS_SYNC_OVERVIEW_FROM_DB = 430,
			STATUS_SYNC_OVERVIEW_FROM_DB_1 = 431,
			STATUS_SYNC_OVERVIEW_FROM_DB_2 = 432,
			STATUS_SYNC_CLIENT_CONFIG = 433,
			STATUS_SYNC_CLIENT_CONFIG_1 = 434,
			STATUS_SYNC_CLIENT_CONFIG_2 = 435,
		}

        public bool IsFirstTimeBuyLesson;
        public int hasTakedLessonNum;
        public bool FirstWechatLoginFail;
        /// <summary>
        /// Binder names this proxy exposes; the third matches the value of BINDER_NAME_HEAD_IMAGE,
        /// and the other two have no constant here.
        /// </summary>
        public string[] BinderNames { get; } = new[]
        {
            "courseTotal",
            "rewardTotal",
            "headerImage",
        };

        #region 字段
        // 年级信息
        public int EvaluationLevel { get; set; } = -1;

        // 孩子性别
        public string ChildGender { get; set; } = "1";

        // 账户信息 - 账户ID
        public string AccountId { get; set; } = string.Empty;

        // 账户信息 - 客户端的账号ID，用来确定是否需要登录
        public string ClientAccountID { get; set; } = string.Empty;

        // 账户信息 - 用户ID
        public string UserId { get; set; } = string.Empty;

        // 账户信息 - 孩子ID
        public string ChildID { get; set; } = string.Empty;

        // 账户信息 - 手机号
        public string CellPhone { get; set; } = string.Empty;

        // 年龄段
        public string AgeRange { get; set; } = string.Empty;
        
        // 昵称
        public string ChildNickName { get; set; } = string.Empty;

        // 头像地址
        public string HeadUrl { get; set; } = string.Empty;

        // 用作用户验证
        public string AccessToken { get; set; } = string.Empty;

        public int SuggestId { get; set; }
        public int StarCount { get; set; }
        public int LockResidueTime { get; set; }
        /// <summary>
        /// True only while LockResidueTime is above zero; GetLockTime is what sets that value from
        /// the stored lock data.
        /// </summary>
        public bool IsLockResidue { get { return LockResidueTime > 0; } }

        // 用作刷新 AccessToken
        public string RefreshToken { get; set; } = string.Empty;
        public bool IsExperienceCourse { get; set; }
        public bool IsLearnedDataFlush { get; set; }

        /// <summary>
        /// Backing value for SunflowerNumber; null or empty reads back as "0".
        /// </summary>
        private string mSunflowerNumber = string.Empty;
        /// <summary>
        /// Set on the first IsDaytime read, so the two timeline strings from client config are
        /// parsed only once per proxy.
        /// </summary>
        private bool mIsInitTimepoint;
        
        /// <summary>
        /// Each array holds the three colon-separated parts of a timeline value; IsDaytime compares
        /// element 0 with the current hour and element 1 with the current minute, while element 2
        /// is parsed but never compared.
        /// </summary>
        private int[] mNightTimepoint = new int[3];
        private int[] mDaytimeTimepoint = new int[3];
        private PlayerLocalData mLocalData;
        /// <summary>
        /// Indexes into mNetStatuReceivers that RemoveLoginStatuReceiver has marked; they are
        /// removed only at the end of OnLoginStatuChanged, so indexes stay valid while receivers
        /// are being updated.
        /// </summary>
        private System.Collections.Generic.List<int> mNetStatuReceiversDeleted;
        private System.Collections.Generic.List<INetLoginStatuReceiver> mNetStatuReceivers;
        
        /// <summary>
        /// Result cache for IsNewClient; it starts true and keeps its last value whenever AccountId
        /// is empty.
        /// </summary>
        private bool mIsFirstPlayGame = true;
		#endregion

		/// <summary>
		/// The lists are created before the notices are subscribed because OnLoginStatuChanged
		/// reads them; the local sync runs last so the properties start from stored values instead
		/// of their defaults.
		/// </summary>
		public ProfileProxy() : base(Consts.PROXY_PROFILE)
        {
            mLocalData = Singletons<PlayerLocalData>.Instance;
            mNetStatuReceiversDeleted = new System.Collections.Generic.List<int>();
            mNetStatuReceivers = new System.Collections.Generic.List<INetLoginStatuReceiver>();
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginStatuChanged);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_QUIT_LOGIN, OnLoginStatuChanged);
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_APPLICATION_EXITED, OnApplicationExited);
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_APPLICATION_FOCUS, OnApplicationFocus);
            SyncFromLocalData();
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mNetStatuReceivers);
            // Unsubscribes the same four handlers the constructor added, so the proxy stops
            // receiving login and application notices after a purge.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginStatuChanged);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_QUIT_LOGIN, OnLoginStatuChanged);
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_APPLICATION_EXITED, OnApplicationExited);
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_APPLICATION_FOCUS, OnApplicationFocus);
        }

        /// <summary>
        /// The notice must implement IValueHolder&lt;bool&gt;; the flush runs when its value is
        /// false.
        /// </summary>
        void OnApplicationFocus(ref INotice param)
        {
            FlushResCacheInfoByFlag(param as IValueHolder<bool>, false); // 重开 app 后刷新下载队列
        }

        /// <summary>
        /// Calls FlushResCachesInfo only when the holder's value equals compares; its two out
        /// results are discarded, and nothing happens if mLocalData is null.
        /// </summary>
        private void FlushResCacheInfoByFlag(IValueHolder<bool> param, bool compares)
        {
            if (param.GetValue() == compares)
            {
                string xx;
                int yy;
                mLocalData?.FlushResCachesInfo(out xx, out yy);
            }
        }
        
        /// <summary>
        /// Persists the profile on exit, so changes made since the last flush are kept.
        /// </summary>
        void OnApplicationExited(ref INotice param)
        {
            FlushToLocal();
        }
		
		/// <summary>
		/// Copies the stored player info into the properties; returns with nothing changed when
		/// mLocalData is null.
		/// </summary>
		private void SyncFromLocalData()
        {
            if (mLocalData == null)
            {
                return;
            }
            PlayerLocalDataInfo data = mLocalData.PlayerInfo;
            // Stored levels below 1 load as 1. FlushToLocal writes -1 when is_evaluating is false,
            // so such a player reloads with Mathf.Max(1, -1) = 1.
            EvaluationLevel = Mathf.Max(1, data.evaluation_level);
            ChildNickName = data.nickname;
            ChildGender = data.gender;
            AgeRange = data.user_age;
            BirthDay = data.birthday;
            HeadUrl = data.head;
            AccountId = data.account_id;
            UserId = data.user_id;
            ChildID = data.child_id;
            ClientChildID = data.client_child_id;
            CellPhone = data.phone_number;
            AccessToken = data.access_token;
            RefreshToken = data.refresh_token;
            ClientAccountID = data.client_account_id;
        }

        /// <summary>
        /// Evaluated, EvaluatedResultShowed and EvaluatedResultReset change only the in-memory
        /// PlayerInfo flags; the change reaches storage at the next FlushToLocal.
        /// </summary>
        public void Evaluated()
        {
            mLocalData.PlayerInfo.is_evaluating = true;
        }

        public void EvaluatedResultShowed()
        {
            mLocalData.PlayerInfo.is_evaluatiing_result_showed = true;
        }

        public void EvaluatedResultReset()
        {
            mLocalData.PlayerInfo.is_evaluatiing_result_showed = false;
        }

        /// <summary>
        /// Unlike the other flag setters, this one persists at once.
        /// </summary>
        public void EvluatingPrompted()
        {
            mLocalData.PlayerInfo.is_evaluating_prompted = true;
            FlushToLocal();
        }
		
        /// <summary>
        /// Writes the identity, contact, token and child properties back into PlayerInfo, then
        /// persists them through FlushInfos; SuggestId, StarCount, lock time and VIP state are not
        /// written.
        /// </summary>
        public void FlushToLocal()
        {
            var data = mLocalData.PlayerInfo;
            // The level is stored only for a player whose evaluation flag is set; otherwise -1 is
            // stored.
            data.evaluation_level = data.is_evaluating ? EvaluationLevel : -1;
            data.client_account_id = ClientAccountID;
            data.birthday = BirthDay;
            data.account_id = AccountId;
            data.client_child_id = ClientChildID;
            data.child_id = ChildID;
            data.phone_number = CellPhone;
            data.user_age = AgeRange;
            data.gender = ChildGender;
            data.nickname = ChildNickName;
            data.head = HeadUrl;
            data.user_id = UserId;
            data.access_token = AccessToken;
            data.refresh_token = RefreshToken;
            mLocalData.FlushInfos();
        }

        /// <summary>
        /// Drops unsaved in-memory changes by reloading from local data, then replaces the overview
        /// with a new empty one.
        /// </summary>
        public void OnClearDataInfo()
        {
            SyncFromLocalData();
            UserOverview = new UserOverviewInfo();
        }

        /// <summary>
        /// Every key is the phone number plus a suffix, so lock state is kept per CellPhone.
        /// Nothing changes unless the stored lock_state is exactly "TRUE".
        /// </summary>
        public void GetLockTime()
        {
            var lockState  = mLocalData.GetLocalStringData(CellPhone + "lock_state");
            if (lockState == "TRUE")
            {
                var tempSocket = ComponentSingletons.Get<GameSettingComponent>((int)GameSettingComponent.SettingCategory.clientConfig).clientConfig?.debug;
                {
                    // When the debug config asks for it, the configured lock time is stored as the
                    // residue and the method returns without updating LockResidueTime.
                    if (tempSocket != null && tempSocket.isApplayLockScreenTime)
                    {
                        mLocalData.UpdateLocalData(CellPhone + "lock_residueTime",tempSocket.setLockScreenTime);
                        return;
                    }
                    var localLockResidueTime = mLocalData.GetLocalIntData(CellPhone + "lock_residueTime");
                    var timestamp = mLocalData.GetLocalIntData(CellPhone + "lock_pre_timestamp");
                    int _time;
                    // Subtracts the seconds elapsed since the stored timestamp from the stored
                    // residue, measuring both against the fixed reference time built below.
                    // Example: a residue of 600 and a timestamp taken 100 seconds ago give 600 -
                    // 100 = 500. A timestamp of -1 leaves the residue as stored.
                    if (timestamp != -1)
                    {
                        DateTime dt2 = DateTime.Now;
                        DateTime dt1 = new DateTime(1970, 1, 1, 8, 0, 0);
                        int ts1 = Convert.ToInt32((dt2 - dt1).TotalSeconds) - timestamp;
                        _time = localLockResidueTime - ts1;
                    }
                    else
                    {
                        _time = localLockResidueTime;
                    }
                    if (_time > 0)
                    {
                        LockResidueTime = _time;
                    }
                    else
                    {
                        // Once the time has run out, the residue becomes 0 and lock_state is set
                        // to "FALSE", so later calls skip the calculation.
                        LockResidueTime = 0;
                        Singletons<PlayerLocalData>.Instance.UpdateLocalData(CellPhone + "lock_state", "FALSE");
                    }
                }
            }
        }
        /// <summary>
        /// Stores 0 for a new client and 1 otherwise under the account key; an empty key stores
        /// nothing.
        /// </summary>
        private void SetIsNewClientByLocalCacheValue(string cacheValue, bool value)
        {
            if (string.IsNullOrEmpty(cacheValue))
            {
                return;
            }
            mLocalData.UpdateLocalData(cacheValue, value ? 0 : 1);
        }

        /// <summary>
        /// Reads the flag that SetIsNewClientByLocalCacheValue stores: a missing key counts as new
        /// and is written as 0, and a value above 0 means not new. An empty key leaves
        /// mIsFirstPlayGame as it was.
        /// </summary>
        private void CheckIsNewClientByLocalCacheValue(string cacheValue)
        {
            if (string.IsNullOrEmpty(cacheValue))
            {
                return;
            }
            if (!mLocalData.HasKey(cacheValue))
            {
                mIsFirstPlayGame = true;
                mLocalData.UpdateLocalData(cacheValue, 0);
            }
            else
            {
                if (mLocalData.GetLocalIntData(cacheValue) > 0)
                {
                    mIsFirstPlayGame = false;
                }
                else
                {
                    mIsFirstPlayGame = true;
                }
            }
        }

        /// <summary>
        /// These read the flags straight from PlayerInfo, so they reflect the setters above even
        /// before any flush.
        /// </summary>
        public bool IsEvaluated => mLocalData.PlayerInfo.is_evaluating;
        public bool IsEvaluatedResultShowed => mLocalData.PlayerInfo.is_evaluatiing_result_showed;
        public bool IsEvaluatingPrompted => mLocalData.PlayerInfo.is_evaluating_prompted;

        public bool IsVipPlayer { get; set; }
        public bool IsGetPreCourse { get; set; }
        public string BirthDay { get; set; }
        public string ClientChildID { get; set; }

        public string SunflowerNumber
        {
            get
            {
                if (string.IsNullOrEmpty(mSunflowerNumber))
                {
                    mSunflowerNumber = "0";
                }

                return mSunflowerNumber;
            }

            set
            {
                mSunflowerNumber = value;
            }
        }

        public Sprite Header { get; set; }
        float mResidueTime = 5f;
        public float ResidueTime
        {
            get
            {
                return mResidueTime;
            }
            // Negative values are clamped to 0 (for example, -2 becomes 0), and observers are
            // notified on every set, even when the value is unchanged. The pooled notice goes back
            // to the pool right after Notify, so observers should not hold on to it.
            set
            {
                mResidueTime = value;
                mResidueTime = Mathf.Max(0f, mResidueTime);
                var notice = Pooling<Notice>.From();
                notice.Reinit(Consts.NOTICE_RESIDUE_TIME_CHANGED, -1);
                Notify(notice);
                Pooling<Notice>.To(notice);
            }
        }
        
        public UserOverviewInfo UserOverview { get; set; }

        /// <summary>
        /// The getter can write to local storage: reading it for an account with no stored key
        /// records that account as new.
        /// </summary>
        public bool IsNewClient
        {
            get
            {
                CheckIsNewClientByLocalCacheValue(AccountId);
                return mIsFirstPlayGame;
            }
            set
            {
                SetIsNewClientByLocalCacheValue(AccountId, value);
            }
        }

        public bool IsDaytime
        {
            get
            {
                // Both timelines are read from the LocalSystem client config on the first call;
                // each must have at least three colon-separated integer parts, or parsing fails.
                if (!mIsInitTimepoint)
                {
                    mIsInitTimepoint = true;
                    var cfgSocket = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem");
                    var strs = cfgSocket["night_timeline"].str.Split(':');
                    for (var i = 0; i < 3; i++)
                    {
                        mNightTimepoint[i] = int.Parse(strs[i]);
                    }

                    strs = cfgSocket["daytime_timeline"].str.Split(':');
                    for (var i = 0; i < 3; i++)
                    {
                        mDaytimeTimepoint[i] = int.Parse(strs[i]);
                    }
                }
                var time = TimeUtils.CurrentSystemTimeInHour;
                // Daytime is any hour strictly between the daytime and night hours, plus the
                // daytime hour after its minute and the night hour before its minute. Example:
                // with daytime 7:30 and night 21:00, 7:45 is true, while 7:10 and 21:10 are false.
                if (mNightTimepoint[0] > time && mDaytimeTimepoint[0] < time)
                {
                    return true;
                }
                if (mDaytimeTimepoint[0] == time && mDaytimeTimepoint[1] < TimeUtils.CurrentSystemTimeInMinute)
                {
                    return true;
                }
                if (mNightTimepoint[0] == time && mNightTimepoint[1] > TimeUtils.CurrentSystemTimeInMinute)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Requires both a logged-in local player and the VIP flag set through IsVipPlayer.
        /// </summary>
        public bool HasVipPermissions => Singletons<PlayerLocalData>.Instance.IsLogined && IsVipPlayer;

        /// <summary>
        /// The new ids are flushed before the child request, so local storage already holds them.
        /// Child info is requested only when a callback is given, and the other user data only when
        /// isGetDataAfterLogin is true.
        /// </summary>
        public void UpdateAfterLogin(ref UserDataInfo info, NoticeDelegate getChildInfoCallBack, bool isAuto = true, bool isGetDataAfterLogin = true)
        {
            UserId = info.user_id;
            ClientAccountID = info.account_id;

            FlushToLocal();

            UpdateChildDataAfterLogin(ref info, getChildInfoCallBack);
            if (isGetDataAfterLogin)
            {
                UpdateLoginedUserData(isAuto);
            }
        }

        /// <summary>
        /// Fires the named requests for login success, VIP state, activity list and pre-course,
        /// then asks observers to refresh the cash-back page and resends the analytics data.
        /// </summary>
        public void UpdateLoginedUserData(bool isAutoLogin = true)
        {
            // 获取当前用户一些信息
            MethodParmsExtensions.VarEnd<INotice>("SetLoginSuccess", "Notice", null, false);
            MethodParmsExtensions.VarEnd<INotice>("GetIsVipPlayer", "Notice", null, false);
            MethodParmsExtensions.VarEnd<INotice>("GetActivityList", "Notice", null, false);
            MethodParmsExtensions.VarEnd<INetGameNotice>("IsGetPreCourse", "NetGameNotice", null, false);
            ApplicationExtensions.Notify(this, Consts.PROXY_NOTICE_REFRESH_CASH_BACK_PAGE);
            SetBaseTalkingData();
        }

        /// <summary>
        /// Without a callback nothing is requested. Otherwise the callback is registered before the
        /// child-information request, so the reply can reach it. Both this path and
        /// UpdateLoginedUserData call SetBaseTalkingData.
        /// </summary>
        private void UpdateChildDataAfterLogin(ref UserDataInfo info, NoticeDelegate getChildInfoCallBack)
        {
            if (getChildInfoCallBack == null)
            {
                return;
            }
            IOCExtensions.AddNotices(getChildInfoCallBack);
            Singletons<TesterApp>.Instance.IsChildrenInfoError(info.client_user_id, 1);
            MethodParmsExtensions.VarEnd<IProfileNetNotice>(MethodParmsExtensions.Var<string>("GetChildInformationFromServer", info.client_user_id), "NetNotice", null, false);
            SetBaseTalkingData();
        }

        /// <summary>
        /// Sends the store hour-list request, then pushes the account, age, gender and nickname to
        /// the analytics SDK.
        /// </summary>
        private void SetBaseTalkingData()
        {
            StoreListNotice storeListNotice = new StoreListNotice();
            storeListNotice.SendGetHourList();
            
            ITalkingDataSDK IDA = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();

            IDA.SetAccount(ClientAccountID); //客户端账号
            IDA.SetAccountType(AcountType.Registered); //账号类型
            IDA.SetGameServer("1");
            // Age is set only when BirthDay parses as a date. Age is year difference
            // only, with a minimum of 1.
            System.DateTime birthDate;
            if (System.DateTime.TryParse(BirthDay, out birthDate))
            {
                int Age = (System.DateTime.Now.Year - birthDate.Year);
                IDA.SetAge(Age < 1 ? 1 : Age); //年龄
            }
            // Gender "1" maps to 1; any other string maps to 2.
            int gender = ChildGender.Equals("1") ? 1 : 2;
            IDA.SetGender(gender); //性别
            IDA.SetAccountName(ChildNickName);//昵称
        }

        /// <summary>
        /// Works in two passes: first, every receiver not marked for removal gets the current login
        /// state; then the marked indexes are removed. Sorting and removing from the highest index
        /// down keeps lower indexes valid; for example, marks [3, 1] become [1, 3], and index 3 is
        /// removed before 1.
        /// </summary>
        private void OnLoginStatuChanged(ref INotice param)
        {
            var count = mNetStatuReceivers.Count;
            INetLoginStatuReceiver receiver;
            for (var i = 0; i < count; i++)
            {
                if (mNetStatuReceiversDeleted.Contains(i))
                {
                    continue;
                }
                receiver = mNetStatuReceivers[i];
                if (receiver != null)
                {
                    receiver.LoginedStatuReceiver = mLocalData.IsLogined;
                }
            }

            count = mNetStatuReceiversDeleted.Count;
            mNetStatuReceiversDeleted.Sort();
            for (int i = count - 1; i >= 0; i--)
            {
                mNetStatuReceivers.RemoveAt(mNetStatuReceiversDeleted[i]);
                if (mNetStatuReceiversDeleted[i] != 0)
                {
                    Debug.Log($"Net statu receiver logout: {mNetStatuReceiversDeleted[i]}");
                }
            }
            mNetStatuReceiversDeleted.Clear();
        }

        /// <summary>
        /// Duplicates are ignored. A new receiver gets the current state at once instead of waiting
        /// for the next login notice. A receiver that is only marked for removal is still in the
        /// list, so adding it again before the next notice does nothing.
        /// </summary>
        public void AddLoginStatuReceiver(INetLoginStatuReceiver target)
        {
            if (mNetStatuReceivers.Contains(target))
            {
                return;
            }
            target.LoginedStatuReceiver = mLocalData.IsLogined;
            mNetStatuReceivers.Add(target);
        }

        /// <summary>
        /// Only marks the receiver's index; the receiver stays in the list and is skipped until the
        /// next login or logout notice removes it. Marking the same index twice has no extra
        /// effect.
        /// </summary>
        public void RemoveLoginStatuReceiver(INetLoginStatuReceiver target)
        {
            if (!mNetStatuReceivers.Contains(target))
            {
                return;
            }
            var index = mNetStatuReceivers.IndexOf(target);
            if (mNetStatuReceiversDeleted.Contains(index))
            {
                return;
            }
            Debug.Log($"Net statu receiver logout will remove: {index}");
            mNetStatuReceiversDeleted.Add(index);
        }
    }
}
