/*
 * Shows a text with up to two buttons from a NetOffArg and grays out both buttons for as long as
 * the device reports no internet reachability. Open copies callbacks and content out of the arg,
 * picks the button sprites and layout cell size by how many callbacks are present, and recycles
 * the arg. Close removes every listener, hides every button and runs the stored hide callback
 * once.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Obsolete
    /// </summary>
    [Obsolete("已废弃")]
    public class NetOffPage : UIWindow
    {

        [SerializeField] private Text m_Content;
        [SerializeField] private Sprite[] m_ConfirmSprites;
        [SerializeField] private Sprite[] m_CancelSprites;
        [SerializeField] private Button[] m_Buttons;
        [SerializeField] private GridLayoutGroup m_Layout;

        private UnityEngine.Events.UnityAction mOnClose;

        /// <summary>
        /// Polled each frame, so the buttons re-enable as soon as reachability returns. It needs at
        /// least two entries in m_Buttons.
        /// </summary>
        private void Update()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                m_Buttons[0].interactable = false;
                m_Buttons[1].interactable = false;
            }
            else
            {
                m_Buttons[0].interactable = true;
                m_Buttons[1].interactable = true;
            }
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            // base.OnOpen receives the arg as its sender and null as its arg.
            NetOffArg oper = arg as NetOffArg;
            if (oper != null)
            {
                base.OnOpen(oper, null);

                // Each present callback shows its button and adds the callback followed by a Close
                // lambda, so the callback runs first.
                if (oper.onConfirm != null)
                {
                    m_Buttons[0].gameObject.SetActive(true);
                    m_Buttons[0].onClick.AddListener(oper.onConfirm);
                    m_Buttons[0].onClick.AddListener(() => { Close(); });
                }
                if (oper.onCancel != null)
                {
                    m_Buttons[1].gameObject.SetActive(true);
                    m_Buttons[1].onClick.AddListener(oper.onCancel);
                    m_Buttons[1].onClick.AddListener(() => { Close(); });
                }

                // The sprite pair at index 1 is used when both buttons are present, and index 0
                // otherwise. The grid cell size follows the chosen confirm sprite. For example,
                // with only onCancel set, button 1 shows alone with m_CancelSprites[0], and cells
                // take m_ConfirmSprites[0]'s size.
                if (oper.onConfirm != null && oper.onCancel != null)
                {

                    m_Layout.cellSize = m_ConfirmSprites[1].rect.size;

                    m_Buttons[0].targetGraphic.As<Image>().sprite = m_ConfirmSprites[1];
                    m_Buttons[1].targetGraphic.As<Image>().sprite = m_CancelSprites[1];
                }
                else
                {
                    m_Layout.cellSize = m_ConfirmSprites[0].rect.size;

                    m_Buttons[0].targetGraphic.As<Image>().sprite = m_ConfirmSprites[0];
                    m_Buttons[1].targetGraphic.As<Image>().sprite = m_CancelSprites[0];
                }
                // With no callbacks at all, button 0 is shown with only a Close listener.
                if (oper.onConfirm == null && oper.onCancel == null)
                {
                    m_Buttons[0].gameObject.SetActive(true);
                    m_Buttons[0].onClick.AddListener(() => { Close(); });
                }

                m_Content.text = oper.mContent;

                // A null onBoxInvisable leaves any earlier mOnClose in place.
                if (oper.onBoxInvisable != null)
                {
                    mOnClose = oper.onBoxInvisable;
                }

                // Safe to recycle here because every value needed later was already copied into
                // the page.
                oper.Clean();
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            // base.OnClose receives the arg as its sender and null as its arg.
            base.OnClose(arg, null);
            m_Content.text = string.Empty;

            // Hiding every button here is what lets OnOpen show only the ones its arg needs.
            for (int i = 0; i < m_Buttons.Length; i++)
            {
                m_Buttons[i].onClick.RemoveAllListeners();
                m_Buttons[i].gameObject.SetActive(false);
            }

            if (arg != null)
            {
                arg.Clean();
            }

            if (mOnClose != null)
            {
                mOnClose.Invoke();
                mOnClose = null;
            }
        }

        public override UIMaskMode MaskLucenyType
        {
            get { return UIMaskMode.ImPenetrable; }
        }

        public override UIShowMode PanelShowMode
        {
            get { return UIShowMode.Default; }
        }
    }
}
