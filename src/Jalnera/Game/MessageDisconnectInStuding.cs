/*
 * Closes itself and dispatches NOTICE_LESSON_BACK from its public CloseEventHandler. Open accepts
 * only a MessageArg and recycles it at once without reading it. ShowerStart loops the clip named
 * by m_ClipName on a given SpineDef.
 */
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class MessageDisconnectInStuding : UIWindow
    {
        [SerializeField] private string m_ClipName = null;
        public void CloseEventHandler()
        {
            Close();
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_BACK, false);
        }

        public void ShowerStart(SpineDef def)
        {
            if (null != def)
            {
                // The clip is played on track 0 and looped; a null def is ignored.
                def.SetAnimation(0, m_ClipName, true);
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            // Any other arg type is ignored, and base.OnOpen does not run.
            if (arg is MessageArg msg)
            {
                base.OnOpen(sender, arg);
                msg.Clean();
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            if (arg != null)
            {
                arg.Clean();
            }
        }
        public void TryReconnectHandler()
        {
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
