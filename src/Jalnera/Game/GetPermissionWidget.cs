/*
 * Confirmation widget. Opening reads the confirm action from a PermissionArg and wires the button;
 * Confirm runs that action and then closes the widget.
 */
using UnityEngine;
using Jalnera.Framework.UI;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class GetPermissionWidget : UIWidget
    {
        public Button confirm_btn;
        UnityAction confirmAction = null;
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            var localArg = arg as PermissionArg;
            confirmAction = localArg.confirmAction;
            confirm_btn.onClick.AddListener(Confirm);
        }
        void Confirm()
        {
            if(confirmAction!=null)
            {
                confirmAction();
            }
            Close();
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Clearing the listeners here pairs with the AddListener in OnOpen, so reopening the
            // widget does not stack Confirm handlers.
            confirm_btn.onClick.RemoveAllListeners();
            confirmAction=null;
        }
    }
}
