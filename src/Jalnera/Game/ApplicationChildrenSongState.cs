/*
 * State for the children's song mode, with two entry paths chosen in InitState by the type of its
 * param. Without a ChildrenSongStateParam, it marks itself as waiting and starts a SimpleLoader
 * for the song config and UI bundle. When loading finishes, it creates or reuses a UI agent and
 * opens the mode page. With the param, nothing is loaded, and ShowStateContent emits
 * ShowOpeningPage with the experience flag of the flow that changed the state. DeinitState clears
 * the param and marks the agent for closing.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.StateMachines.States;

namespace Jalnera.Game
{
    /// <summary>
    /// 儿歌主状态：从首页进入时加载儿歌界面与儿歌配置，显示儿歌模式页；
    /// 从课程流程进入时（ChildrenSongStateParam，资源已由课程加载）直接打开儿歌开场页。
    /// </summary>
    public class ApplicationChildrenSongState : FState, ITransableWaitLoadingState
    {
        #region 成员变量
        /// <summary>
        /// 儿歌模式页的 UI 代理器
        /// </summary>
        private IUIAgent mUIAgent;

        /// <summary>
        /// 课程流程转入时的参数
        /// </summary>
        private ChildrenSongStateParam mStateParam;
        #endregion

        #region 初始化与反初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public ApplicationChildrenSongState() : base(ApplicationStateNames.CHILDREN_SONG)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            // A null param, or a param of any other type, gives null here and selects the
            // home-page path.
            mStateParam = param as ChildrenSongStateParam;
            if (mStateParam == null)
            {
                CheckView();
            }
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public override void DeinitState()
        {
            base.DeinitState();
            mStateParam = null;
            if (mUIAgent != null)
            {
                // The agent is closed but kept, so the next home-page entry reuses it instead of
                // creating another.
                mUIAgent.IsClose = true;
                mUIAgent.Vaild = true;
            }
        }
        #endregion

        #region 视区检查
        /// <summary>
        /// 检查视区：加载儿歌界面与儿歌配置（菜单页与儿歌播放读取）
        /// </summary>
        private void CheckView()
        {
            // IsWaitingLoading stays true for the whole download and is cleared only in
            // OnStateAssetLoaded.
            IsWaitingLoading = true;
            SimpleLoader loader = new SimpleLoader();
            loader.IsAutoRelease = true;
            // The loader is held only in this local, so its OnLoaded callback is the only way back
            // into this state.
            loader.OnLoaded = OnStateAssetLoaded;
            // The same bundle path supplies both the file to load and, through
            // SplitToResVersionName, its version name.
            loader.AddConfigUpdate("en_child_song_config/en_child_song_config.ab", Consts.SplitToResVersionName("en_child_song_config/en_child_song_config.ab", false), false, true);
            loader.AddABUpdate(Consts.AB_CHILDREN_SONG, Consts.TailWithDotAB(Consts.KEY_AB_UI_CHILDREN_SONG), true, true);
        }

        /// <summary>
        /// 资源加载结束：打开儿歌模式页（它在 Init 中读取儿歌界面包里的欢迎音）
        /// </summary>
        private void OnStateAssetLoaded(SimpleLoader loader)
        {
            IsWaitingLoading = false;
            if (mUIAgent == null)
            {
                // The agent is created only on the first load; later entries reuse it with the
                // same page and bundle.
                mUIAgent = FinessECS.GetUIAgent<PartsUIAgent>(Consts.UI_PAGE_CHILDREN_SONG, "UISystem");
                mUIAgent.ABName = Consts.AB_CHILDREN_SONG;
            }
            mUIAgent.IsOpen = true;
            mUIAgent.Vaild = true;
        }
        #endregion

        #region 显示状态界面
        /// <summary>
        /// 显示当前的状态画面
        /// </summary>
        public void ShowStateContent()
        {
            // 从首页进入时模式页在资源加载结束后打开；课程中转入：开场页之后直接播放课程的儿歌
            if (mStateParam != null)
            {
                // Precondition: the state change must come from a VideoGameFlow, because its
                // GetIsExperience value is the flag sent with the ShowOpeningPage event.
                IOCExtensions.Emit<bool>("ShowOpeningPage", (mStateParam.StateChanger as VideoGameFlow).GetIsExperience(), "GetBoolNotice", "");
            }
        }
        #endregion

        #region 跳转状态机响应
        /// <summary>
        /// 跳转状态机末状态
        /// </summary>
        /// <param name="notice">通知</param>
        public void OnTransitionOver(ref INotice notice)
        {
        }

        /// <summary>
        /// 跳转状态机中间状态
        /// </summary>
        /// <param name="notice">通知</param>
        public void OnTransitionMid(ref INotice notice)
        {

        }
        #endregion

        #region 属性
        /// <summary>
        /// 是否处于等待状态
        /// </summary>
        public bool IsWaitingLoading { get; set; }
        #endregion
    }
}
