/*
 * Owns the list of loaded panels and the root's mask, and does the finding, parenting, masking and
 * teardown that UIManager hands to it. The UIRoot is fetched lazily through a value notice when
 * Target is read, and DisposeRoot is registered under the root's ID so a notice there cleans every
 * listed panel and empties the list. Panels are looked up by game object name, and a missing one
 * is handed to LoadTargetUIPanel. Alpha changes are tweened through AlphaChange, while
 * SetMaskToLast and SetMaskToPrevious set values directly as a save-and-restore pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{
    public class UIRootBusiness : Singletons<UIRootBusiness>, IViewBusiness<UIRoot>
    {
        private UIRoot mRoot;
        /// <summary>
        /// Several members read mRoot instead of Target, so they rely on Target having been read
        /// once already, as the constructor does.
        /// </summary>
        public UIRoot Target
        {
            get
            {
                if (mRoot == null)
                {
                    GetRoot();
                }
                return mRoot;
            }
        }
        public Camera UIEventCamera { get { return mRoot.UIEventCamera; } }
        public Vector2 CanvasResolution { get { return mRoot.CanvasResolution; } }
        public bool IsMaskRaycast
        {
            get
            {
                return mRoot.Mask.IsRaycast;
            }
            set
            {
                mRoot.Mask.IsRaycast = value;
            }
        }
        public int MaskSiblingIndex
        {
            get
            {
                return mRoot.Mask.SiblingIndex;
            }
        }
        public string RootLayer
        {
            get
            {
                return LayerMask.LayerToName(mRoot.RootLayer);
            }
            set
            {
                mRoot.RootLayer = LayerMask.NameToLayer(value);
                // The culling mask is 2 to the power of the layer, so the camera sees only that
                // layer: layer 5 gives 32, and an unknown name gives layer -1, 2^-1 = 0.5, cast to
                // a mask of 0.
                mRoot.UIEventCamera.cullingMask = (int)(Mathf.Pow(2f, (float)LayerMask.NameToLayer(value)));
            }
        }
        public Transform RootTransform { get { return mRoot.transform; } }
        private List<IView> mUIPanelList = new List<IView>();
        private float mCurrentMaskAlpha = -1;
        /// <summary>
        /// Fade time for mask tweens; CloseAllPanel uses 0.5 instead.
        /// </summary>
        private float mMaskFadeTime = .2f;
        /// <summary>
        /// -1 in these two fields means nothing is saved.
        /// </summary>
        private int mPreviousMaskIndex = -1;
        private float mPreviousMaskAlpha = -1f;
        private bool mIsInitRoot;

        public UIRootBusiness()
        {
            if (Target!=null)
            {
                mIsInitRoot = true;
                Singletons<NoticeManager>.Instance.Register(Target.RootID, DisposeRoot);
            }
        }
        /// <summary>
        /// mIsInitRoot keeps a root that is fetched again later from registering DisposeRoot
        /// another time.
        /// </summary>
        private void GetRoot()
        {
            mRoot = ValueNotice.GetValueFromNotice<UIRoot>(CoreConsts.FNOTICE_GET_UIROOT);
            if (!mIsInitRoot && mRoot!=null)
            {
                mIsInitRoot = true;
                Singletons<NoticeManager>.Instance.Register(mRoot.RootID, DisposeRoot);
            }
        }
        public T Find<T>(string name, bool isRemove = false) where T : IView
        {
            // The as cast gives null when the name matches a panel of another type, so with
            // isRemove that panel stays in the list.
            T view = mUIPanelList.Find(panel => panel.name == name) as T;
            if (isRemove&&view!=null)
            {
                mUIPanelList.Remove(view);
            }
            return view;
        }
        /// <summary>
        /// A loaded panel goes through handleUI and is reported to the observer at once, after
        /// which the observer is cleaned; otherwise loading and reporting are left to
        /// LoadTargetUIPanel.
        /// </summary>
        public void Find(object sender, IUIEventArg arg, Action<IView, object, IUIEventArg> handleUI, IObserver observer)
        {
            var view = mUIPanelList.Find(panel => panel.name == arg.UIName);
            if (view == null)
            {
                new LoadTargetUIPanel(sender, arg, handleUI, observer);
                return;
            }
            handleUI(view, sender, arg);
            ValueNotice.Notify<IView>(observer, view, null);
            (observer as UIObserver).Clean();
        }     

        public bool HasPanel(string uiName)
        {
            if (string.IsNullOrEmpty(uiName))
                return false;
            return mUIPanelList.Exists(p => p.name == uiName);
        }

        public IView RemoveView(IView view)
        {
            if (view != null)
            {
                mUIPanelList.Remove(view);
                return view;
               
            }
            return null;
        }

        public void CancelMask()
        {
            Target.Mask.IsRaycast = false;
            TweenUtils.TweenFloat(AlphaChange, Target.Mask.MaskAlpha, 0f, mMaskFadeTime, EaseType.Linear);
        }

        /// <summary>
        /// Sets raycast blocking and a target alpha from the panel's mask mode, tweening only when
        /// the alpha differs; Custom takes raycast and alp from the arguments. The mask is then
        /// moved to the end of its siblings and the panel to the end of its own, unless
        /// invertedOrder is positive, which places the panel that many slots from the end through
        /// SetIndex.
        /// </summary>
        public void SetMask(IView target, bool isSetMask = true, bool isSetTarget = true, int invertedOrder = 0, bool raycast = false, float alp = -1f)
        {
            float a = 0;
            switch (target.MaskLucenyType)
            {
                //遮罩透明不会触发点击
                case UIMaskMode.Lucency:
                    Target.Mask.IsRaycast = true;
                    a = 0;
                    break;
                //遮罩半透明且会阻挡点击事件
                case UIMaskMode.Translucence:
                    Target.Mask.IsRaycast = true;
                    a = 1;
                    break;
                //遮罩不透明外面不响应检测
                case UIMaskMode.ImPenetrable:
                    Target.Mask.IsRaycast = true;
                    a = 1;
                    break;
                case UIMaskMode.Penetrable:
                    Target.Mask.IsRaycast = false;
                    a = 0;
                    break;
                //根据参数设置
                case UIMaskMode.Custom:
                    Target.Mask.IsRaycast = raycast;
                    a = alp;
                    break;
            }
            if (Target.Mask.MaskAlpha != a)
            {
                TweenUtils.TweenFloat(AlphaChange, Target.Mask.MaskAlpha, a, mMaskFadeTime, EaseType.Linear);
            }
            if (isSetMask)
            {
                Target.Mask.SetAsLastSibling();
            }
            if (isSetTarget)
            {
                if (invertedOrder > 0)
                {
                    target.SetIndex(invertedOrder);
                    return;
                }
                target.SetLast();

            }
        }
        public void SetMaskAlpha(bool canRaycast, float alpha = 1f)
        {
            Target.Mask.IsRaycast = canRaycast;
            TweenUtils.TweenFloat(AlphaChange, Target.Mask.MaskAlpha, alpha, mMaskFadeTime, EaseType.Linear);
        }

        /// <summary>
        /// Remembers the mask position and, when an alpha is given, the current alpha so SetMaskToPrevious can undo one
        /// call. A second call before restoring overwrites the saved index, and a negative alpha
        /// means the alpha is not restored.
        /// </summary>
        public void SetMaskToLast(float alpha = -1f)
        {
            mPreviousMaskIndex = mRoot.Mask.SiblingIndex;
            mPreviousMaskAlpha = alpha >= 0f ? Target.Mask.MaskAlpha : -1f;
            if (alpha >= 0f)
            {
                Target.Mask.MaskAlpha = alpha;
            }
            Target.Mask.SetAsLastSibling();
        }
        /// <summary>
        /// Each saved value is restored at most once and then reset to -1, so a second call does
        /// nothing.
        /// </summary>
        public void SetMaskToPrevious()
        {
            if (mPreviousMaskIndex >= 0)
            {
                Target.Mask.SiblingIndex = mPreviousMaskIndex;
                mPreviousMaskIndex = -1;
            }
            if (mPreviousMaskAlpha >= 0f)
            {
                Target.Mask.MaskAlpha = mPreviousMaskAlpha;
                mPreviousMaskAlpha = -1f;
            }
        }

        /// <summary>
        /// Fixed panels stay open. Each Close runs the panel's OnClose, which by default also calls
        /// GoBackPage, and then the mask fades to 0 over 0.5.
        /// </summary>
        public void CloseAllPanel()
        {
            for (int i = 0; i < mUIPanelList.Count; i++)
            {
                if (mUIPanelList[i].PanelShowMode != UIShowMode.Fixed)
                {
                    mUIPanelList[i].Close();
                }
            }
            TweenUtils.TweenFloat(AlphaChange, mRoot.Mask.MaskAlpha, 0, .5f, EaseType.Linear);
        }
        /// <summary>
        /// Panels go under the container for their kind; any other kind keeps its parent but is
        /// still listed.
        /// </summary>
        public void AddPanel(IView panel, bool isWorldPositionStay = false)
        {

            switch (panel.PanelKind)
            {
                case UIKind.None: panel.SetParent(Target.transform,isWorldPositionStay); break;
                case UIKind.Page: panel.SetParent(Target.PageTrans,isWorldPositionStay); break;
                case UIKind.Window: panel.SetParent(Target.WindowTrans,isWorldPositionStay); break;
                case UIKind.Widget: panel.SetParent(Target.WidgetTrans,isWorldPositionStay); break;
            }
            mUIPanelList.Add(panel);
        }
        private void AlphaChange(float alpha)
        {
            Target.Mask.MaskAlpha = alpha;
        }
        private void RemovePanel(IView panel)
        {
            mUIPanelList.Remove(panel);
            panel.Clean();
        }
        /// <summary>
        /// Runs when a notice arrives on the root's ID: each listed panel's game object is
        /// destroyed through Clean, and the list is emptied.
        /// </summary>
        private void DisposeRoot(ref INotice notice)
        {
            for (int i = 0; i < mUIPanelList.Count; i++)
            {
                mUIPanelList[i].Clean();
            }
            mUIPanelList.Clear();
        }
    }
}
