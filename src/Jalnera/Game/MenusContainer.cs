/*
 * Runs a per-tick system that keeps menu entrance widgets and their main views in step with flags
 * set on each menu entrance component. Start and Finish register two pooled notice types, the
 * callbacks that fill them from the current entrance, and three handlers that bind menu data to
 * entrances, toggle all entrances and mark a menu as clicked. Each OnExecute walks the entrance
 * components and points mMenuEntrance at one at a time. It opens or closes that entrance's widget
 * and view through the UI manager, then returns every notice it resolved to the pool at the end of
 * the tick.
 */
namespace Jalnera.Game
{
    using System.Collections.Generic;
    using Jalnera.AppointerIOC.Attributes;
    using Jalnera.AppointerIOC.IOC;
    using Jalnera.Applications.Interfaces;
    using Jalnera.Applications.IOC;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.UI;
    using UnityEngine;

    [ContainerInitPriority(5)]
    public class MenusContainer : ContainerIOC, IEntitasSystem
    {
        /// <summary>
        /// Number of entrance components cached by CheckSystemChanged; OnExecute loops up to this,
        /// and it is 0 when the component lookup returned null.
        /// </summary>
        private int mEntranceCount;
        private string mEntrancesABName;
        private IView mView;
        private UIManager mUIManager;
        /// <summary>
        /// Shared cursor to the entrance being handled. OnExecute and BindEntranceMenu set it per
        /// item, and the notice fill callbacks read it, so it must point at the right entrance
        /// whenever a notice is resolved; handlers reset it to null afterwards.
        /// </summary>
        private IMenuEntrance mMenuEntrance;
        /// <summary>
        /// Notices taken from the UINotice pool during a tick; RevertPoolItems hands them back and
        /// clears the list.
        /// </summary>
        private List<IUINotice> mWillRevertNotices;
        private List<IEntitasComponent> mMenuEntranceComponents;
        /// <summary>
        /// Bound menus keyed by MenuID, filled by BindEntranceMenu and walked by EntrancesVisible.
        /// </summary>
        private KeyValueList<int, MenuInfo> mMenusMap;

        protected override void Purge()
        {
            base.Purge();
            // Pooled notices are returned before their list is reclaimed, otherwise they would
            // never get back to the pool.
            this.RevertPoolItems();
            Utils.Reclaim(ref mMenuEntranceComponents, true, false);
            Utils.Reclaim(ref mWillRevertNotices, true, false);
            Utils.Reclaim(ref mMenusMap, true, false);
            this.mView = null;
            this.mUIManager = null;
            this.mMenuEntrance = null;
            this.mMenuEntranceComponents = null;
        }

        public override void Start()
        {
            base.Start();
            this.mMenusMap = new KeyValueList<int, MenuInfo>();
            this.mWillRevertNotices = new List<IUINotice>();
            this.mEntrancesABName = Consts.GetUIABName("ui_topic_entrance_widget", true);
            // Both notice names draw UINotice instances from the same pool, which RevertPoolItems
            // refills.
            this.Register<UINotice, ICommandParam>("MenuEntranceNotice", Pooling<UINotice>.Instance);
            this.Register<UINotice, ICommandParam>("ViewForMenuEntranceNotice", Pooling<UINotice>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            // These callbacks fill a resolved notice from mMenuEntrance, so they depend on the
            // cursor being set by whoever resolves the notice.
            this.AddResolve<ICommandParam>(this, this.OnUIEntranceNotice<ICommandParam>, "OnMenuEntranceNotice");
            this.AddResolve<ICommandParam>(this, this.OnUIViewNotice<ICommandParam>, "OnViewForMenuEntranceNotice");
            this.SetAppoint<INotice>(this, this.BindEntranceMenu<INotice>);
            this.SetAppoint<INotice>(this, this.EntrancesVisible<INotice>);
            this.SetAppoint<INotice>(this, this.MenuClicked<INotice>);
            this.mUIManager = UIService<UIManager>.Instance;
            // The system is activated only after the handlers and UI manager are in place, since
            // OnExecute and the handlers use them.
            FinessECS.Active(this);
        }

        /// <summary>
        /// Reads the clicked entrance from the MenuClicked vars and arms its one-shot IsOpenView
        /// flag; the next OnExecute tick sees it in CheckView and shows the view.
        /// </summary>
        private void MenuClicked<I>(ref I target) 
        {
            var key = "MenuClicked";
            this.mMenuEntrance = key.GetVar<IMenuEntrance>();
            key.ReleaseVars();
            this.mMenuEntrance.IsOpenView = true;
            this.mMenuEntrance.IsViewShowed = false;
            this.mMenuEntrance = null;
        }

        private void EntrancesVisible<I>(ref I target)
            
        {
            // Both values are read before ReleaseVars; state falls back to an empty string when it
            // was not supplied.
            bool isOpen = "EntrancesVisible".GetVar<bool>();
            string state = "EntrancesVisible".GetVar<string>(string.Empty);
            "EntrancesVisible".ReleaseVars();

            int count = this.mMenusMap.Size;
            // Opening makes every bound entrance object active and announces EnterViewProcess with
            // the state; closing only sends ExitViewProcess and leaves the objects as they are.
            if (isOpen)
            {
                for (var i = 0; i < count; i++)
                {
                    ((IEntitasComponent)this.mMenusMap.Values[i].EntranceRef).gameObject.SetActive(true);
                }
                "EnterViewProcess".Var("entrances").Var(state).VarEnd<INotice>("Notice");
            }
            else
            {
                "ExitViewProcess".Var("entrances").Var(state).VarEnd<INotice>("Notice");
            }
        }

        /// <summary>
        /// Finds the first entrance component whose SearchName matches the menu's searchName,
        /// copies the menu ID onto it and stores the menu in mMenusMap under that ID, replacing any
        /// menu already there. A relateState of int.MaxValue means no related state, so no state
        /// change handler is attached. If no component matches, nothing is stored.
        /// </summary>
        private void BindEntranceMenu<I>(ref I target)
        {
            var menu = "BindEntranceMenu".GetVar<MenuInfo>();
            "BindEntranceMenu".ReleaseVars();
            var mCountI = this.mMenuEntranceComponents.Count;
            for (var i = 0; i < mCountI; i++)
            {
                this.mMenuEntrance = this.mMenuEntranceComponents[i] as IMenuEntrance;
                if (((IEntitasComponent)this.mMenuEntrance).SearchName == menu.searchName)
                {
                    if (menu.relateState != int.MaxValue)
                    {
                        this.mMenuEntrance.RelateStateName = menu.relateState;
                        this.mMenuEntrance.OnChangeFromRelateState += this.OnChangeFromRelateState;
                    } 

                    this.mMenuEntrance.MenuID = menu.menuID;
                    menu.EntranceRef = this.mMenuEntrance;
                    this.mMenusMap[this.mMenuEntrance.MenuID] = menu;
                    break;
                } 
            }
            this.mMenuEntrance = null;
        }

        /// <summary>
        /// Attached in BindEntranceMenu and raised by ViewShow for entrances that do not open
        /// directly; it asks the app state machine component to move to the entrance's related
        /// state, e.g. a menu bound with relateState 3 sets TransferToNextState to 3.
        /// </summary>
        private void OnChangeFromRelateState(IMenuEntrance menu, bool isOpenView)
        {
            if (isOpenView)
            {
                FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = menu.RelateStateName;
            } 
        }

        private void OnUIEntranceNotice<I>(ref I target)
        {
            // The entrance notice becomes a widget from the shared entrance bundle, while
            // OnUIViewNotice below builds a page from the entrance's own bundle.
            var notice = (target as UINotice);
            notice.ABName = this.mEntrancesABName;
            notice.openName = this.mMenuEntrance.EntranceUIName;
            notice.uiKind = UIKind.Widget;
        }

        private void OnUIViewNotice<I>(ref I target)
        {
            var notice = (target as UINotice);
            notice.ABName = this.mMenuEntrance.ViewABName;
            notice.openName = this.mMenuEntrance.MainViewName;
            notice.uiKind = UIKind.Page;
        }

        private void CheckSystemChanged()
        {
            if (this.IsChanged)
            {
                // The list is fetched again only when the system is flagged as changed; otherwise
                // the cached list and count are reused.
                this.mMenuEntranceComponents = FinessECS.GetComponents("MenuEntrance");
                this.mEntranceCount = this.mMenuEntranceComponents != null ? this.mMenuEntranceComponents.Count : 0;
            }
        }

        private void ViewShow()
        {
            // Direct entrances open their page through the UI manager; others defer to the related
            // state handler, which does nothing if none was attached.
            if (this.mMenuEntrance.IsDirectOpen)
            {
                var notice = this.Resolve<ICommandParam>("ViewForMenuEntranceNotice", "OnViewForMenuEntranceNotice") as IUINotice;
                this.mWillRevertNotices.Add(notice);
                this.mUIManager.OpenUI(this, UIArg.CreateArg(notice.UIName, notice.AssetBundleName));
            }
            else
            {
                this.mMenuEntrance.OnChangeFromRelateState?.Invoke(this.mMenuEntrance, true);
            }
            this.mMenuEntrance.IsViewShowed = true;
        }

        private void ViewHide()
        {
            if (this.mMenuEntrance.IsDirectOpen)
            {
                var notice = this.Resolve<ICommandParam>("ViewForMenuEntranceNotice", "OnViewForMenuEntranceNotice") as IUINotice;
                this.mWillRevertNotices.Add(notice);
                this.mView = this.mUIManager.GetView<IView>(notice.UIName, false);
                if ((UnityEngine.Object)this.mView != null)
                {
                    this.mView.Close(this, null);
                }
            } 
            this.mMenuEntrance.IsViewShowed = false;
        }

        /// <summary>
        /// The resolved notice is recorded so it goes back to the pool at the end of the tick.
        /// </summary>
        private void ShowEntrance()
        {
            var notice = this.Resolve<ICommandParam>("MenuEntranceNotice", "OnMenuEntranceNotice") as IUINotice;
            this.mWillRevertNotices.Add(notice);
            var arg = UIArg.CreateArg(notice.UIName, notice.AssetBundleName);
            this.mUIManager.OpenUI(this, arg);
            this.mMenuEntrance.IsEntranceShowed = true;
        }

        private void HideEntrance()
        {
            var notice = this.Resolve<ICommandParam>("MenuEntranceNotice", "OnMenuEntranceNotice") as IUINotice;
            this.mWillRevertNotices.Add(notice);
            this.mView = this.mUIManager.GetView<IView>(notice.UIName, false);
            // Casting to UnityEngine.Object uses Unity's equality check, so a view whose object
            // was destroyed also counts as missing and is not closed.
            if ((UnityEngine.Object)this.mView != null)
            {
                this.mView.Close(this, null);
            }
            this.mMenuEntrance.IsEntranceShowed = false;
        }


        private void RevertPoolItems()
        {
            var count = this.mWillRevertNotices.Count;
            if (count > 0)
            {
                for (var i = 0; i < count; i++)
                {
                    Pooling<UINotice>.To(this.mWillRevertNotices[i] as UINotice);
                }

                this.mWillRevertNotices.Clear();
            }
        }

        private void CheckView()
        {
            // IsOpenView is cleared before showing so a single click opens the view once rather
            // than on every tick.
            if (this.mMenuEntrance.IsOpenView)
            {
                this.mMenuEntrance.IsOpenView = false;
                this.ViewShow();
            }
        }

        /// <summary>
        /// Reconciles the wanted state IsOpenEntrance with IsEntranceShowed and acts only on a
        /// mismatch: wanted true and not shown opens the widget, wanted false and shown closes it,
        /// equal values do nothing.
        /// </summary>
        private void CheckEnrance()
        {
            if (this.mMenuEntrance.IsOpenEntrance)
            {
                if (!this.mMenuEntrance.IsEntranceShowed)
                {
                    this.ShowEntrance();
                }
            }
            else
            {
                if (this.mMenuEntrance.IsEntranceShowed)
                {
                    this.HideEntrance();
                }
            }
        }

        /// <summary>
        /// Skips the tick when inactive. Otherwise, view checks run before entrance checks for each
        /// component, and all notices resolved during the loop are returned to the pool once it
        /// ends.
        /// </summary>
        public void OnExecute(ref IEntitasSystem system, int time)
        {
            if (!this.IsActive)
            {
                return;
            } 
            CheckSystemChanged();
            for (int i = 0; i < this.mEntranceCount; i++)
            {
                this.mMenuEntrance = this.mMenuEntranceComponents[i] as IMenuEntrance;
                CheckView();
                CheckEnrance();
            }

            RevertPoolItems();
        }

        public string EntitasSystemName { get { return "MenusSystem"; } }

        public bool IsActive { get; set; }

        public bool IsChanged { get; set; }
    }
}
