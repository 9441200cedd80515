/*
 * Coordinates opening, closing and tracking of UI panels on top of the UIRootBusiness singleton,
 * which holds the loaded panels and the mask. OpenUI asks the root to find or load the panel named
 * in the argument and hands it OpenUICallBack. For pages, that callback pushes the current page
 * onto a back stack, applies the new page's show mode and mask, and makes it the current page
 * before opening it. Closing a page calls GoBackPage, which pops the stack to restore the previous
 * page once the current one is hidden, or cancels the mask when the stack is empty. Page records
 * come from a pool and are handed back when they stop being current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{
    public class UIOpenEvent : UnityEvent<string> { }
    public class UICloseEvent : UnityEvent<string> { }
    public class UIManager : UIService<UIManager>
    {
        public UIOpenEvent UIOpenEvent { get; private set; } = new UIOpenEvent();
        public UICloseEvent UICloseEvent { get; private set; } = new UICloseEvent();

        private UIPageTrack mCurrentPage;
        private UIRootBusiness mRoot;
        private ABTrackCollects mABTracks;
        /// <summary>
        /// Pages to return to. Entries whose page was destroyed keep their name but have
        /// pageInTrack set to null.
        /// </summary>
        private Stack<UIPageTrack> mPageTrackStack;
        private List<IView> mListLoadedPanel;
        /// <summary>
        /// The constructor is private; the instance is reached through
        /// UIService&lt;UIManager&gt;.Instance.
        /// </summary>
        private UIManager()
        {
            mABTracks = new ABTrackCollects();
            mPageTrackStack = new Stack<UIPageTrack>();
            mListLoadedPanel = new List<IView>();
            InitUIRoot();
        }
        private void InitUIRoot()
        {
            mRoot = Singletons<UIRootBusiness>.Instance;
        }
        /// <summary>
        /// Releases the old current record to the pool after saving its page, hides other panels as
        /// the new page's show mode asks, raises the mask and the page, and records the page as
        /// current. Default closes only the previous page, and only if that page also uses Default;
        /// Fixed and PopUp leave the other panels alone.
        /// </summary>
        private void HandleOtherPage(UIPage ui, object arg)
        {
            UIPage pre = null;
            if (mCurrentPage != null)
            {
                pre = mCurrentPage.pageInTrack;
                Pooling<UIPageTrack>.To(mCurrentPage);
            }
            bool isSetMask = true;
            switch (ui.PanelShowMode)
            {
                case UIShowMode.HideOther:
                    HideOtherViews(ref ui);
                    break;
                case UIShowMode.Default:
                    HidePageByUIShowModeDefault(ref pre);
                    break;
                case UIShowMode.Fixed:
                    break;
                case UIShowMode.PopUp:
                    break;
            }
            mRoot.SetMask(ui, isSetMask);
            SetCurrentPageTrackWithNewUI(ref ui);
        }
        private void SetCurrentPageTrackWithNewUI(ref UIPage ui)
        {
            mCurrentPage = Pooling<UIPageTrack>.From();
            mCurrentPage.name = ui.name;
            mCurrentPage.pageInTrack = ui;
        }
        private void HidePageByUIShowModeDefault(ref UIPage target)
        {
            if (target != null && target.PanelShowMode == UIShowMode.Default)
            {
                target.Close(null);
            }
        }
        private void HideOtherViews(ref UIPage ui)
        {
            for (int i = 0, len = mListLoadedPanel.Count; i < len; i++)
            {
                IView view = mListLoadedPanel[i];
                if (view != ui)
                {
                    if (view.PanelShowMode != UIShowMode.Fixed) view.Close();
                }
            }
        }
        /// <summary>
        /// Runs once the root has the panel. A page whose name differs from the current one first
        /// pushes a copy of the current record onto the back stack, so reopening the current page
        /// pushes nothing. Other panels skip the page bookkeeping and are just opened.
        /// </summary>
        private void OpenUICallBack(IView ui, object sender, IUIEventArg arg)
        {
            if (ui != null)
            {
                if (ui is UIPage)
                {
                    if (mCurrentPage != null && ui.name != mCurrentPage.name)
                    {
                        UIPageTrack track = Pooling<UIPageTrack>.From();
                        track.pageInTrack = mCurrentPage.pageInTrack;
                        track.name = CurrentPageUIName;
                        mPageTrackStack.Push(track);
                    }
                    HandleOtherPage(ui as UIPage, arg);
                }
                ui.Open(sender, arg);
            }
            else
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, "error: UI Open failed!");
            }
        }
        /// <summary>
        /// Matches by game object name in the root's list; with isRemove the match is also taken
        /// out of that list.
        /// </summary>
        public T GetView<T>(string uiName, bool isRemove = false) where T : IView
        {
            return mRoot.Find<T>(uiName, isRemove);
        }
        public T GetView<T>() where T : IView
        {
            // The type name is used as the panel name, so only panels whose game object has
            // exactly that name are found.
            return GetView<T>(typeof(T).Name);
        }
        /// <summary>
        /// A missing view is only logged. A found one is taken out of the root's list, cleared from
        /// back-stack and AB records, and destroyed immediately.
        /// </summary>
        public void DestroyView<T>(string UIName, bool a = true) where T : IView
        {
            T view = GetView<T>(UIName, true);
            if (view == null)
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 0, view == null, UIName);
            }
            else
            {
                ResetPageTracks<T>(ref view);
                mABTracks.RemoveABList(view);
                MonoBehaviour.DestroyImmediate(view.gameObject);
            }
        }
        /// <summary>
        /// Matching records are kept but have their page nulled, because a Stack cannot drop
        /// entries from the middle; CheckLastPageWhenCurrentClose discards such a record when it is
        /// popped.
        /// </summary>
        private void ResetPageTracks<T>(ref T view) where T : IView
        {
            // Every entry of the stack is checked.
            foreach (UIPageTrack track in mPageTrackStack)
            {
                if (track != null && track.pageInTrack == view)
                {
                    track.pageInTrack = null;
                }
            }
        }
        public bool HasView(string uiName)
        {
            return mRoot.HasPanel(uiName);
        }
        public IView RemoveView(IView view)
        {
            return mRoot.RemoveView(view);
        }

        public bool HasView<T>() where T : IView
        {
            return mRoot.HasPanel(typeof(T).Name);
        }
        public void GoToGame()
        {
            mRoot.CancelMask();
            mRoot.CloseAllPanel();
        }
        /// <summary>
        /// The callback in the argument and the AB name recorder are wrapped in a UIObserver for
        /// the root, which either calls OpenUICallBack at once for a loaded panel or starts loading
        /// it. The open event is raised after that request returns.
        /// </summary>
        public void OpenUI(object sender = null, IUIEventArg arg = null)
        {
            Action<INotice> callBack = null;
            if (arg != null && arg.LoadedCallBack != null)
            {
                callBack = arg.LoadedCallBack;
            }
            if (mRoot == null)
            {
                InitUIRoot();
            }
            IObserver observer = new UIObserver(callBack, mABTracks.AddLoadedABNames);
            mRoot.Find(sender, arg, OpenUICallBack, observer);

            //发送打开的事件回调
            UIOpenEvent.Invoke(arg != null ? arg.UIName : string.Empty);
        }
        /// <summary>
        /// Called from IView.OnClose. For a page, an empty back stack cancels the mask; otherwise a
        /// hidden current page gives way to the previous record, and a visible one is just moved to
        /// the front. For any other panel the current page is moved back on top.
        /// </summary>
        public void GoBackPage(IView sender = null)
        {
            if (sender is UIPage)
            {
                if (CheckPageStack())
                {
                    if (mCurrentPage != null)
                    {
                        if (mCurrentPage.pageInTrack != null && !mCurrentPage.pageInTrack.IsVisable)
                        {
                            CheckLastPageWhenCurrentClose();
                        }
                        else
                        {
                            CurrentPageSetLast();
                        }
                    }
                }
            }
            else
            {
                if (mCurrentPage != null)
                {
                    CurrentPageSetLast();
                }
            }
        }
        /// <summary>
        /// The current record goes back to the pool and the popped one becomes current; if its page
        /// was destroyed, that record is released too and no page is current.
        /// </summary>
        private void CheckLastPageWhenCurrentClose()
        {
            Pooling<UIPageTrack>.To(mCurrentPage);
            mCurrentPage = mPageTrackStack.Pop();
            Singletons<Tester>.Instance.Log(Singletons<TesterUI>.Instance, 1, mCurrentPage.pageInTrack == null, mCurrentPage.name);
            if (mCurrentPage.pageInTrack == null)
            {
                Pooling<UIPageTrack>.To(mCurrentPage);
                mCurrentPage = null;
            }
            else
            {
                CurrentPageSetLast();
            }
        }
        private void CurrentPageSetLast()
        {
            mCurrentPage.pageInTrack?.SetLast();
        }
        /// <summary>
        /// Besides answering, this cancels the mask when the stack is empty.
        /// </summary>
        private bool CheckPageStack()
        {
            bool isStackHasPage = mPageTrackStack.Count > 0;
            if (!isStackHasPage)
                mRoot.CancelMask();
            return isStackHasPage;
        }
        public void SetMaskAlpha(bool canRaycast, float alpha = 1f)
        {
            mRoot.SetMaskAlpha(canRaycast, alpha);
        }
        public void SetMask2Last(float alpha = -1f)
        {
            mRoot.SetMaskToLast(alpha);
        }
        public void SetMask2Previous()
        {
            mRoot.SetMaskToPrevious();
        }
        public void CancelMask()
        {
            mRoot.CancelMask();
        }

        /// <summary>
        /// Listeners are removed and then the events are replaced by new instances.
        /// </summary>
        public void Dispose()
        {
            mABTracks.Dispose();
            mListLoadedPanel.Clear();
            UIOpenEvent?.RemoveAllListeners();
            UICloseEvent?.RemoveAllListeners();
            UIOpenEvent = new UIOpenEvent();
            UICloseEvent = new UICloseEvent();
        }
        public bool IsMaskRaycast
        {
            get { return mRoot.IsMaskRaycast; }
            set { mRoot.IsMaskRaycast = value; }
        }
        public string RootLayer { get { return mRoot.RootLayer; } set { mRoot.RootLayer = value; } }
        public Camera UIEventCamera { get { return mRoot.UIEventCamera; } }
        public Transform UIRootTransform { get { return mRoot.RootTransform; } }
        public Vector2 CanvasResolution { get { return mRoot.CanvasResolution; } }
        private string CurrentPageUIName { get { return mCurrentPage.name; } }

        /// <summary>
        /// Pooled pair of a page's name and the page; the name stays when the page reference is
        /// cleared.
        /// </summary>
        private class UIPageTrack : IPoolItem
        {
            public string name;
            public UIPage pageInTrack;
            public void Revert()
            {
                name = string.Empty;
                pageInTrack = null;
            }
        }
    }
}
