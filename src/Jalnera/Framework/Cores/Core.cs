/*
 * Holds the running application in static state and tears the framework down. StartupInComponent
 * and Run both store the application; StartupInComponent also registers startup callbacks, and Run
 * also creates the tick updater that CallLateTick forwards to. CallLateTick therefore needs Run to
 * have been called first, or mTicksUpdater is null. CloseUp disposes the updater, announces the
 * exit, clears persistent objects and singletons, and then disposes the managers, the application
 * state and the pools in a fixed order.
 */
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;

namespace Jalnera.Framework.Cores
{
    public class Core:Singletons<Core>
    {
        /// <summary>
        /// Static, so it is shared by every caller. Run, StartupInComponent and CloseUp all
        /// overwrite it.
        /// </summary>
        static IApplication ClientApplication;
        public static void StartupInComponent(IApplication applicationTarget,System.Action[] started = null)
        {
            ClientApplication = applicationTarget;
            // A null callbacks array counts as zero entries, so only the application is stored.
            var len = started != null ? started.Length : 0;
            for (int i = 0; i < len; i++)
            {
                ClientApplication.AddStarted(started[i]);
            }
        }

        public static T GetMain<T>()
        {
            // Casting through object lets any T be requested. The cast throws InvalidCastException
            // when the stored application is not a T, and for a reference-type T it yields null
            // once CloseUp has cleared the field.
            return (T)(ClientApplication as object);
        }

        TicksUpdater mTicksUpdater;
        public void Run(IApplication main)
        {
            // Run creates a new updater on each call and does not dispose the previous one.
            mTicksUpdater = new TicksUpdater(30, 0.3f);
            ClientApplication = main;
        }

        public void CallLateTick(Action<int> method)
        {
            // Throws NullReferenceException if Run has not created the updater yet.
            mTicksUpdater.CallLater(method);
        }

		 public void CloseUp(Action OnFinish = null)
        {
            // The notice manager is fetched first, so the exit notice can still be sent before the
            // manager itself is disposed further down.
            NoticeManager noticeMgr = Singletons<NoticeManager>.Instance;
            mTicksUpdater.Dispose();
            noticeMgr.SendNotice(CoreConsts.FNOTICE_APPLICATION_EXITED);
            DontDestroyComponent.KillUndeads();
            Components.Cores.ComponentSingletons.CleanSingletons();
            // The callback runs after the singletons are cleaned but before the managers below are
            // disposed.
            if (OnFinish != null)
                OnFinish();

            Singletons<DataManager>.Instance.Dispose();
            Singletons<StateMachineManager>.Instance.Dispose();
            UIService<UIManager>.Instance.Dispose();
            Singletons<AssetBundlesManager>.Instance.Dispose();
            Singletons<GameObjectPoolManager>.Instance.Dispose();
            Singletons<GameUpdater>.Instance.isRegistered = true;
            Singletons<GameUpdater>.Instance.Dispose();
            Singletons<SDKManager>.Instance.Dispose();
            Singletons<ControllerManager>.Instance.Dispose();
            noticeMgr.Dispose();
            if (ClientApplication != null && !ClientApplication.IsDisposed)
            {
                ClientApplication.ResetApplication();
            }
            // Cleared after the reset, so GetMain returns default until Run or StartupInComponent
            // stores a new application.
            ClientApplication = null;
            AllPools.ResetAllPooling();
            System.GC.Collect();
        }
    }

 
}
