/*
 * Loads a UI prefab from an asset bundle and instantiates it. It finds the panel's IView through a
 * notice keyed by the panel's instance ID, adds that view to the UI root, and then informs the
 * registered observer and the caller's callback. The constructor does all the setup and starts the
 * load; OnLoadComplete finishes the work and then disposes this object. Purge clears the
 * observers' callbacks, disposes the UIRes and drops every reference. The observer is registered
 * before the load starts so that the Notify in InitUIRef reaches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores.Observer;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{ 
    public class LoadTargetUIPanel : Subject
    {
        UIRes mUIRes;
        object mSender;
        IUIEventArg mParam;
        IObserver mUIReadyNotifier;
        UIRootBusiness mRoot;
        Action<IView, object, IUIEventArg> mHandle;

        public LoadTargetUIPanel(object sender, IUIEventArg arg, Action<IView, object, IUIEventArg> handleUI, IObserver observer) : base(10000)
        {
            Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 2, GetType().Name);
            InitRootRef();
            mUIReadyNotifier = observer;

            // Registering before LoadPrefab means the observer is in place even if the load
            // callback arrives at once.
            Register(mUIReadyNotifier);
            
            mParam = arg;
            mSender = sender;
            mHandle = handleUI;
            mUIRes = new UIRes(mParam.UIABName);
            mUIRes.LoadPrefab(
                mParam.UIName, 
                mParam.UINameOverride, 
                OnLoadComplete
                );
        }

        void PurgeObservers()
        {
            if (null != mObservers)
            {
                int count = mObservers.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        (mObservers[i] as UIObserver).Clean();
                    }
                }
            }
        }
        
        protected override void Purge()
        {
            base.Purge();
            // Runs after base.Purge; each observer in mObservers is cast to UIObserver so that its
            // callback can be cleared.
            PurgeObservers();
            if (mUIRes != null)
            {
                mUIRes.Dispose();
                mUIRes = null;
            }

            mRoot = null;
            mHandle = null;
            mParam = null;
            mSender = null;
            mUIReadyNotifier = null;
        }

        void InitRootRef()
        {
            mRoot = Singletons<UIRootBusiness>.Instance;
        }
        
        void InitUIRef(ref IView ui, GameObject panel)
        {
            int panelID = panel.GetInstanceID();
            // The notice is taken from the pool even when no view is found, and it goes back to
            // the pool at the end in both cases.
            CommonValueNotice<IView> noti = Pooling<CommonValueNotice<IView>>.From();
            ui = ValueNotice.GetValueFromNotice<IView>(panelID);
            Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 3, ui == null, panel.name);
            if (null != ui)
            {
                // An empty override gives the view's type name, otherwise the override is used;
                // for example, an empty override on a view of type ShopView names it ShopView.
                ui.name = (null != mParam && string.IsNullOrEmpty(mParam.UINameOverride)) ? ui.GetType().Name : mParam.UINameOverride;
                mRoot.AddPanel(ui, false);
                
                noti.SetValue(ui);
                // Notify runs only after the view is added to the root, so the observer's
                // callbacks see a registered panel.
                Notify(noti);
            }

            Pooling<CommonValueNotice<IView>>.To(noti);
        }

        void InvokeCompleteCallback(ref IView ui, ref GameObject panel)
        {
            // A panel with no view is logged and the caller's callback is skipped.
            if (null == ui)
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 5, panel.name);
                return;
            }
            
            mHandle?.Invoke(ui, mSender, mParam);
        }

        void OnLoadComplete(GameObject prefab, List<string> abList)
        {
            IView ui = null;

            if (null != prefab)
            {
                GameObject panel = GameObject.Instantiate(prefab);
                // An instantiated panel that is inactive is only logged, and the method returns
                // right away.
                if (!panel.activeSelf)
                {
                    Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 4, panel.name);
                    return;
                }
                
                UIObserver observer = mUIReadyNotifier as UIObserver;
                // The bundle list is stored only on a UIObserver and only when a list was passed;
                // it has to be set before InitUIRef's Notify reads it.
                if (null != observer && abList != null)
                {
                    observer.ABNameListParam = abList;
                }
                InitUIRef(ref ui, panel);
                InvokeCompleteCallback(ref ui, ref panel);
            }
            else
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 6, mParam.UIName);
            }
	
            // Runs after both a successful load and a null prefab.
            Dispose();
        }
    }
}
