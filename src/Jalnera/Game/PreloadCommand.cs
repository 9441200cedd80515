/*
 * Runs the game's startup chain. Command setup registers a restart action once the IoC containers
 * are ready. SUB_START_PRELOAD subscribes to the start page's open notice and then opens that
 * page. After that the chain runs a network check, retrying through the app proxy's Notify
 * callback when offline, then requests the resource version. Server assets are downloaded only
 * when that result is non-empty. A QueueExecuter then loads the serialized config and asset
 * bundles and calls OpenWelcome. OpenWelcome sets up proxies, sounds and volumes, creates ECS
 * entities, and starts the login check, possibly after a low-volume prompt.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

using UnityEngine.SceneManagement;

using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.Data;
using Jalnera.Applications.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏预加载
    /// </summary>
    public class PreloadCommand : Command, IObserver
    {
        public override int Name
        {
            get { return Consts.COMMAND_PRELOAD; }
        }

        /// <summary>
        /// Sub-command value handled in Execute.
        /// </summary>
        public const int SUB_START_PRELOAD = 0;

        /// <summary>
        /// 背景音乐音量
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        float m_MusicVolumRaw = 0.4f;

        /// <summary>
        /// 背景音乐当前音量
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        float m_MusicVolumCurrent;

        /// <summary>
        /// 音效音量
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        float m_SoundVolumRaw = 0.5f;

        /// <summary>
        /// 音效当前音量
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        float m_SoundVolumCurrent;

        /// <summary>
        /// Each ABPath is queued with load type 1 in GetPreloadResources, after all config bundles.
        /// </summary>
        [SerializeField]
        List<AssetDef> m_PreloadAssetDefs;

        /// <summary>
        /// Each ABPath is queued with load type 2, ahead of the asset bundles.
        /// </summary>
        [SerializeField]
        List<ConfDef> m_PreloadConfDefs;

        /// <summary>
        /// Created in Preload; disposed in OpenWelcome and again in OnEnterGame when non-null.
        /// </summary>
        QueueExecuter mQueue;
        SimpleLoader mPreLoader;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
            // Deferred because the Emit call in OnContainersReady goes through the IoC containers.
            IOCManager.OnContainersReady(OnContainersReady);
        }

        void OnContainersReady()
        {
            // Hands RestartGame to the IoC "AddApplicationRestart" entry.
            IOCExtensions.Emit<System.Action>
                (
                    "AddApplicationRestart"
                    , RestartGame
                    , "GetActionNotice"
                    , ""
                    );
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            int subCmd = param.SubCommand;
            switch (subCmd)
            {
                case SUB_START_PRELOAD:
                    {
                        // Subscribes before the page is opened so the page-open notice is not
                        // missed.
                        AddGameStartPageOpenNotice();//这是开启游戏的 开始加载
                        var ui = FinessECS.GetUIAgent<PartsUIAgent>("GameStartPage", "UISystem");
                        ui.ABName = Consts.GetUIABName("ui_game_start_page", true);
                        ui.OnUIOpenCallback += (notice) =>
                        {
                            // The logo is closed only once the start page has opened.
                            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGO_CLOSE);
                        };
                        // Opening is triggered last, after the bundle name and open callback are
                        // set.
                        ui.IsOpen = true;
                        ((IVaildabel)ui).Vaild = true;
                    }
                    break;
            }
        }

        void AddGameStartPageOpenNotice()
        {
            this.AddNotices(OnStartCheckResVersion);
        }

        /// <summary>
        /// 开始检查版本
        /// </summary>
        [RegisterNotification(Consts.NOTICE_GAME_START_PAGE_OPEN, true, 4, false)]
        void OnStartCheckResVersion(ref INotice param)
        {
            CheckNetwork();
        }

        /// <summary>
        /// 检查网络
        /// </summary>
        void CheckNetwork()
        {
            // When offline, this command observes the app proxy and a disconnect prompt is
            // requested; Notify resumes the chain at CheckResVersion once the network is back.
            if (Singletons<NetDistributer>.Instance.IsNetConnected)
            {
                CheckResVersion();
            }
            else
            {
                //注册网络断开的事件， 弹窗提示没有网络连接，重新连接网络才能获取服务器资源 
                var proxy = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(Consts.PROXY_APP);
                proxy.Register(this);
                //并从服务中心返回一条错误的通知
                IOCExtensions.Appoints<INotice>
                (
                    "PromptNetDisconnect", "", null
                    );
            }
        }

        /// <summary>
        /// 检查资源版本
        /// </summary>
        void CheckResVersion()
        {
            // Subscribes to the version result before the load is started so the response is not
            // missed.
            this.AddNotices(OnResVersionGet);

            IOCExtensions.Appoints<INotice>
                            (
                                "StartLoadRes", "", null
                                );
        }

        public void Notify(INotice body = null)
        {
            // Only a DataBinderNotice that passes IsNetErrorFixedInNotify resumes the chain.
            // Unregistering first keeps later notices from starting it a second time.
            if (body is DataBinderNotice notice && IsNetErrorFixedInNotify(ref notice))
            {
                ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(Consts.PROXY_APP).UnRegister(this);
                CheckResVersion();
            }
        }


        /// <summary>
        /// 网络检查
        /// </summary>
        /// <param name="notice"></param>
        /// <returns></returns>
        bool IsNetErrorFixedInNotify(ref DataBinderNotice notice)
        {
            // All three must hold: the network is connected, the binder is "DisconnectInAppStart",
            // and its value is null or empty.
            return Singletons<NetDistributer>.Instance.IsNetConnected 
                && notice.binderName == "DisconnectInAppStart"
                && notice.Value.IsNullOrEmpty();
        }

        /// <summary>
        /// 资源版本获取成功
        /// </summary>
        [RegisterNotification(Consts.NOTICE_RES_VERSION_GET, true, 2, false)]
        void OnResVersionGet(ref INotice param)
        {
            // The loader is fetched whether or not anything needs downloading, so
            // OnServerAssetsLoaded always receives it.
            SimpleLoader loader = IOCExtensions.Appoints<IValueHolder<SimpleLoader>>
                (                                
                    "GetFirstResLoader", "", null
                    ).GetValue();

            var notice = param as IResVersionGetNotice;
            // A null Result makes the comparison false, so both a null and an empty result skip
            // the download and go straight to OnServerAssetsLoaded.
            if (notice.Result?.Count > 0)
            {
                loader.OnLoaded += OnServerAssetsLoaded;
                loader.StartLoad();
            }
            else
            {
                OnServerAssetsLoaded(loader);
            }
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="loader"></param>
        void OnServerAssetsLoaded(SimpleLoader loader)
        {
            // A null loader skips disposal and the flush of local player data, but Preload still
            // runs.
            if (loader != null)
            {
                loader.Dispose();

                Singletons<PlayerLocalData>.Instance.Flush();
            }

            Preload();
        }

        /// <summary>
        /// 预加载
        /// </summary>
        void Preload()
        {
            Singletons<LocalsManager>.Instance.languageABName = "locals/locals.ab";
            // The localisation bundle path is set before InitLocal is called.
            Singletons<LocalsManager>.Instance.InitLocal();

            Utils.Reclaim(mQueue);
            mQueue = new QueueExecuter(false);
            // Queue order matters: the resource loads finish before OpenWelcome runs.
            mQueue.Add(GetPreloadResources());
            mQueue.Add(OpenWelcome);
            // The queue is committed on a later update through CallLater; QueueStart ignores its
            // int argument.
            Singletons<GameUpdater>.Instance.CallLater(QueueStart);
        }

        void QueueStart(int time)
        {
            mQueue.Commit();
        }


        IQueueExecuter GetPreloadResources()
        {
            mPreLoader = new SimpleLoader();
            ConfDef conf;

            int count = m_PreloadConfDefs.Count;

            for (int i = 0; i < count; i++)
            {
                conf = m_PreloadConfDefs[i];
                mPreLoader.AddLoad(2, conf.ABPath);
            }

            count = m_PreloadAssetDefs.Count;
            AssetDef assetDef;
            for (int i = 0; i < count; i++)
            {
                assetDef = m_PreloadAssetDefs[i];
                mPreLoader.AddLoad(1, assetDef.ABPath);
            }

            // The loader's Assets become the first step of the queue.
            return mPreLoader.Assets;
        }


        void OpenWelcome()
        {
            // The queue is disposed as soon as its last step begins.
            mQueue.Dispose();
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_INIT_TOPICS_TRANSFER);
            ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).InitProxy();
            ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).InitProxy();

            InitVolumSettings();
            InitEntitas();

            IOCExtensions.Emit<bool>("OpenGuide", true, "GetBoolNotice", "");
        }

        /// <summary>
        /// 初始化音量设置
        /// </summary>
        void InitVolumSettings()
        {
            AssetBundlesManager abMgr = Singletons<AssetBundlesManager>.Instance;
            abMgr.CreateSoundList("en_game_sounds/en_sounds_success.ab", "GameSounds", Consts.POOL_ASSET_SOUNDS_SUCCESS);
            abMgr.CreateSoundList("en_game_sounds/game_sounds_ui.ab", "UISounds", Consts.POOL_ASSET_SOUNDS_UI);
            abMgr.CreateSoundList("en_game_sounds/en_sounds_lockscreen.ab", "LockScreenSounds", Consts.POOL_ASSET_SOUNDS_LOCK_SCREEN);

            PlayerLocalDataInfo playerInfo = Singletons<PlayerLocalData>.Instance.PlayerInfo;
            var settingProxy = ApplicationExtensions.GetDataProxy<ProxyGameSettings>(Consts.PROXY_GAME_SETTINGS);

            var vol = playerInfo.music_vol;
            // A negative stored volume means none is saved, so the default is used; for example,
            // music_vol -1 gives 0.4 and 0.7 stays 0.7.
            m_MusicVolumCurrent = vol < 0 ? m_MusicVolumRaw : vol;
            settingProxy.MusicVolume = m_MusicVolumCurrent;

            vol = playerInfo.sound_vol;
            m_SoundVolumCurrent = vol < 0 ? m_SoundVolumRaw : vol;
            settingProxy.SoundVolume = m_SoundVolumCurrent;
            //声音
            IOCExtensions.Appoints<INotice>("OpenMainBGM", "Notice", null
                    );
        }

        void InitEntitas()
        {
            FinessECS.UpdateEntitas(
                "NetEntitas", null,
                new NetLoginInfoComponent()
                );

            var appFSMComponent = new AppFSMComponent("appFSM", true);
            var missionFSMComponent = new MissionFSMComponent("missionFSM", true);
            FinessECS.UpdateEntitas("FSMEntitas", null, appFSMComponent, missionFSMComponent);


            //游戏进入前的登录程序，（音量确认 -> 检查是否需要更新 -> 登录） == > 登录成功的回调
            var loginCheckProces = new LoginCheckProcess
            {
                applyGuestMode = true,
                OnLoginSuccessed = OnLoginSuccessed,
                OnQuitLogin = OnQuitLogin
            };

            // The login process is registered here but starts only through StartLoginCheckProcess.
            FinessECS.UpdateEntitas("MainProgressEntitas", null, loginCheckProces);
            IsNeedShowDeviceVolumPrompt(loginCheckProces);
        }


        void StartLoginCheckProcess(LoginCheckProcess process)
        {
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGIN_CHECK_PROCESS_START);
            // The process is marked active before the main process system is told to re-evaluate.
            process.ProcessActive = true;
            FinessECS.SystemChanged("GameMainProcessSystem");
        }


        void IsNeedShowDeviceVolumPrompt(LoginCheckProcess loginCheckerProcess)
        {
            // When the device volume is reported low, login starts only after the message box is
            // confirmed; otherwise it starts at once.
            if (IOCExtensions.Emit<bool>
                (
                "GetDeviceVolumIsLow", false, "GetBoolNotice", ""
                ))
            {
                IOCExtensions.Appoints<INotice>
                                    ("ShowStartPageLogin", "GetStringNotice", null
                                    );


                NoticeManagerExtensions.Dispatch(Consts.NOTICE_TALKING_DATA_VOLUM_FRAMEWORK);

                var theme = new UIThemeDef {themeName = "volumIsTooLow"};
                UIUtils.OpenMessageBox(new MSGBoxParams()
                {
                    sender = this,
                    title = " ",
                    content = string.Empty,
                    confirm = () =>
                    {
                        NoticeManagerExtensions.Dispatch(Consts.NOTICE_TALKING_DATA_VOLUM_CLICK);

                        //开始登录
                        StartLoginCheckProcess(loginCheckerProcess);
                    },
                    themeDef = theme
                    
                });

            }
            else
            {
                StartLoginCheckProcess(loginCheckerProcess);
            }
        }

        void RestartGame()
        {
            // Reloads the first scene in the build settings.
            SceneManager.LoadScene(0);
        }

        [RegisterNotification(Consts.NOTICE_QUIT_LOGIN, false, 4, false)]
        void OnQuitLogin(ref INotice param)
        {
            // Removing both handlers keeps a later login success from subscribing to, or reacting
            // to, enter-game.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginSuccessed);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_ENTER_GAME, OnEnterGame);
        }

        [RegisterNotification(Consts.NOTICE_LOGIN_SUCCEED, true, 2, false)]
        void OnLoginSuccessed(ref INotice param)
        {
            Singletons<PlayerLocalData>.Instance.IsLogined = true;
            // OnEnterGame is subscribed only after login succeeds.
            this.AddNotices( OnEnterGame);


            IOCExtensions.Appoints<IValueHolder<string>>
                (
                   "ShowStartPageSuccess", "GetStringNotice", null
                    );

            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGINLOGO_END);
        }

        [RegisterNotification(Consts.NOTICE_ENTER_GAME, true, 2, false)]
        void OnEnterGame(ref INotice param)
        {
            // Disposes the preload queue if one was created, then requests the game time.
            if (mQueue != null)
            {
                mQueue.Dispose();
            }
            SendNotice(Consts.NOTICE_REQUEST_GAME_TIME);

        }
    }

}
