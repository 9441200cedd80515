/*
 * Runs the evaluation mission step. On entry it reads the "EvluationSetting" client config, loads
 * that config's main asset with the loading widget shown, then instantiates a game prefab and the
 * game, closing the widget when both are done. Once the assets are loaded it observes the profile
 * proxy, and an evaluation-level update makes it send the evaluated notice and set the mission FSM
 * to NONE. On exit it unregisters, destroys the game prefab, unloads the loader and shows the main
 * page.
 */
namespace Jalnera.Game
{
    using Framework.Interfaces;
    using Framework.Loaders;
    using Framework.Managers;
    using Framework.StateMachines.States;
    using Framework.Tools;
    using Framework.UI;
    using System;
    using Applications.Interfaces;
    using Applications.UI;
    using Framework.Cores.Notices;
    using Framework.ObjectPool;
    using AppointerIOC.Attributes;


    public class MissionGameEvaluatingState : FState, IObserver, ITransableWaitLoadingState
    {
        public MissionGameEvaluatingState()
            : base(MissionState.EVLUATING)
        {

        }

        string mMainAssetName;
        JSONObject mEvluationAssetSetting;
        UnityEngine.GameObject mEvluationGameClone;

        /// <summary>
        /// Owned by this state: created in CheckView, then unloaded and nulled in
        /// PurgeGameAndStateAssets; the null-conditional call covers a state left before CheckView
        /// ran.
        /// </summary>
        DependencesLoader mGameAssetsLoader;

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            CheckView();
        }

        /// <summary>
        /// The same id is used to instance the game and to destroy it on exit, so both calls stay
        /// paired.
        /// </summary>
        const int GameId = 40001;

        public override void DeinitState()
        {
            base.DeinitState();
            // Pairs with the Register in OnStateAssetLoaded.
            ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).UnRegister(this);
            PurgeGameAndStateAssets();
            GameInstanceManager.ShowMainestPage();
        }

        private void PurgeGameAndStateAssets()
        {
            Singletons<GameInstanceManager>.Instance.DestroyGamePrefab(GameId, true);
            mGameAssetsLoader?.UnloadAndDispose();
            mGameAssetsLoader = null;

        }

        private void CheckView()
        {
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", false), "Notice", null, false);
            AssetBundlesManager assetbundleManager = Singletons<AssetBundlesManager>.Instance;
            mEvluationAssetSetting = assetbundleManager.GetClientConfig("EvluationSetting");    
            mMainAssetName = mEvluationAssetSetting["main_asset"].str;
            mGameAssetsLoader = new DependencesLoader();
            mGameAssetsLoader.Load(mMainAssetName, OnStateAssetLoaded, true);
            // Stays true until OnStateAssetLoaded clears it.
            IsWaitingLoading = true;

            NormalLoadingWidget.Loading();
        }

        void OnStateAssetLoaded(ICommonLoader loader)
        {
            IsWaitingLoading = false;
            // Registering only after the load means profile notices sent while loading are not
            // seen by Notify.
            ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).Register(this);

            KeyValueList<int, bool> keyValuePairs = new KeyValueList<int, bool>();
            keyValuePairs.Put(400001, true);
            // The callbacks are nested: the game is instanced only after the prefab, and the
            // loading widget closes only after both.
            Singletons<GameInstanceManager>.Instance.InstanceGamePrefab(keyValuePairs, UnityEngine.Vector3.zero, () =>
            {
                Singletons<GameInstanceManager>.Instance.InstanceGame(GameId, true, 0, () =>
                {
                    NormalLoadingWidget.Loaded();

                    IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
                    agent.IsViewVisible = false;
                    ((IVaildabel)agent).Vaild = true;
                }, false);
            }, true);
        }

        /// <summary>
        /// Sends the notice whose id is the config's foundation_notice_name. If nothing received
        /// it, it schedules itself again through CallLater, so it keeps retrying until a receiver
        /// takes it. The pooled notice is returned on every attempt.
        /// </summary>
        private void StartEvluatingGame(int time)
        {
            int loadWordsNotice = (int)mEvluationAssetSetting["foundation_notice_name"].n;
            Notice notice = Pooling<Notice>.From(null);
            NoticeManagerExtensions.Send(notice, loadWordsNotice, false);
            if (!notice.IsRecivedNotice)
            {
                Singletons<GameUpdater>.Instance.CallLater(StartEvluatingGame);
            }
            Pooling<Notice>.To(notice, null);
        }

        
        public void Notify(INotice body = null)
        {
            // Body is dereferenced without a null check, even though the parameter defaults to
            // null. Every other notice name is ignored.
            if (body.Name == Consts.PROXY_NOTICE_UPDATE_EVALUATION_LEVEL)
            {
                Notice notice = new Notice();
                NoticeManagerExtensions.Send(notice, Consts.NOTICE_EVALUATED, true);
                notice.Dispose();
                // Setting the FSM state to NONE is what ends the evaluation step.
                FinessECS.SearchComponent<MissionFSMComponent>("missionFSM").StateName = MissionState.NONE;
            }
        }
        public void ShowStateContent()
        {

        }

        public void OnTransitionOver(ref INotice notice)
        {
        }

        public void OnTransitionMid(ref INotice notice)
        {
        }

        public bool IsWaitingLoading { get; set; }

    }
}
