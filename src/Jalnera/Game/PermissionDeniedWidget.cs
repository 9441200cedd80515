/*
 * Offers two buttons after a permission is denied. Return only closes the widget, while re-request
 * dispatches the request-permission notice with false and then closes. Listeners are added on
 * every open and all removed on close, so repeated opens do not stack handlers. Closing also sets
 * the "missionFSM" component's StateName to -1.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class PermissionDeniedWidget : UIWidget
    {
        public Button returnButton;
        public Button reRequestPermission;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            returnButton.onClick.AddListener(Return);
            reRequestPermission.onClick.AddListener(ReRequest);
        }

        void Return()
        {
            Close();
        }

        void ReRequest()
        {
            Consts.NOTICE_REQUEST_PERMISSION.Dispatch(false);
            Close();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            returnButton.onClick.RemoveAllListeners();
            reRequestPermission.onClick.RemoveAllListeners();

            FinessECS.SearchComponent<MissionFSMComponent>("missionFSM").StateName = -1;
        }
    }
}
