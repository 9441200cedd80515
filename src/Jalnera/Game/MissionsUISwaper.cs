using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The passed agents are ignored; the base class does nothing on enter or exit.
    /// </summary>
    public class MissionsUISwaper : UISwapProcess
    {
        public MissionsUISwaper(params IUIAgent[] uis)
        {
           
        }
    }

    public class MissionTransitionStateTransfer
    {
        public bool IsActive { get; set; } = false;

        private bool mIsAppointer;
        private Framework.Managers.NoticeDelegate mOnTransferExit;

        /// <summary>
        /// Registers the notice handler on each call; pair every UIOpen with UIClose so the handler
        /// is not left registered.
        /// </summary>
        public void UIOpen(Framework.Managers.NoticeDelegate onTransferExit, bool isAppointer = false)
        {
            IsActive = true;
            mIsAppointer = isAppointer;
            mOnTransferExit = onTransferExit;
            IOCExtensions.AddNotices(OnTransferExitHandler);
        }

        /// <summary>
        /// Clearing the callback first means a late 2090 notice still dispatches 2080 but no longer
        /// invokes it.
        /// </summary>
        public void UIClose()
        {
            IsActive = false;
            mOnTransferExit = null;
            2090.RemoveNotice(OnTransferExitHandler);
        }

        public void NotifyTransferOnTop()
        {
            2089.Dispatch(false);
        }
          
        public void NotifyTransferExit()
        {
            2090.SendByAppoint();
        }

        [Jalnera.AppointerIOC.Attributes.RegisterNotification(2090, true)]
        private void OnTransferExitHandler(ref INotice param)
        {
            // Sent on every exit notice, whether or not this transfer is active.
            2080.Dispatch(mIsAppointer);
            if (IsActive)
            {
                mOnTransferExit?.Invoke(ref param);
            }
        }
    }
}
