using UnityEngine;
using Jalnera.Applications.UI;

namespace Jalnera.Framework.UI
{ 
    /// <summary>
    /// UI widget base.
    /// </summary> 
    public class UIWidget : IView
    {
        /// <summary>
        /// The argument from the most recent open, kept for subclasses.
        /// </summary>
        protected IUIEventArg m_openArg;

        /// <summary>
        /// Init this instance.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Raises the open event.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            m_openArg = arg;
            if (!IsVisable)
            {
                IsVisable = true;
            }
        }

        /// <summary>
        /// Raises the close event.
        /// </summary>
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            UIArg arg1 = arg as UIArg;
            bool close = true;
            // A UIArg whose first string parameter is "not" keeps the widget visible on close. Any
            // other argument hides it.
            if (arg1 != null && arg1.UIStringParms != null && arg1.UIStringParms[0] == "not")
            {
                close = false;
            }
            if (IsVisable && close)
            {
                IsVisable = false;
            }
        }

        /// <summary>Panels the kind.
        /// </summary>
        public sealed override UIKind PanelKind
        {
            get
            {
                return UIKind.Widget;
            }
        }
    }

}
