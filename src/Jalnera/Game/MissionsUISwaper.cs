/*
 * Provides a mission UI swap process and a small helper that tracks whether the mission transition
 * UI is open. UIOpen stores an exit callback and registers OnTransferExitHandler.
 * NOTICE_MISSION_TRANSFER_EXIT, sent by NotifyTransferExit, then reaches that handler. The handler
 * always dispatches NOTICE_MISSION_TRANSFER_OVER with the stored appointer flag, but calls the
 * exit callback only while IsActive. UIClose clears the flag and callback and unregisters the
 * handler.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class MissionsUISwaper : UISwapProcess
    {
        /// <summary>
        /// The passed UI agents are not stored; the swap behaviour is that of the UISwapProcess
        /// base.
        /// </summary>
        public MissionsUISwaper(params IUIAgent[] uis)
        {
           
        }
    }

    public class MissionTransitionStateTransfer
    {
        public bool IsActive { get; set; } = false;

        private bool mIsAppointer;
        private Framework.Managers.NoticeDelegate mOnTransferExit;

        public void UIOpen(Framework.Managers.NoticeDelegate onTransferExit, bool isAppointer = false)
        {
            IsActive = true;
            mIsAppointer = isAppointer;
            mOnTransferExit = onTransferExit;
            // Registers the handler through its RegisterNotification attribute. The attribute
            // binds it to NOTICE_MISSION_TRANSFER_EXIT.
            IOCExtensions.AddNotices(OnTransferExitHandler);
        }

        public void UIClose()
        {
            IsActive = false;
            mOnTransferExit = null;
            Consts.NOTICE_MISSION_TRANSFER_EXIT.RemoveNotice(OnTransferExitHandler);
        }

        public void NotifyTransferOnTop()
        {
            Consts.NOTICE_MISSION_TRANSFER_ONTOP.Dispatch(false);
        }
          
        public void NotifyTransferExit()
        {
            Consts.NOTICE_MISSION_TRANSFER_EXIT.SendByAppoint();
        }

        [Jalnera.AppointerIOC.Attributes.RegisterNotification(Consts.NOTICE_MISSION_TRANSFER_EXIT, true)]
        private void OnTransferExitHandler(ref INotice param)
        {
            // The OVER notice goes out even after UIClose has cleared IsActive, carrying the flag
            // from the last UIOpen.
            Consts.NOTICE_MISSION_TRANSFER_OVER.Dispatch(mIsAppointer);
            if (IsActive)
            {
                mOnTransferExit?.Invoke(ref param);
            }
        }
    }
}
