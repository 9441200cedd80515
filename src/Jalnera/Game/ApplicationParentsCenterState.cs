/*
 * Top-level parent-center state: InitState looks up the global app FSM component, sets
 * IsWaitingLoading to true and starts an asset update for the parent unlock page and parent center
 * UI bundles, and the loader's completion handler clears the flag again. ShowStateContent creates
 * a UI agent for "ParentCenterPage" on first use and asks it to open, and DeinitState asks that
 * same agent to close. Both transition callbacks do nothing.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 父母中心主状态
    /// </summary>
    public class ApplicationParentsCenterState : FState, ITransableWaitLoadingState
    {
        #region 成员变量
        /// <summary>
        /// UI 代理器
        /// </summary>
        private IUIAgent mUIAgent;

        /// <summary>
        /// 全局状态机上下文
        /// </summary>
        private AppFSMComponent mAppFSMComp;
        #endregion

        #region 初始化与反初始化
        /// <summary>
        ///构造函数
        /// </summary>
        public ApplicationParentsCenterState() : base(ApplicationStateNames.PARENTS_CENTER)
        {

        }

        /// <summary>
        /// 确保字段非空
        /// </summary>
        private void EnsureNotEmpty()
        {
            // The component is searched for only once; later InitState calls reuse the cached
            // reference.
            if (mAppFSMComp == null)
            {
                mAppFSMComp = FinessECS.SearchComponent<AppFSMComponent>("appFSM");
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitState(IStateParam param = null)
        {
            // The base state is initialised first, then the fields are filled, and only then does
            // loading begin.
            base.InitState(param);
            EnsureNotEmpty();
            CheckView();
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public override void DeinitState()
        {
            base.DeinitState();
            // The agent is null if ShowStateContent never ran, so there is then no page to close.
            if (mUIAgent != null)
            {
                // A close request is paired with Vaild = true, the same pairing ShowStateContent
                // uses when it opens the page.
                mUIAgent.IsClose = true;
                mUIAgent.Vaild = true;
            }
        }
        #endregion

        #region 视区检查
        /// <summary>
        /// 检查视区
        /// </summary>
        private void CheckView()
        {
            // 等待父界面加载
            IsWaitingLoading = true;

            // 自动加载
            AssetUpdater updater = new AssetUpdater();
            // Both bundles are put in a single updater, so the OnLoaded handler below covers the
            // pair.
            updater.ABNames = new string[] { Consts.GetUIABName("ui_parent_unlock_page", false), Consts.GetUIABName("ui_parent_center", false) };
            updater.autoStartLoad = true;
            updater.Init();
            updater.SetResInMemory();
            // The completion handler is subscribed after Init and SetResInMemory but before Update
            // is called.
            updater.Loader.OnLoaded += this.OnStateAssetLoaded;
            updater.Update();
        }

        /// <summary>
        /// 资源加载结束
        /// </summary>
        /// <param name="obj">加载器</param>
        private void OnStateAssetLoaded(SimpleLoader obj)
        {
            // This is the only place the flag is cleared, so it stays true until the loader
            // reports completion.
            IsWaitingLoading = false;
        }
        #endregion

        #region 显示状态界面
        /// <summary>
        /// 显示当前的状态画面
        /// </summary>
        public void ShowStateContent()
        {
            // The agent is created and given its bundle name on the first show only, so every
            // later open and close goes through the same agent.
            if (mUIAgent == null)
            {
                mUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("ParentCenterPage", AppName.AppName_UI_UISystem);
                mUIAgent.ABName = Consts.GetUIABName("ui_parent_center");
            }
            mUIAgent.IsOpen = true;
            mUIAgent.Vaild = true;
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
