/*
 * Loads a UI asset bundle and opens one or more views through their UI agents, reporting once all
 * of them have opened. The static helpers build a single-use loader, show the loading widget and
 * commit it. Commit prepares the updater and waits for its loader's OnLoaded event. That event
 * either opens each defined view and counts down their open callbacks, or finishes at once. Finish
 * hides the loading widget, fires onViewOpen and, for non-component loaders, disposes itself.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class ViewLoader : IDispose
    {
        /// <summary>
        /// 显示额外加载界面
        /// </summary>
        public static void CheckUpdateAndOpenView(IUIEventArg arg, string ABKey, string UIName, object UISenderValue = null)
        {
            // Loading is shown here and again by the inner overload, and Loaded is likewise called
            // both in the handler and in Finish. The inner call only loads the bundle (isOpenView
            // false); the handler then opens the UI through UIManager with the argument.
            NormalLoadingWidget.Loading();
            CheckUpdateAndOpenView(ABKey, UIName, (notice) =>
            {
                NormalLoadingWidget.Loaded();
                UIService<UIManager>.Instance.OpenUI(UISenderValue, arg);
            }, false);
        }
        /// <summary>
        /// 使用默认加载界面
        /// </summary>
        public static void CheckUpdateAndOpenView(string ABkey, string UIName, UnityAction<INotice> viewOpenHandler = null,
            bool isOpenViewValue = true, object UISenderValue = null)
        {
            NormalLoadingWidget.Loading();
            // With isComponent false and onlyLoadAB true, this is a single-use loader that
            // disposes itself after Finish. The bundle name is built with false here but with true
            // in OpenViewByAgent.
            var view = new ViewLoader() { isComponent = false, isOpenView = isOpenViewValue, Updater = new AssetUpdater() { ABNames = new string[] { Consts.GetUIABName(ABkey, false) } }, UIDefiners = new UIDef[] { new UIDef() { ABKey = ABkey, UIName = UIName, UISender = UISenderValue, onlyLoadAB = true } } };
            if (viewOpenHandler != null)
                view.onViewOpen.AddListener(viewOpenHandler);
            // Set only after Updater is assigned, because the setter does nothing while Updater is
            // null.
            view.AutoStartLoad = true;
            view.Commit();
        }

        /// <summary>
        /// Delegates to the updater; with no updater it reads false and ignores writes.
        /// </summary>
        public bool AutoStartLoad
        {
            get
            {
                return Updater != null ? Updater.autoStartLoad : false;
            }
            set
            {
                if (Updater != null)
                    Updater.autoStartLoad = value;
            }
        }

        public UIDef[] UIDefiners { get; set; }

         public AssetUpdater Updater { get; set; }
        /// <summary>
        /// 是否要打开界面
        /// </summary>
        public bool isOpenView = true;

        public bool isComponent = true;

        public ViewLoaderCompleteEvent onViewOpen = new ViewLoaderCompleteEvent();

        /// <summary>
        /// The OnLoaded handler is attached before Update, so it is in place when loading starts.
        /// </summary>
        public void Commit()
        {
            Updater.Init();
            Updater.SetResInMemory();
            Updater.Loader.OnLoaded += OnAssetLoaded;
            Updater.Update();
        }
        /// <summary>
        /// Number of views that have not yet reported through OnUIOpen.
        /// </summary>
        private int mViewOpenCount;

        private void OnAssetLoaded(SimpleLoader loader)
        {

            // With two definitions the count starts at 2, and Finish runs on the second OnUIOpen.
            // With no definitions, or when isOpenView is false, the loader finishes at once.
            var UIDefLen = UIDefiners != null ? UIDefiners.Length : 0;
            if (isOpenView && UIDefLen > 0)
            {
                mViewOpenCount = UIDefLen;
                UIDef def;
                IUIAgent agent = null;

                for (int k = 0; k < UIDefLen; k++)
                {
                    def = UIDefiners[k];
                    OpenViewByAgent(ref agent, ref def);
                }
            }
            else
            {
                OnUIOpen(null);
            }

        }

        /// <summary>
        /// Gets the agent for the UI name and sets its bundle name only on first creation. OnUIOpen
        /// is subscribed before IsOpen and Vaild are set, which ask the agent to open the view.
        /// </summary>
        private void OpenViewByAgent(ref IUIAgent agent, ref UIDef def)
        {
            agent = FinessECS.GetUIAgent<PartsUIAgent>(def.UIName, "UISystem");
            if (agent.IsFirstCreate)
                agent.ABName = Consts.GetUIABName(def.ABKey, true);
            agent.UISender = def.UISender;
            agent.OnUIOpenCallback += OnUIOpen;
            agent.IsOpen = true;
            agent.Vaild = true;
        }

        private void OnUIOpen(INotice notice)
        {
            if (isOpenView)
            {
                mViewOpenCount--;
                if (mViewOpenCount <= 0)
                    Finish(ref notice);
            }
            else
            {
                Finish(ref notice);
            }
        }

        /// <summary>
        /// Resets the count and, for non-component loaders, disposes, so the instance must not be
        /// used after this call.
        /// </summary>
        private void Finish(ref INotice notice)
        {
            NormalLoadingWidget.Loaded();
            onViewOpen?.Invoke(notice);
            mViewOpenCount = 0;
            if (!isComponent)
                this.Dispose();
        }

        /// <summary>
        /// Definitions and updater are reclaimed only for non-component loaders; listeners and
        /// references are cleared in every case.
        /// </summary>
        public void Dispose()
        {
            if (!isComponent)
            {
                var defs = UIDefiners;
                Utils.Reclaim(ref defs);
                Utils.Reclaim(Updater);
            }
            onViewOpen?.RemoveAllListeners();
            onViewOpen = null;
            UIDefiners = null;
            Updater = null;
        }
    }
}
