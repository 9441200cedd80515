/*
 * Drives a MissionTransitionStateTransfer while open. OnOpen hands OnTransferExitHandler to the
 * transfer, then sends its on-top and exit notifications in that order. OnClose hides the game
 * object and tells the transfer that the UI closed. The exit handler finds the "TransferEnWidget"
 * parts agent under "UISystem", flags it to close and marks it valid.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;
using UnityEngine;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class TransferEnWidget : UIWidget
    {
        private MissionTransitionStateTransfer mTransfer;
        protected override void Init()
        {
            base.Init();
            // A single transfer instance is created in Init and reused across every open and
            // close.
            mTransfer = new MissionTransitionStateTransfer();
          
        }
   
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            
            mTransfer.UIOpen(OnTransferExitHandler);
            mTransfer.NotifyTransferOnTop();
            mTransfer.NotifyTransferExit();
            Debug.Log("open transfer en widget visible: " + gameObject.activeSelf);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Deactivates the object explicitly after the base close. The debug logs report
            // activeSelf before and after.
            gameObject.SetActive(false);
            mTransfer.UIClose();
            Debug.Log("transfer en widget visible: " + gameObject.activeSelf);
        }

        private void OnTransferExitHandler(ref INotice param)
        {
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("TransferEnWidget", "UISystem");
            // A missing agent leaves the exit notice without effect.
            if (agent != null)
            { 
                agent.IsClose = true;
                IVaildabel vaild = agent;
                vaild.Vaild = true;
            }
        }

    }
}
