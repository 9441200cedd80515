/*
 * Keeps the child's remaining play time in step with the server and locks the client when the time
 * runs out. Execute handles a GET of the time, a POST that sets it, and the handover of the
 * lockdown view. A successful set is followed by a fresh GET, and each GET result is written into
 * the profile and broadcast as ResidueTimeChanged. As the profile's observer, the command checks
 * the time on scene load and shows or hides the lockdown view, and it defers that check until the
 * view is handed over. On application pause it uploads the remaining time minus the time the
 * pooled notice reports as used.
 */
namespace Jalnera.Game
{
    using Jalnera.Applications;
    using Jalnera.Applications.Interfaces;
    using Jalnera.Applications.UI;
    using Jalnera.Framework;
    using Jalnera.Framework.Cores.Commands;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Loaders;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using System;
    using UnityEngine;

    /// <summary>
    /// 请求游戏时间的命令
    /// </summary>
    public class NetGameTimeCommand : Command, IObserver
    {
        #region sub commands

        public const int SUB_GET_GAME_TIME = 0;
        public const int SUB_SET_GAME_TIME = 1;
        public const int SUB_SET_CLIENT_LOCKDOWN_SPINE = 2;
        public const int SUB_AWAKE_CLIENT_LOCKDOWN_CHECK = 3;

        #endregion

        /// <summary>
        /// Config with the asset names, the day and night animation names and the day/night
        /// settings. InitCommand creates an empty one when none is serialized.
        /// </summary>
        [SerializeField]
        private ClientSleepingConfig m_Data;
        /// <summary>
        /// View shown while locked. It is supplied through SUB_SET_CLIENT_LOCKDOWN_SPINE and may
        /// still be null when CheckView runs.
        /// </summary>
        [SerializeField]
        private ClientLockDownRefComponent m_View;

        /// <summary>
        /// True after CheckView has applied the lock, so the unlock branch runs only on a
        /// locked-to-unlocked change.
        /// </summary>
        private bool isLocked;

        /// <summary>
        /// Set by the first successful time GET. Until then, OnApplicationPause uploads nothing.
        /// </summary>
        private bool mIsAwakeClientUnlockCheck;
        /// <summary>
        /// Set when CheckView ran without a view, so that the check is repeated when the view is
        /// handed over.
        /// </summary>
        private bool mApplyUpdateLate;

        /// <summary>
        /// Last residue time sent to the server by SetGameTime.
        /// </summary>
        private float mResidueTime;

        /// <summary>
        /// Cached by the Profile getter. Execute reads Profile first, so this field is filled
        /// before the branches use it directly.
        /// </summary>
        private ProfileProxy mProfile;
        private NetDistributer mNetDistributer;

        /// <summary>
        /// Limits LoadView's log message to once per command instance.
        /// </summary>
        private bool mIsLogViewNull;
        protected override void Purge()
        {
            base.Purge();
            // Removes the observer registration made in Execute before the reference is dropped.
            if (mProfile != null)
            {
                mProfile.UnRegister(this);
            }
            m_Data = null;
            m_View = null;
            mProfile = null;
            mNetDistributer = null;
        }
        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
            // Falls back to runtime-created assets, so m_Data and its dayNightConfig are not null
            // when CheckView reads them.
            if (m_Data == null)
            {
                m_Data = ScriptableObject.CreateInstance<ClientSleepingConfig>();
                m_Data.dayNightConfig = ScriptableObject.CreateInstance<DayNightConfig>();
            }
        }

        private void LoadView()
        {
            if (m_View == null && !mIsLogViewNull)
            {
                mIsLogViewNull = true;
                DebugUtils.LogInColor("TODO: get the game lockdown asset.");
            }
        }

        /// <summary>
        /// 当资产加载完成
        /// </summary>
        private void OnAssetsLoaded(Jalnera.Framework.Loaders.SimpleLoader loader)
        {
            loader.Dispose();
            var bundlesManager = Singletons<AssetBundlesManager>.Instance;
            GameObject asset = bundlesManager.GetAsset<GameObject>(m_Data.ABName, m_Data.AssetName);
            if (asset != null)
            {
                var objectPool = Singletons<GameObjectPoolManager>.Instance;
                objectPool.FromPool(
                    Consts.POOL_ASSET_SLEEPING_BG,
                    ref asset,
                    null,
                    true
                    );
            }

        }

        public override void Execute(ICommandParam param)
        {
            if (mNetDistributer == null)
            {
                mNetDistributer = Singletons<NetDistributer>.Instance;
            }

            // Reading Profile here also fills mProfile, which the GET branch and SetGameTime use
            // without a null check.
            Profile.Register(this);
            // Null for other notice types. Only the SUB_SET_GAME_TIME branch reads it.
            ClientLockDownTimeNotice clientLockDownNotice = param as ClientLockDownTimeNotice;
            string action = string.Empty;
            WWWForm formData = null;
            KeyValueList<string, string> getParam = new KeyValueList<string, string>();
            switch (param.SubCommand)
            {
                case SUB_GET_GAME_TIME:
                    // The server keys play time by child ID and by the current game ID.
                    getParam.Put("child_id", mProfile.ChildID);
                    getParam.Put("subject", Singletons<Services>.Instance.CurrentGameID.ToString());
                    action = "v1/game/getTime";
                    mNetDistributer.SendGET(action, ref getParam, OnGetGameTimeSuccess, OnGetGameTimeFailed);
                    break;
                case SUB_SET_GAME_TIME:
                    SetGameTime(clientLockDownNotice, formData, action);
                    break;
                case SUB_SET_CLIENT_LOCKDOWN_SPINE:
                    CommonValueNotice<ClientLockDownRefComponent> comView = param as CommonValueNotice<ClientLockDownRefComponent>;
                    m_View = comView.Value;
                    // A check that found no view earlier is replayed now that the view exists.
                    if (mApplyUpdateLate)
                    {
                        CheckView();
                    }
                    break;
            }
        }

        private void SetGameTime(ClientLockDownTimeNotice clientLockDownNotice, WWWForm formData, string action)
        {
            // Only the notice's residueTime is used; the form and action passed in are rebuilt
            // below.
            mResidueTime = clientLockDownNotice.residueTime;
            Debug.Log("set game time = "+ mResidueTime);
            formData = new WWWForm();
            formData.AddField("child_id", mProfile.ChildID);
            formData.AddField("residue_time", mResidueTime.ToString());
            formData.AddField("subject", Singletons<Services>.Instance.CurrentGameID.ToString());
            action = "v1/game/setTime";
            // On success, the view's IsCloseExtend is reset before the follow-up GET refreshes the
            // profile. A failure does nothing.
            mNetDistributer.SendPOST(action, ref formData, (JSONObject result) =>
            {
                if (m_View != null)
                {
                    m_View.IsCloseExtend = false;
                }
                OnSetGameTimeSuccess(result);
            }, OnSetGameTimeFailed, true);
        }

        private void OnSetGameTimeSuccess(JSONObject result)
        {
            DebugUtils.LogToDevice("Set game time success.");

            // The value just sent is not written to the profile. It is read back with a GET, so
            // the profile holds the server's value.
            KeyValueList<string, string> getParam = new KeyValueList<string, string>();
            getParam.Put("child_id", mProfile.ChildID);
            getParam.Put("subject", Singletons<Services>.Instance.CurrentGameID.ToString());
            string action = "v1/game/getTime";
            mNetDistributer.SendGET(action, ref getParam, OnGetGameTimeSuccess, OnGetGameTimeFailed, true);
        }

        private void OnGetGameTimeSuccess(JSONObject result)
        {
            Debug.Log(result.ToString());
            // Records that the server time has arrived at least once, which enables the upload in
            // OnApplicationPause.
            if (mIsAwakeClientUnlockCheck == false)
            {
                mIsAwakeClientUnlockCheck = true;
            }

            // residue_time may arrive as a JSON number or as a numeric string, such as 120 or
            // "120". Any other type leaves the profile unchanged.
            if (result["residue_time"].IsNumber)
            {
                SetProfileResidueTime(result["residue_time"].f);
                Debug.Log("get game time = " + result["residue_time"].f);
            }
            else if (result["residue_time"].IsString)
            {
                SetProfileResidueTime(float.Parse(result["residue_time"].str));
                Debug.Log("get game time = " + result["residue_time"].str);
            }
        }

        private void SetProfileResidueTime(float time)
        {
            Debug.Log("Set residue time " + time);
            mProfile.ResidueTime = time;
            // The pooled notice is returned right after Call broadcasts the value.
            CommonValueNotice<float> notice = Pooling<CommonValueNotice<float>>.From();
            notice.Call((int)ApplicationNotices.ResidueTimeChanged, time);
            Pooling<CommonValueNotice<float>>.To(notice);
        }

        private void OnGetGameTimeFailed(JSONObject result)
        {
        }

        private void OnSetGameTimeFailed(JSONObject obj)
        {
        }

        /// <summary>
        /// Applies the lock state from the profile's ResidueTime to the view, or defers the work
        /// until the view exists.
        /// </summary>
        private void CheckView()
        {
            if (m_View != null)
            {
                mApplyUpdateLate = false;
                Pooling<CommonValueNotice<float>>.From().Call(0x74, 0x408, 4);
                // Locks when no time remains: a ResidueTime of 0 or -5 locks, and 0.5 does not.
                bool needToClose = mProfile.ResidueTime <= 0;
                if (needToClose)
                {
                    isLocked = true;
                    int hourTimeState = m_Data.dayNightConfig.GetHourTimeState();
                    // An hour state of 1 or more picks the day animation and background; 0 or
                    // below picks the night ones.
                    string animationName = hourTimeState >= 1 ? m_Data.dayAnimationState : m_Data.neightAnimationState;
                    SpriteRenderer bg = hourTimeState >= 1 ? m_View.bg_day : m_View.bg_night;
                    m_View.spineDef.SetAnimation(0, animationName, true);
                    bg.gameObject.SetActive(true);

                    // Opens the IsCloseClient UI part and broadcasts NetSwitchChanged as true.
                    var clientLocktDownUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("IsCloseClient", "UISystem");
                    clientLocktDownUIAgent.IsOpen = true;
                    ((IVaildabel)clientLocktDownUIAgent).Vaild = true;
                    var lockNotice = Pooling<CommonValueNotice<bool>>.From();
                    lockNotice.Call((int)ApplicationNotices.NetSwitchChanged, true);
                    Pooling<CommonValueNotice<bool>>.To(lockNotice);
                }
                // Runs only when the lock was applied before. For example, residue 0 locks, a
                // later 30 unlocks, and a further 30 does nothing here.
                if ((!needToClose) && isLocked)
                {
                    isLocked = false;
                    var clientLocktDownUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("IsCloseClient");
                    clientLocktDownUIAgent.IsClose = true;
                    ((IVaildabel)clientLocktDownUIAgent).Vaild = true;
                    var unlockNotice = Pooling<CommonValueNotice<bool>>.From();
                    unlockNotice.Call((int)ApplicationNotices.NetSwitchChanged, false);
                    Pooling<CommonValueNotice<bool>>.To(unlockNotice);
                }
                // The view is visible exactly while the client is locked.
                m_View.gameObject.SetActive(needToClose);

            }
            else
            {

                //保存等到View加载完成再加载
                mApplyUpdateLate = true;
                LoadView();
            }
        }

        public void Notify(INotice body = null)
        {
            // Only scene loads trigger a lock check; other notice names are ignored.
            switch (body.Name)
            {
                case (int)ApplicationNotices.UnitySceneLoaded:
                    {
                        CheckView();
                        break;
                    }
            }
        }

        private void OnApplicationPause(bool pause)
        {
            // Runs on pause only, and only after a successful GET has set
            // mIsAwakeClientUnlockCheck.
            if (pause && mIsAwakeClientUnlockCheck)
            {
                if (Profile == null)
                {
                    return;
                }
                var notice = Pooling<CommonValueNotice<float>>.From();
                notice.Call(0x74, 0x408, 4);
                Debug.Log("get used time " + notice.Value);
                Debug.Log("profile residueTime " + Profile.ResidueTime);
                var clientLockDownNotice = Pooling<ClientLockDownTimeNotice>.From();
                // Remaining time is the profile time minus the notice's Value, floored at zero.
                // For example, 300 - 120 gives 180, and 100 - 150 gives 0.
                float residue = Profile.ResidueTime - notice.Value;
                residue = Mathf.Max(0, residue);
                Debug.Log("set residue time to server(application pause): "+residue);
                clientLockDownNotice.residueTime = residue;
                // Uses the same POST path as SUB_SET_GAME_TIME, so success again triggers a GET
                // that updates the profile.
                SetGameTime(clientLockDownNotice, null, string.Empty);
                Debug.Log("profile residueTime " + Profile.ResidueTime);
                // Both pooled notices are returned only after SetGameTime has read the residue
                // value.
                Pooling<ClientLockDownTimeNotice>.To(clientLockDownNotice);
                Pooling<CommonValueNotice<float>>.To(notice);
            }

        }

        public ProfileProxy Profile
        {
            get
            {
                // Fetched from DataManager on first access and then cached in mProfile.
                if (mProfile == null)
                {
                    var manager = Singletons<DataManager>.Instance;
                    mProfile = manager.GetDataProxy<ProfileProxy>(ApplicationProxys.Profile);
                }
                return mProfile;
            }

        }
        public override int Name
        {
            get
            {
                return AppNetCommandNames.NetTime;
            }
        }

    }
}
