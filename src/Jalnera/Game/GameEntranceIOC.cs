/*
 * Builds the game's entry container: the constructor registers the feature sub-containers, Start
 * registers pooled notice types under string keys, and Finish appoints this class's methods as
 * notice, command and value handlers, then activates the class as an ECS system. Preloading runs
 * in two stages that share state: GetPreloadResList stores the preload items and completion
 * callback in fields, and OnPreloaded reads them once the first loader finishes. OnExecute
 * collects MainProcessComponent entries into a queue, and OnMainProcessCompleted empties that
 * queue after each unit. Start must run before the topic handlers, because it creates the topics
 * transfer they use.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications;
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// Acts both as an IoC container, through its base class, and as the entitas system named
    /// GameMainProcessSystem, which FinessECS drives through OnExecute.
    /// </summary>
    public class GameEntranceIOC : ContainerIOC, Applications.Interfaces.IEntitasSystem
    {
        /// <summary>
        /// Holds the items from the last GetPreloadResList call; OnPreloaded walks the same array
        /// to build its second loader.
        /// </summary>
        PreloadItem[] mPreloadItems;
        /// <summary>
        /// The completion callback taken from the preload notice; it is attached to the
        /// second-stage loader so the caller learns when the whole preload has finished.
        /// </summary>
        private Action<SimpleLoader> mPreloadCompletion;
        private TopicsTransfer mTopicsTransfer;
        /// <summary>
        /// Receives main-process components from OnExecute; it is emptied without disposing
        /// whenever a unit completes, so each batch starts from an empty queue.
        /// </summary>
        QueueExecuter mMainProcessQueue = new QueueExecuter(false);

        /// <summary>
        /// base() runs before these registrations, and each sub-container registers itself with
        /// Registered().
        /// </summary>
        public GameEntranceIOC() : base()
        {
            new MainestContainer().Registered();
            new LessonsContainer().Registered();
            new Applications.IOC.SoundContainer().Registered();
            new MenusContainer().Registered();
            new GuideIOC().Registered();
            new StateMachineIOC().Registered();
            new StudyEvaluatingContainer().Registered();
            new ParentsCenterContainer().Registered();
            new ChildrenSongIOC().Registered();
            new VoiceInputContainer().Registered();
            new PictureBookContainer().Registered();
            new ViewProcessContainer().Registered();
            new TopicSettingContainer().Registered();
        }

        public override void Start()
        {
            base.Start();

            // Created here and not in the constructor, so SetTopicsVisible, ChangeTopicsWithUI and
            // BackTopics work only after Start.
            mTopicsTransfer = new TopicsTransfer();

            //Available Value 1: FSM param
            Register<CommonValueNotice<Framework.Interfaces.IStateParam>, IValueHolder<Framework.Interfaces.IStateParam>>("GetFSMParamNotice", Pooling<CommonValueNotice<Framework.Interfaces.IStateParam>>.Instance);
            //Available Value 2: net result json
            Register<CommonValueNotice<JSONObject>, IValueHolder<JSONObject>>("GetNetJSONNotice", Pooling<CommonValueNotice<JSONObject>>.Instance);
            //Available Value 3: Asset def
            Register<CommonValueNotice<AssetDef>, IValueHolder<AssetDef>>("GetAssetDefNotice", Pooling<CommonValueNotice<AssetDef>>.Instance);
            //available Value 4: GameObject
            Register<CommonValueNotice<GameObject>, IValueHolder<GameObject>>("GetGameObjectNotice", Pooling<CommonValueNotice<GameObject>>.Instance);
            //Available Value 5: resloader
            Register<CommonValueNotice<SimpleLoader>, IValueHolder<SimpleLoader>>("GetFirstResLoaderNotice", Pooling<CommonValueNotice<SimpleLoader>>.Instance);
            //Available Value 6: ResVersionGetNotice
            Register<ResVersionGetNotice, IResVersionGetNotice>("ResVersionGetNotice", Pooling<ResVersionGetNotice>.Instance);
            //Available Value 7: PreloadResNotice
            Register<PreloadResNotice, IPreloadResNotice>("PreloadResNotice", Pooling<PreloadResNotice>.Instance);
            //Available Value 8: AccountTokenNotice
            Register<ExaminingModeNotice, IAccountToken>("ExaminingModeNotice", null);
            // Registers a pooled holder that carries two lists at once, the loader resource items
            // and their version infos, under a single string key.
            Register<CommonValueNotice<List<SimpleLoaderResItem>, List<IResVersionInfo>>, IValueHolder<List<SimpleLoaderResItem>, List<IResVersionInfo>>>("simpleLoaderItems_ResVersionInfos", Pooling<CommonValueNotice<List<SimpleLoaderResItem>, List<IResVersionInfo>>>.Instance);
        }

        public override void Finish()
        {
            base.Finish();

            //Step01: X
            SetAppoint<INotice>(this, GetResVersion);

            //Step 02: X
            SetAppoint<INotice>(this, StartLoadRes);

            //Step 03: X
            SetAppoint<INotice>(this, StartPlatform);

            //Step 04.00: X
            SetAppoint<INotice>(this, OpenMainBGM);
            // These four handlers are appointed with no key, unlike the string-notice handlers
            // below.
            SetAppoint<INotice>(this, CloseMainBGM);
            SetAppoint<INotice>(this, ChangeTopicsWithUI);
            SetAppoint<INotice>(this, BackTopics);
            SetAppoint<INotice>(this, SetTopicsVisible);

            //Step 05.01: ๅ้ๅณไธๅฒ็ป้ๅฝ้กต, ๆ่ๅๅฐ็ป้ๅฝ้กต : 2048 (Notice)
            SetAppoint<INotice>(this, ShowStartPageLogin, "GetStringNotice");
            // All three start-page handlers resolve the same "GetStringNotice" holder and differ
            // only in the string they put into it.
            SetAppoint<INotice>(this, ShowStartPageSuccess, "GetStringNotice");
            SetAppoint<INotice>(this, ShowMainest, "GetStringNotice");

            //Step 05.02: ไปปๅกๅกๅค็ : 2049 (Command, Func)
            SetAppoint<ICommandParam>(this, StartMissionFSM, "MissionNotice");

            //Step 05.03 : 
            SetAppoint<IValueHolder<SimpleLoader>>(this, GetFirstResLoader);
            //Step 05.04
            SetAppoint<IValueHolder<bool>>(this, GetDeviceVolumIsLow);

            //Step 05.05 : 
            SetAppoint<IValueHolder<string>>(this, SkipAssetsPreUpdate);
            // GetPreloadResList casts its target to IPreloadResNotice, so it is appointed on that
            // interface type.
            SetAppoint<IPreloadResNotice>(this, GetPreloadResList);
            SetAppoint<IValueHolder<List<SimpleLoaderResItem>, List<IResVersionInfo>>>(this, GetDynamicUpdateList);

            //Step 06 : 
            SetAppoint<ILoadingNotice>(this, StartPreLoading);

            //Step 07 :
            SetAppoint<IAccountToken>(this, ExaminingModeLogin);

            //Step 08 :
            SetAppoint<INotice>(this, ReListenCommonAssetFailed);
            // Registers the first listener for common-asset load failures;
            // ReListenCommonAssetFailed adds the same listener again whenever it is appointed.
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_FAILED, OnAssetsLoadFailed);

            // Hooks the completion handler before activation, so no queued unit can complete
            // without the queue being cleared.
            mMainProcessQueue.OnUnitCompleted += OnMainProcessCompleted;

            // Registering with FinessECS is the last step, after every appointment, so OnExecute
            // cannot run against a half-wired container.
            FinessECS.Active(this);
        }

        void OnMainProcessCompleted(IQueueExecuter param)
        {
            // Only removes the queued entries; disposing them is left to whoever owns them, since
            // some were already released in OnExecute.
            mMainProcessQueue.ClearWithoutDispose();
        }

        void ReListenCommonAssetFailed<I>(ref I target)
        {
            // Adds the failure listener again through an appointment, with the same key and
            // callback as in Finish.
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_FAILED, OnAssetsLoadFailed);
        }

        void OnAssetsLoadFailed(ref INotice param)
        {
            // Closes the loading widget before appointing the disconnect prompt, so the prompt
            // does not appear under a loading screen.
            NormalLoadingWidget.Loaded();
            IOCExtensions.Appoints<INotice>("PromptNetDisconnect", "", null);
        }

        void SetTopicsVisible<I>(ref I target)
        {
            const string funcKey = "SetTopicsVisible";
            // The flag comes from the shared method-parameter store; if nobody set it, the default
            // is false and every topic is hidden.
            bool state = MethodParmsExtensions.GetVar<bool>(funcKey, false);
            // Releasing right after the read keeps a stale flag from carrying over to the next
            // call.
            MethodParmsExtensions.ReleaseVars(funcKey);
            if (state)
            {
                mTopicsTransfer.ShowAll();
            }
            else mTopicsTransfer.HideAll();
        }

        void ChangeTopicsWithUI<I>(ref I target)
        {
            // A missing variable gives null, which is passed to ChangeWithUI unchanged.
            string uiName = MethodParmsExtensions.GetVar<string>("ChangeTopicsWithUI", null);
            MethodParmsExtensions.ReleaseVars("ChangeTopicsWithUI");
            mTopicsTransfer.ChangeWithUI(uiName);
        }

        void BackTopics<I>(ref I target)
        {
            mTopicsTransfer.BackUI();
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_EXAMINING_MODE)]
        void ExaminingModeLogin<I>(ref I target)
        {
            // ExaminingModeNotice is registered with no pool, and the token string set by the
            // caller under "ExaminingModeLogin" is copied into it.
            IAccountToken token = Resolve<IAccountToken>("ExaminingModeNotice", "");
            token.AccountToken = MethodParmsExtensions.GetVar<string>("ExaminingModeLogin", null);
            MethodParmsExtensions.ReleaseVars("ExaminingModeLogin");
            target = (I)token;
        }

        void StartPreLoading<I>(ref I target)
        {
            const string key = "LoadingNotice";
            ILoadingNotice param = IOCExtensions.Resolve<ILoadingNotice>(key, "OnStartPreLoading");
            // The loading notice is sent with the update-total notice before ownership is decided.
            NoticeManagerExtensions.Send(param, CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, false);
            // A notice flagged IsReleaseAfterAppoint goes back into the container under the same
            // key; otherwise the caller receives it through target.
            if (param.IsReleaseAfterAppoint) IOCExtensions.Store<ILoadingNotice>(key, param);
            else target = (I)param;
        }

        [Notification(CoreConsts.FNOTICE_ASSETS_LOADED, 4)]
        void SkipAssetsPreUpdate<I>(ref I target)
        { }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_GET_DYNAMIC_UPDATE_RES)]
        void GetDynamicUpdateList<I>(ref I target)
        { }

        void GetDeviceVolumIsLow<I>(ref I target)
        {
            var holder = target as Framework.Cores.Notices.IValueHolder<bool>;
            // Always reports false, whatever the device state is.
            holder.SetValue(false);
        }

        [CommandSender(Consts.CONTROLLER_MISSION, Consts.COMMAND_MISSIONS)]
        void StartMissionFSM<I>(ref I target)
        {
            // Returns the mission command parameter registered under "MissionNotice" to the
            // command sender.
            target = (I)Resolve<ICommandParam>("MissionNotice", "");
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_GET_RES_UPDATE_LOADER, 4)]
        void GetFirstResLoader<I>(ref I target)
        {
            // Returns the pooled loader holder that Start registered as "GetFirstResLoaderNotice".
            target = (I)Resolve<IValueHolder<SimpleLoader>>("GetFirstResLoaderNotice", "");
        }

        [CommandSender(Consts.CONTROLLER_PLATFORM, Consts.COMMAND_PRELOAD)]
        void StartPlatform<I>(ref I target)
        {
            // Appoints the config proxy initialisation first, then dispatches the logo-close
            // notice.
            IOCExtensions.Appoints<INotice>("InitConfigProxy", "", null);

            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGO_CLOSE, false);
        }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION)]
        void GetResVersion<I>(ref I target)
        { }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_START_LOAD_RES)]
        void StartLoadRes<I>(ref I target)
        { }

        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_GET_PRELOAD_RES_LIST, 2)]
        void GetPreloadResList<IntefaceT>(ref IntefaceT target)
        {
            IPreloadResNotice notice = target as IPreloadResNotice;
            SimpleLoader loader = SimpleLoader.GetSimpleLoaderByNewAssetsItem(true);
            loader.IsAutoRelease = true;
            // The notice also serves as a holder of PreloadItem[], and this array is kept for
            // OnPreloaded.
            mPreloadItems = ((IValueHolder<PreloadItem[]>)notice).GetValue();
            mPreloadCompletion = notice.OnFirstResLoadCompleted;
            int c = mPreloadItems.Length;
            PreloadItem item;
            // Null items and items whose loadType is neither 1 nor 2 add nothing to this loader.
            for (int j = 0; j < c; j++)
            {
                item = mPreloadItems[j];
                if (item != null)
                {
                    switch (item.loadType)
                    {
                        case 1:
                            // Only the last index passes true. For types [1,2,1], indexes 0 and 2
                            // add AB updates with false and true, and index 1 adds a config
                            // update. If the last item is null or not type 1, no call gets true.
                            loader.AddABUpdate(item.resName, Consts.SplitToResVersionName(item.resName, false), j == c - 1, false);
                            break;
                        case 2:
                            loader.AddConfigUpdate(item.resName, Consts.SplitToResVersionName(item.resName, false), false, true);
                            break;
                        default: break;
                    }
                }
            }
            // OnPreloaded is attached after every item has been added; the loader itself is not
            // started in this method.
            loader.OnLoaded += OnPreloaded;
        }

        void OnPreloaded(SimpleLoader param)
        {
            PreloadItem item;
            SimpleLoader loader = new SimpleLoader();
            loader.IsAutoRelease = true;
            int c = mPreloadItems.Length;
            // When the asset-bundle manifest is missing, items with loadType 0 are skipped in the
            // loop below; otherwise every non-null item is loaded.
            bool b = Singletons<AssetBundlesManager>.Instance.ABManifest == null;
            for (int j = 0; j < c; j++)
            {
                item = mPreloadItems[j];
                if (item == null) continue;
                if (b)
                {
                    // For example, with types [0,1,2] and no manifest, only types 1 and 2 are
                    // added; with a manifest, all three are.
                    if (item.loadType != 0) loader.AddLoad(item.loadType, item.resName);
                }
                else loader.AddLoad(item.loadType, item.resName);
            }
            // The callback captured from the preload notice fires when this second loader
            // finishes, which ends the preload for the caller.
            loader.OnLoaded += mPreloadCompletion;
            loader.StartLoad();
        }

        [Notification(2048)]
        void ShowStartPageLogin<I>(ref I target)
        {
            // Resolves the shared string holder, hands it back through target and writes
            // "loginShowed" into it.
            target = (I)IOCExtensions.Resolve<IValueHolder<string>>("GetStringNotice", string.Empty);
            (target as IValueHolder<string>).SetValue("loginShowed");
        }

        [Notification(2048)]
        void ShowMainest<I>(ref I target)
        {
            // Same holder as the other start-page handlers, marked "mainestShowed".
            target = (I)IOCExtensions.Resolve<IValueHolder<string>>("GetStringNotice", string.Empty);
            (target as IValueHolder<string>).SetValue("mainestShowed");
        }

        [Notification(2048)]
        void ShowStartPageSuccess<I>(ref I target)
        {
            // Same holder again, marked "loginSuccess".
            target = (I)IOCExtensions.Resolve<IValueHolder<string>>("GetStringNotice", string.Empty);
            (target as IValueHolder<string>).SetValue("loginSuccess");
        }

        #region GameMainProcessSystem

        /// <summary>
        /// Runs only when both IsActive and IsChanged are true; IsChanged is not reset here, so
        /// whoever sets it decides whether the next tick processes again.
        /// </summary>
        public void OnExecute(ref Applications.Interfaces.IEntitasSystem system, int time)
        {
            if (IsActive)
            {
                if (IsChanged)
                {
                    MainProcessComponent item = null;
                    List<IEntitasComponent> components = FinessECS.GetComponents("MainProcessComponent");
                    if (components != null)
                    {
                        int c = components.Count;
                        if (c > 0)
                        {
                            // Walks the components from last to first, queuing each one and
                            // releasing those marked AutoReleaseAfterExecute.
                            for (int j = c - 1; j >= 0; j--)
                            {
                                item = components[j] as MainProcessComponent;
                                mMainProcessQueue.Add(item);
                                if (item.AutoReleaseAfterExecute) FinessECS.ReleaseComponent(item, false, false);
                            }
                            // After the reverse loop, item is components[0], so that first
                            // component alone decides whether the batch is committed.
                            if (CanProcessQueueCommit(ref item)) mMainProcessQueue.Commit();
                        }
                    }
                }
            }
        }

        bool CanProcessQueueCommit(ref MainProcessComponent item)
        {
            // Commits only if the component is non-null, the queue is not already running, and the
            // component's ProcessActive is true.
            return item != null && !mMainProcessQueue.isRunning && item.ProcessActive;
        }

        #region Entitas System

        //HSM ๏ผLFSM ๏ผFSM ๏ผMainProcess ๏ผ Game ็ๅคง้
        public string EntitasSystemName => "GameMainProcessSystem";

        /// <summary>
        /// Read by OnExecute together with IsChanged; this class only reads both flags and never
        /// sets them.
        /// </summary>
        public bool IsActive { get; set; }

        public bool IsChanged { get; set; }

        #endregion

        public void CloseMainBGM<I>(ref I target)
        {
        }

        void OpenMainBGM<I>(ref I target)
        {
        }

        #endregion
    }
}
