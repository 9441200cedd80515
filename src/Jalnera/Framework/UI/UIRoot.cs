using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// Root canvas that exposes the page, window and widget layers, the mask and the UI camera.
    /// </summary>
    public class UIRoot : MonoBehaviour, IUIPanel
    {
        [SerializeField] private Transform m_UIPage;
        [SerializeField] private Transform m_UIWindow;
        [SerializeField] private Transform m_UIWidget;
        [SerializeField]
        private UIMask m_UIMask;
        /// <summary>
        /// The UICamera
        /// </summary>
        [SerializeField] private Camera m_UICamera;
        CanvasScaler mScaler;
        public Camera UIEventCamera { get { return m_UICamera; } }
        /// <summary>
        /// Reads the CanvasScaler fetched in Awake, so it is only valid after Awake has run.
        /// </summary>
        public Vector2 CanvasResolution { get { return mScaler.referenceResolution;} }
        /// <summary>
        /// The instance ID of the root object; OnDestroy sends a notice with this same ID.
        /// </summary>
        public int RootID { get { return gameObject.GetInstanceID(); } }

        /// <summary>
        /// Gets or sets the root layer.
        /// </summary>
        /// <value>The root layer.</value>
        public int RootLayer { get { return gameObject.layer; } set { gameObject.layer = value; } }

        /// <summary>
        /// Gets the mask.
        /// </summary>
        /// <value>The mask.</value>
        public UIMask Mask { get { return m_UIMask; } }

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public Transform PageTrans { get { return m_UIPage; } }

        /// <summary>
        /// Gets the window.
        /// </summary>
        /// <value>The window.</value>
        public Transform WindowTrans { get { return m_UIWindow; } }

        /// <summary>
        /// Gets the widget.
        /// </summary>
        /// <value>The widget.</value>
        public Transform WidgetTrans { get { return m_UIWidget; } }

        /// <summary>
        /// Gets or sets a value indicating whether this is visable.
        /// </summary>
        /// <value><c>true</c> if this is visable; otherwise, <c>false</c>.</value>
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

        private void Awake()
        {
            // Answers notice -1030 by writing this root into the notice it is passed. The scaler
            // is fetched here for CanvasResolution.
            Singletons<NoticeManager>.Instance.Register(CoreConsts.FNOTICE_GET_UIROOT, SendSelf);
            mScaler = GetComponent<CanvasScaler>();
        }

        /// <summary>
        /// Callers must pass a CommonValueNotice&lt;UIRoot&gt;; any other notice type gives a null
        /// cast here.
        /// </summary>
        void SendSelf(ref INotice param)
        {
            (param as CommonValueNotice<UIRoot>).Value = this;
        }

        void OnDestroy()
        {
            Singletons<NoticeManager>.Instance.SendNotice(gameObject.GetInstanceID());
        }
    }
}
