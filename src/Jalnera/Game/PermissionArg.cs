/*
 * Open argument for GetPermissionWidget. It names that widget and the ui_permission_denied_widget
 * bundle and carries confirmAction, which the widget runs when the confirm button is pressed.
 * Assignments to UIName and UIABName are ignored.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class PermissionArg : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }
        public string UIName
        {
            get { return "GetPermissionWidget"; }
            set { }
        }

        public string UIABName
        {
            get { return Consts.GetUIABName("ui_permission_denied_widget"); }
            set { }
        }

        public Action<INotice> LoadedCallBack
        {
            get; set;
        }

        public UnityAction confirmAction = null;

        public void Clean()
        {
        }

        public void Revert()
        {

        }
    }
}
