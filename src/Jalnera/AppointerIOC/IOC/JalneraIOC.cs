/*
 * Sets up the game-level container and routes loading and restart notices through it. Construction
 * names the empty entity prefab and registers the parameter, command, notification, system and
 * component sub-containers. Start registers three pooled notice types under string names, and
 * Finish then hooks handlers that resolve those names, so Start must run before these handlers
 * fire. The handlers read or write the shared flag for whether the normal loading UI shows, and
 * fill a loading notice from the app controller's resource-version command.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System;
using Jalnera.Framework;

namespace Jalnera.AppointerIOC.IOC
{
    [ContainerInitPriority(10)]//容器注册顺序
    public class JalneraIOC : ContainerIOC
    {  
        //本容器打开的时候（非连接大厅）是否加载的过程ui显示与隐藏
        private bool mShouldNormalLoadingShow;

        public JalneraIOC():base()
        {
            // The sub-containers are created and registered right here in the constructor, ahead
            // of this container's own Start.
            FinessECS.SetEmptyEntitasPrefabName("EntitasItem");
            new ParamsContainer().Registered();
            new CommandIOC().Registered();
            new NotificationIOC().Registered();
            new Jalnera.Applications.IOC.SystemContainer().Registered();
            new Jalnera.Applications.IOC.ComponentsContainer().Registered();
        }

        protected override void Purge()
        {
            base.Purge();
            // Runs after the base cleanup, so a reused container starts again with the loading UI
            // flag off.
            mShouldNormalLoadingShow = false;
        }

        public override void Start()
        {
            base.Start();
            this.Register<LoadingNotice, ILoadingNotice>("LoadingNotice", Pooling<LoadingNotice>.Instance);
            this.Register<CommonValueNotice<SimpleLoader>, IValueHolder<SimpleLoader>>("GetSimpleLoaderNotice", Pooling<CommonValueNotice<SimpleLoader>>.Instance);
            this.Register<CommonValueNotice<bool, bool>, IValueHolder<bool, bool>>("GetSetBoolNotice", Pooling<CommonValueNotice<bool, bool>>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            this.AddResolve<ILoadingNotice>(this, OnStartPreLoading, "OnStartPreLoading", "LoadingNotice");
            this.SetAppoint<IValueHolder<Action>>(this, AddApplicationRestart);
            this.SetAppoint<Framework.Interfaces.INotice>(this, RestartApplication);
            this.SetAppoint<IValueHolder<bool, bool>>(this, NormalLoadingShouldShow);
        }

        private void NormalLoadingShouldShow<I>(ref I target)
        {
            // A null target means a read: a pooled notice carrying the current flag is handed
            // back. For example, with the flag true, the caller gets a notice whose Result is
            // true.
            if (target == null)
            {
                // This name is only registered in Start, so the read path depends on Start having
                // run.
                IValueHolder<bool, bool> notice = IOCExtensions.Resolve<IValueHolder<bool, bool>>("GetSetBoolNotice");
                notice.Result = mShouldNormalLoadingShow;
                target = (I)notice;
            }
            else
            {
                // A non-null target means a write. It must implement both value-holder interfaces,
                // or the casts here throw.
                IValueHolder<bool, bool> notice = (IValueHolder<bool, bool>)target;
                mShouldNormalLoadingShow = ((IValueHolder<bool>)notice).GetValue();
            }
        }

        private void OnStartPreLoading<I>(ref I target)
        {
            ILoadingNotice itemTarget = (ILoadingNotice)target;
            ControllerManager cManager = Singletons<ControllerManager>.Instance;
            // Only a state of 0 fills in the notice. Any other state leaves it as it came in.
            var result = cManager.GetControllerCommand((int)ControllerType.App, (int)AppCommands.DoneNewResVersions, out var state);
            if (state == 0)
            {
                ResVersionsCommand command = (ResVersionsCommand)result;
                // Negative totals are clamped. An AutoUpdateTotal of -3 becomes 0, and 12 stays
                // 12.
                int total = command.AutoUpdateTotal > 0 ? command.AutoUpdateTotal : 0;
                itemTarget.ResTotalCount = total;
                itemTarget.LoadingTitle = Singletons<LocalsManager>.Instance.Language("now_loading_new_res");
                itemTarget.IsUpdateTitle = false;
                itemTarget.IsReleaseAfterAppoint = false;
            }
        }
        
        /// <summary>
        /// The body is empty; this method carries only its attribute data.
        /// </summary>
        [CommandSender(CoreConsts.CONTROLLER_CORE, (int)CommandRoute.MAIN, 3, (int)NoticeSendStyle.MANYWAY, CommandMode.Default, false, Alias = "Notice", IsCheckRevert = true)]
        private void RestartApplication(ref Framework.Interfaces.INotice target) { }
        
        [CommandSender(CoreConsts.CONTROLLER_CORE, (int)CommandRoute.MAIN, 1, (int)NoticeSendStyle.MANYWAY, CommandMode.Default, false, Alias = "GetActionNotice", IsCheckRevert = true)]
        private void AddApplicationRestart<I>(ref I target) { }
    }
}
