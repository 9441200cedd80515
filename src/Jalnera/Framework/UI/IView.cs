/*
 * Base for UI panels. On Awake it caches its game object's instance ID, looks up the notice and UI
 * managers and runs Init, which registers SendSelf as a notice handler under that ID. A notice
 * sent to that ID is answered only once: SendSelf unregisters itself and writes this view into the
 * notice's value. Open and Close go through the virtual OnOpen and OnClose, which toggle the game
 * object's active state, and OnClose also asks the UI manager to go back a page. OnDestroy runs
 * Purge, then unregisters the handler and drops the manager references.
 */
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{
    public abstract class IView : MonoBehaviour, IUIPanel
    {
        protected NoticeManager mNoticeMgr;
        protected UIManager mUIMgr;
        private int mInstanceID;

        private void Awake()
        {
            mInstanceID = gameObject.GetInstanceID();
            mNoticeMgr = Singletons<NoticeManager>.Instance;
            mUIMgr = UIService<UIManager>.Instance;
            Init();
        }
        private void OnDestroy()
        {
            Purge();
            mInstanceID.RemoveNotice(SendSelf);
            mNoticeMgr = null;
            mUIMgr = null;
        }
        protected virtual void Purge() { }
        public void Clean()
        {
            Destroy(gameObject);
        }
        public bool IsVisable
        {
            get
            {
               return gameObject.activeSelf;
            }

            set
            {
               gameObject.SetActive(value);
            }
        }
        protected virtual void Init()
        {
            mInstanceID.AddNotice(SendSelf);
        }
        public void Open(object sender = null, IUIEventArg arg = null)
        {
            OnOpen(sender, arg);
        }
        public void Close(object sender = null, IUIEventArg arg = null)
        {
            // The close event carries the game object's name and is raised before OnClose runs.
            UIService<UIManager>.Instance.UICloseEvent.Invoke(name);
            OnClose(sender, arg);
        }
        protected virtual void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            if (!IsVisable)
            {
                IsVisable = true;
            }
        }
        protected virtual void OnClose(object sender = null, IUIEventArg arg = null)
        {
            if (IsVisable)
            {
                IsVisable = false;
            }
            UIService<UIManager>.Instance.GoBackPage(this);
        }

        public virtual void SetParent(Transform root, bool isWorldStay = false)
        {
            transform.SetParent(root, isWorldStay);
        }
        public void SetLast()
        {
            if (ReferenceEquals(transform, null))
            {
                return;
            }
            transform?.SetAsLastSibling();
        }
        public void SetFirst()
        {
            transform.SetAsFirstSibling();
        }
        /// <summary>
        /// The index counts from the end: with 5 children, index 1 gives sibling index 5 - 1 - 1 =
        /// 3, one below the last, and index 0 gives 4, the last.
        /// </summary>
        public void SetIndex(int index)
        {
            int sc = transform.parent.childCount;
            this.transform.SetSiblingIndex(sc - index - 1);
        }
      
        private void SendSelf(ref INotice param)
        {
            mInstanceID.RemoveNotice(SendSelf);
            (param as CommonValueNotice<IView>).Value = this;
        }
        public virtual UIKind PanelKind { get { return UIKind.None; } }
        public virtual UIShowMode PanelShowMode { get { return UIShowMode.Default; } }
        public virtual UIMaskMode MaskLucenyType { get { return UIMaskMode.Lucency; } }
    }
}
