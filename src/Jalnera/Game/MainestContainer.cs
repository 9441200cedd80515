/*
 * An IOC container that serves the main page. Start registers pooled value notices for lesson
 * steps and carousel data. Finish binds the page handlers, listens for the course-data-finished
 * notice, and fills the lesson step map. A course refresh requests lesson data for every level.
 * When the refresh needs nav data, OnCourseDataUpdate counts one finish per level, and after the
 * last one it fetches the user overview, clears the flags, and runs any stored callback once.
 * Carousel entries come from the local "mainest_carcousels" config and are paired with sprites
 * supplied earlier through SetMainestCarouselSprite.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class MainestContainer : ContainerIOC
    {
        public const int PAGE_MAINEST_STUDY = 0;                    //学习页面
        public const int PAGE_MAINEST_WORDS_CARD = 1;               //词卡页面
        public const int PAGE_MAINEST_CHILDREN_SONG = 2;            //儿歌页面
        public const int PAGE_MAINEST_LITTLE_O_HOME = 3;            //小绿家
        public const int PAGE_MAINEST_PICTURE_BOOK = 4;             //绘本页面
        /// <summary>
        /// Filled once in Finish with keys 1 and 2, and read by GetMainestLessonStepFromMap.
        /// </summary>
        private Dictionary<int, List<int>> LessonStepsMap = new Dictionary<int, List<int>>();
        /// <summary>
        /// Counts course-data finish notices during a nav refresh; it is reset to 0 when it reaches
        /// AllLevelCount.
        /// </summary>
        int mCourseDataUpdateCount = 0;


        private int mEntranceState;
        /// <summary>
        /// True while a refresh waits for every level's reply before fetching the overview. A plain
        /// course refresh is skipped while it is true.
        /// </summary>
        private bool mShouldRequestNavData = false;
        /// <summary>
        /// Blocks a repeated course and sign-in refresh until the counted round ends in
        /// OnCourseDataUpdate.
        /// </summary>
        private bool mCommonFlushData = false;
        /// <summary>
        /// Callback from RequestMainestAllData; it is invoked and cleared when the counted round
        /// ends.
        /// </summary>
        private System.Action mOnMainestDataFlushOver;

        public override void Start()
        {
            base.Start();

            Register<CommonValueNotice<int, List<int>>, IValueHolder<int, List<int>>>(
                "GetMainestLessonStepNotice", Pooling<CommonValueNotice<int, List<int>>>.Instance);

            Register<CommonValueNotice<List<MainestCarouseData>>, IValueHolder<List<MainestCarouseData>>>(
                "GetMainestCarouseDataNotice", Pooling<CommonValueNotice<List<MainestCarouseData>>>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            // Base Game Operation
            SetAppoint<INotice>("Notice", InitManiest, "", "", false);
            SetAppoint<INotice>("Notice", DestroyManiest, "", "", false);
            
            // Mainest Operations
            SetAppoint<INotice>("Notice", EntranceMainestStates, "", "", false);
            SetAppoint<INotice>("Notice", SetMainestCarouselSprite, "", "", false);
            SetAppoint<INotice>("Notice", GetMainestCarouseData, "", "", false);
            
            // Nav Window
            SetAppoint<INotice>("Notice", RequestMainestNavWindownData, "", "", false);
            SetAppoint<INotice>("Notice", RequestMainestCourseData, "", "", false);
            SetAppoint<INotice>("Notice", RequestMainestCourseAndLearnSignInData, "", "", false);
            SetAppoint<INotice>("Notice", RequestMainestAllData, "", "", false);

            SetAppoint<IValueHolder<int, List<int>>>(this, GetMainestLessonStepFromMap, "", "", false);

            // This listener drives the counted completion of the nav data refresh.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_COURSE_DATA_UPDATE_FINISH, OnCourseDataUpdate);
            
            InitMainestLessonStepMap();
        }

        private void OnCourseDataUpdate(ref INotice param)
        {
            // Finish notices that arrive while no nav refresh is pending are ignored and not
            // counted. For example, with AllLevelCount 3 the third counted notice fetches the
            // overview, resets the count and both flags, runs the callback, and clears
            // IsLoginSend.
            if (mShouldRequestNavData)
            {
                mCourseDataUpdateCount++;
                if (mCourseDataUpdateCount >= ProxyEnMissions.AllLevelCount)
                {
                    Debug.Log("OnCourseDataUpdate MAX");
                    IOCExtensions.Appoints<INotice>("GetUserOverviewFromServer", "Notice");
                    mCommonFlushData = false;
                    mCourseDataUpdateCount = 0;
                    mShouldRequestNavData = false;
                    mOnMainestDataFlushOver?.Invoke();
                    mOnMainestDataFlushOver = null;
                    Singletons<NetDistributer>.Instance.IsLoginSend = false;
                }
            }
        }

        private void InitManiest<I>(ref I target)
        {
            // mAppFSM is assigned only here, so EntranceMainestStates needs InitManiest to have
            // run first.
            mAppFSM = FinessECS.SearchComponent<AppFSMComponent>("appFSM");

            MethodParmsExtensions.VarEnd<INotice>("NetTokenRefreshPromptActive", "Notice", null);
        }
        private void DestroyManiest<I>(ref I target)
        {
          
        }
        private void EntranceMainestStates<I>(ref I target)
        {
            const string var = "EntranceMainestStates";
            // Reads the requested entrance state (0 if none was set) and releases the var so that
            // a later call does not reuse it.
            mEntranceState = MethodParmsExtensions.GetVar<int>(var, 0);
            MethodParmsExtensions.ReleaseVars(var);

            // When offline, shows the disconnect prompt and returns before any state transfer or
            // notice registration.
            if(!Singletons<NetDistributer>.Instance.IsNetConnected){
                MethodParmsExtensions.VarEnd<INotice>("PromptNetDisconnect", "Notice", null);
                return;
            }

            IOCExtensions.AddNotices(this.TransiferOnTop);

            CommonValueNotice<string> uiState = Pooling<CommonValueNotice<string>>.From();
            // State 2 sends "hideMainest" as the exit process name, and every other state sends an
            // empty one. State 4 also clears the FSM's StateParam before the transfer.
            switch (mEntranceState)
            {
                case 2:
                    uiState.SetValue("hideMainest");
                    
                    break;
                default:
                    uiState.SetValue(string.Empty);

                    if(mEntranceState == 4){
                        this.mAppFSM.StateParam = null;
                    }
                    break;
            }

            NoticeManagerExtensions.Send(uiState, Consts.NOTICE_SET_MAINEST_EXIT_PRCESS_NAME);
            // The pooled notice goes back to the pool right after Send.
            Pooling<CommonValueNotice<string>>.To(uiState);

            mAppFSM.TransferToNextState = mEntranceState;
        }

        [RegisterNotification(Consts.NOTICE_MISSION_TRANSFER_ONTOP, true, 4)]
        private void TransiferOnTop(ref INotice param)
        {
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", false), "Notice", null);
        }
        [CommandSender(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_GET_SIGN_IN_RECORED, 4, "NetGameNotice")]
        private void GetSignInRecoredFromMainest<I>(ref I target)
        {
            var commander = IOCExtensions.Resolve<INetGameNotice>("NetGameNotice", "");
            target = (I)commander;
        }

        private void GetMainestLessonStepFromMap<I>(ref I target)
        {
            var vNote = target as IValueHolder<int, List<int>>;
            int id = vNote.GetValue();
            // An id other than 1 or 2 makes the dictionary indexer throw KeyNotFoundException.
            var result = LessonStepsMap[id];
            vNote.Result = result;
        }

        private void SetMainestCarouselSprite<I>(ref I target)
        {
            // Stores the sprites passed as a var, or null if none were set, and releases the var.
            // InitMainestCarouseData pairs them with config entries by index.
            mMainestCarouselLittleImgs = MethodParmsExtensions.GetVar<Sprite[]>("SetMainestCarouselSprite", null);
            MethodParmsExtensions.ReleaseVars("SetMainestCarouselSprite");
        }
        private List<MainestCarouseData> mMainestCarouseDataList;
        private Sprite[] mMainestCarouselLittleImgs;
        private void GetMainestCarouseData<I>(ref I target)
        {
            var value = target as IValueHolder<List<MainestCarouseData>>;
            InitMainestCarouseData();

            var dataList = mMainestCarouseDataList;
            value.SetValue(dataList);
        }
        private void InitMainestCarouseData()
        {
            // The previous list is reclaimed and rebuilt from config on every call.
            Jalnera.Framework.Tools.Utils.Reclaim(ref mMainestCarouseDataList, true, true);
            mMainestCarouseDataList = new List<MainestCarouseData>();

            Consts.GetUIABName("ui_mainest_page", true);
            var config = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem");
            config = config["mainest_carcousels"];
            var len = config.Count;

            // Is 0 when no sprites are set. For example, with 4 config entries and 3 sprites,
            // entries 0 to 2 get a sprite and entry 3 gets none.
            int allImgLen = mMainestCarouselLittleImgs != null ? mMainestCarouselLittleImgs.Length : 0;

            for (int i = 0; i < len; i++)
            {
                var vData = new MainestCarouseData();
                var data = new CarouselValue();

                // Sits inside the loop, so a missing or empty sprite array opens one alert per
                // config entry.
                if (mMainestCarouselLittleImgs == null){
                    UIUtils.OpenAlert("错误", "首页轮播图资源为空，轮播图无法显示");
                }else if(mMainestCarouselLittleImgs.Length == 0){
                    UIUtils.OpenAlert("错误", "首页轮播图资源长度为0，轮播图无法显示");
                }

                if(i < allImgLen){
                    Singletons<Tester>.Instance.Log(-1, new string[] { "log: ==================---------..................新的首页右侧轮播图..................--------==================== " });

                    var smallSprite = mMainestCarouselLittleImgs[i];
                    vData.littleSprite = smallSprite;
                }

                var element = config[i];
                // The type is read as a float and truncated. 0 is none, 1 is a scroll image from
                // asset bundle "resAB" with "url" as its sub name, and 2 is a video at "url". Any
                // other value leaves the CarouselValue at its defaults.
                var value = (int)element["type"].f;
                switch (value)
                {
                    case 0:
                        data.carouselValueType = CarouselValueType.NONE;
                        break;
                    case 1:
                        data.carouselValueType = CarouselValueType.SCROLLIMG;
                        data.carouselResType = CarouselResType.AB;
                        data.abName = element["resAB"].str;
                        data.subAbName = element["url"].str;

                        break;
                    case 2:
                        data.carouselValueType = CarouselValueType.VIDEO;
                        data.videoUrl = element["url"].str;

                        break;
                    default:
                        break;
                }
                vData.carouselValue = data;
                mMainestCarouseDataList.Add(vData);
            }
        }

        private void RequestMainestCourseData<I>(ref I target)
        {
            // A plain course refresh never fetches the overview or runs the completion callback;
            // while another refresh is still waiting for replies, that refresh already fetches
            // the course data.
            if (this.mShouldRequestNavData)
            {
                return;
            }
            this.mShouldRequestNavData = false;
            RequsetCourseData();
        }
        private void RequestMainestCourseAndLearnSignInData<I>(ref I target)
        {
            // Ignores repeats until OnCourseDataUpdate ends the counted round this request starts.
            if(mCommonFlushData == true){
                return;
            }

            mCommonFlushData = true;
            mShouldRequestNavData = true;
            RequsetCourseData();
        }
        private void RequestMainestAllData<I>(ref I target){
            // There is no guard here. A second call before the round ends replaces the stored
            // callback and sends another set of requests without resetting the count.
            mOnMainestDataFlushOver = MethodParmsExtensions.GetVar<System.Action>("RequestMainestAllData", null);

            this.mShouldRequestNavData = true;
            RequsetCourseData();
        }
        private void RequestMainestNavWindownData<I>(ref I target){
            // Fetches only the overview, without a course refresh or counting.
            IOCExtensions.Appoints<INotice>("GetUserOverviewFromServer", "Notice");
        }

        // Request the all nav window data.
        private void RequsetCourseData()
        {
            NormalLoadingWidget.Loading();
            // Levels run from 1 to AllLevelCount inclusive, matching the number of finish notices
            // OnCourseDataUpdate waits for. Each level is set as the chosen level before its
            // request is sent.
            for (int level = 1; level <= ProxyEnMissions.AllLevelCount; level++)
            {
                IOCExtensions.Emit<int>("SetLessonChooseLevel", level, "GetIntNotice", "");
                IOCExtensions.Appoints<INetGameNotice>("GetLessonCourseDataFromServer", "");
            }
        }
        private void InitMainestLessonStepMap(){
            LessonStepsMap.Add(1, new List<int>{5, 1});
            LessonStepsMap.Add(2, new List<int>{5, 1, 7});
        }

        /// <summary>
        /// The proxy is fetched on first use and cached in mProxyEnMissions.
        /// </summary>
        private ProxyEnMissions ProxyEnMissions {
            get{
                if(mProxyEnMissions == null){
                    mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                }
                return mProxyEnMissions;
            }
        }
        private ProxyEnMissions mProxyEnMissions;
        private AppFSMComponent mAppFSM;
        public string EntitasSystemName => "MainestSystem";
    }
}
