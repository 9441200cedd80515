/*
 * Runs the navigation step shown after a scene change. On its first display it loads two asset
 * bundles, instantiates the navigation prefab and hands the navigation controller a MoveDirector.
 * On later displays it only re-sends a navigation notice. Each display also checks whether the
 * lock screen must be shown, and IsWaitingLoading, which the transition state polls, is cleared
 * only once the navigation and any lock screen have both loaded. When the transition is over, the
 * island rotates at once or, while locked, the notice name is kept until the unlock notice replays
 * it.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Data;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 小岛状态第一切态，作为从鲸鱼过场到小岛状态的过渡状态
    /// </summary>
    [Obsolete("Will delete")]
    public class MissionNav1State : FState, ITransableWaitLoadingState
    {
        /// <summary>
        /// Both indexes stay -1 until ShowStateContent copies the param's currentIndex.
        /// IslandRotate compares them to decide how far the island moves.
        /// </summary>
        private int mCurIsland = -1;
        private int mLastIsland = -1;
        /// <summary>
        /// Taken from ProfileProxy.IsNewClient on first display. While it is true, the next
        /// rotation sends the first-start command with offset 5 and then clears the flag.
        /// </summary>
        private bool mIsFirstMoving = true;
        /// <summary>
        /// The notice name that OnTransitionOver receives while the lock screen is up;
        /// OnUnlockScreen replays it.
        /// </summary>
        private int tvalue;
        /// <summary>
        /// Set by IsClockSreen and read by OnTransitionOver to defer the rotation.
        /// </summary>
        private bool isLock;
        private ProfileProxy mProfileProxy;
        private ProxyEnMissions mProxyEn;
        private NavIslandParam mIslandParam;
        public MissionNav1State() : base(MissionStateNames.MISSION_NAV_1)
        {
        }
        public override void Dispose()
        {
            base.Dispose();
        }

        private bool mIsFirstNavLoaded;
        private bool mIsLockScreenLoaded;
        #region ITransableWaitLoadingState
        /// <summary>
        /// Whichever of the two loaded flags becomes true second clears IsWaitingLoading. Setting
        /// either flag to false never raises IsWaitingLoading again, so callers set it to true
        /// themselves.
        /// </summary>
        private bool IsFirstNavLoaded {
            get {
                return mIsFirstNavLoaded;
            }

            set {
                mIsFirstNavLoaded = value;
                if (mIsFirstNavLoaded && mIsLockScreenLoaded) {
                    IsWaitingLoading = false;
                }
            }
        }

        private bool IsLockScreenLoaded {
            get {
                return mIsLockScreenLoaded;
            }

            set {
                mIsLockScreenLoaded = value;
                if (mIsLockScreenLoaded && mIsFirstNavLoaded) {
                    IsWaitingLoading = false;
                }
            }
        }

	    /// <summary>
	    /// Polled by the transition state, which holds back UNLOCK_SCREEN_OVER until this is false.
	    /// </summary>
	    public bool IsWaitingLoading {
		    get;
		    set;
	    }

        #endregion

        /// <summary>
        /// Chooses between the full first-time setup and the lighter repeat path in
        /// ShowStateContent. Nothing in this class resets it.
        /// </summary>
        private bool mIsInitIsland;
        /// <summary>
        /// The proxies are fetched once and cached. The param must be a NavIslandParam, because
        /// ShowStateContent and OnAssetLoaded read its fields without a null check.
        /// </summary>
        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
			if (mProfileProxy == null) {
				mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
			}
            if (mProxyEn == null)
            {
                mProxyEn = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            }
            mIslandParam = param as NavIslandParam;
            Singletons<NetDistributer>.Instance.isShowNetError = true;
        }

        public override bool IsValid {
            get {
                return false;
            }
        }

        public override void DeinitState() {
            base.DeinitState();
            // Closes the settings page that ShowStateContent opens.
            UIService<UIManager>.Instance.GetView<EnglishChineseSettingPage>("EnglishChineseSettingPage", false).Close();
        }

        /// <summary>
        /// Runs once per lock: it unsubscribes itself, re-runs ShowStateContent (now on the repeat
        /// path, so the lock check runs again) and then performs the rotation saved in tvalue.
        /// </summary>
        void OnUnlockScreen(ref INotice param)
        {
            RemoveNotice ((int)NoticeIDs.Locked, OnUnlockScreen);
            this.ShowStateContent ();
            IslandRotate(tvalue);
        }
        
        public void ShowStateContent()
        {
            UIService<UIManager>.Instance.OpenUI(this, UIArg.CreateArg("EnglishChineseSettingPage", Consts.GetUIABName ("ui_english_chinese_setting")));
            
            if (!mIsInitIsland) {
                mIsInitIsland = true;
                // The flag is cleared before IsWaitingLoading is raised, so a setter cannot lower
                // it early. OnAssetLoaded sets the flag back to true once the bundles have loaded.
                IsFirstNavLoaded = false;
                IsWaitingLoading = true;
                // The last index is taken before loading and the current index right after, so
                // both start equal and the first non-new-client rotation continues the game.
                mLastIsland = mIslandParam.currentIndex;
                ProfileProxy proxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                mIsFirstMoving = proxy.IsNewClient;
                InitNav();
                mCurIsland = mIslandParam.currentIndex;

                IsClockSreen();

            } else {
                // The navigation already exists on this path, so only the lock screen check can
                // keep the transition waiting.
                IsFirstNavLoaded = true;
                IsWaitingLoading = true;
                IsClockSreen ();
                var notice = Pooling<NavigationNotice>.From();
                notice.InitNavigation(3, true);
                Pooling<NavigationNotice>.To(notice);
            }
            // Updated on every call so that a later IslandRotate compares against the newest
            // index.
            mCurIsland = mIslandParam.currentIndex;
        }


        //检查是否锁屏，显示锁屏界面
        void IsClockSreen()
        {
            if (mProfileProxy == null)
            {
                mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }             

            // GetLockTime is called before ResidueTime and LockResidueTime are read.
            mProfileProxy.GetLockTime();
            // The lock screen is shown only when ResidueTime is 0 or less, LockResidueTime is
            // above 0, and the first GameIDs entry equals "1001".
            if (mProfileProxy.ResidueTime <= 0 && mProfileProxy.LockResidueTime > 0 && mProxyEn.GameIDs[0] == "1001") {

                isLock = true;
                IsLockScreenLoaded = false;
                SendNotice((int)MissionFSMNoticeIDs.SHOW_LOCK_SCREEN);
                // Two one-shot subscriptions: unlocking resumes content and rotation, and the
                // loaded notice lets IsWaitingLoading clear.
                this.AddNotice((int)NoticeIDs.Locked, OnUnlockScreen);

                this.AddNotice ((int)MissionFSMNoticeIDs.LOCK_SCREEN_LOADED, OnLockScreenLoaded);
            } else {
                isLock = false;
                // No lock screen is needed, so this flag alone can finish the wait if navigation
                // is already loaded.
                IsLockScreenLoaded = true;
            }

        }

        void OnLockScreenLoaded (ref INotice param)
        {
            RemoveNotice ((int)MissionFSMNoticeIDs.LOCK_SCREEN_LOADED, OnLockScreenLoaded);
            IsLockScreenLoaded = true;
        }

#region ITransableState
        /// <summary>
        /// While locked, only the notice name is stored; OnUnlockScreen later passes it to
        /// IslandRotate.
        /// </summary>
        public void OnTransitionOver(ref INotice param)
        {
            if (isLock) {
                tvalue = param.Name;
                return;
            } 
            IslandRotate (param.Name);
        }

        /// <summary>
        /// Rotates the island.小岛旋转
        /// </summary>
        public void IslandRotate(int value)
        {          
            // The rotation handler is unsubscribed under the same notice name it was registered
            // with.
            RemoveNotice(value, OnTransitionOver);
            var notice = Pooling<NavigationNotice>.From();
            if (mIsFirstMoving)
            {
                mIsFirstMoving = false;
                notice.OffsetValue = 5;
                notice.Call(Consts.CONTROLLER_NAVIGATION, Consts.COMMAND_FIRST_NAVIGATION, FirstNavigationCommand.SUB_FIRST_START_MOVING);
            }
            else
            {
                // Example: last island 2 and current island 5 send offset 3 with the go-next
                // command and set last to 5. An equal or lower index sends continue-game with no
                // offset set.
                if (mCurIsland > mLastIsland)
                {
                    notice.OffsetValue = mCurIsland - mLastIsland;
                    mLastIsland = mCurIsland;
                    notice.Call(Consts.CONTROLLER_NAVIGATION, Consts.COMMAND_FIRST_NAVIGATION, FirstNavigationCommand.SUB_GO_NEXT_ISLAND);
                }
                else
                {
                    notice.Call(Consts.CONTROLLER_NAVIGATION, Consts.COMMAND_FIRST_NAVIGATION, FirstNavigationCommand.SUB_CONTINUE_GAME);
                }
            }
            Pooling<NavigationNotice>.To(notice);
        }

        /// <summary>
        /// Removes itself, then sends navigation command 3 with false. ShowStateContent's repeat
        /// path sends the same command with true.
        /// </summary>
        public void OnTransitionMid(ref INotice param)
        {
            RemoveNotice(param.Name, OnTransitionMid);
            NavigationNotice noti = Pooling<NavigationNotice>.From();
            noti.InitNavigation(3, false);
            SendCommand(Consts.CONTROLLER_NAVIGATION, Consts.COMMAND_FIRST_NAVIGATION, noti);
            Pooling<NavigationNotice>.To(noti);
        }
#endregion

        private void InitNav()
        {
            // The loader releases itself automatically. OnLoaded is attached before the two
            // bundles (the guide UI and first_nav.ab) are added.
            SimpleLoader loader = new SimpleLoader();
            loader.IsAutoRelease = true;
			loader.OnLoaded += OnAssetLoaded;
            loader.AddABUpdate(Consts.GetUIABName("ui_guide_nav_1"), Consts.TailWithDotAB("ui_guide_nav_1"));
            loader.AddABUpdate("en_navigations/first_nav.ab", "first_nav.ab");
        }

        private void OnAssetLoaded(SimpleLoader loader)
        {
            // The prefab is looked up by the bundle path added in InitNav, and the loader is
            // disposed once the instance exists.
            var nav = loader.Assets.Manager.GetAsset("en_navigations/first_nav.ab", "FirstNavigation");
            var obj = (GameObject)UnityEngine.Object.Instantiate(nav);
            loader.Dispose();

            // The director is fetched through a value notice and initialised with the current
            // island before the sub-navigation command is sent along with it.
            MoveDirector tnavDirector = ValueNotice.GetValueFromNotice<MoveDirector>(Consts.NOTICE_GET_NAVIGATION_REF);
            tnavDirector.Init(mIslandParam.currentIndex);
            var noti = Pooling<NavigationNotice>.From();
            noti.InitNavigation(mIslandParam.subNavCommand, tnavDirector);
            SendCommand(Consts.CONTROLLER_NAVIGATION, Consts.COMMAND_FIRST_NAVIGATION, noti);
            Pooling<NavigationNotice>.To(noti);

            // Marks navigation as loaded; if the lock screen is also loaded, the transition stops
            // waiting.
            IsFirstNavLoaded = true;
            if (CanGuide())
            {
                AssetDef def = new AssetDef() { ABPath = Consts.GetUIABName("ui_guide_nav_1"), sourcePaths = new string[] { "GuideListNav1" } };
                def.SetVisibleAfterCreated(new bool[] { true });
                IOCExtensions.Emit<AssetDef>("SetGuideStartUp", def, "GetAssetDefNotice", "");
            }

        }

        private bool CanGuide()
        {
            return false;
        }
    }


}
