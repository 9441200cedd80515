/*
 * Shows a single text: open copies a MessageArg's content into m_Content and recycles the arg, and
 * close clears the text and recycles the close arg. CloseEventHandler just closes.
 */
using Jalnera.Framework.UI;
using Jalnera.Applications.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class MessageOnlyTextBox : UIWindow
    {
        [SerializeField] private Text m_Content;
        [SerializeField] private UIEffectComponent m_Effect = null;

        protected override void Purge()
        {
            base.Purge();
            // After Purge, m_Content is null, so SetTextContent and OnClose need the window to be
            // set up again first.
            m_Content = null;
        }

        public void SetTextContent(string content)
        {
            m_Content.text = content;
        }

        public void CloseEventHandler()
        {
            Close();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            if (arg is MessageArg msg)
            {
                base.OnOpen(sender, arg);
                SetTextContent(msg.content);
                msg.Clean();
            }

            // Sits outside the type check, so the effect starts on every open, even when the arg
            // is not a MessageArg.
            m_Effect?.StartEffect();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            m_Content.text = string.Empty;
            if (arg != null)
            {
                arg.Clean();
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
