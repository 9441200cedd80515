/*
 * Prefab component that, in Start, reports its RoleInstrumentController through a pooled
 * NOTICE_ADD_ROLE_CONTROLLER notice, carrying the controller's skeletonId as RoleID;
 * ChildrenSongPlayer uses that id to find the matching role item.
 */
using UnityEngine;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class RoleControllerRefferencer : MonoBehaviour
    {
        public RoleInstrumentController controller;

        private void Start()
        {
            var refNotice = Pooling<RoleControllerRefNotice>.From(null);
            refNotice.controller = controller;
            refNotice.RoleID = controller.skeletonId;
            NoticeManagerExtensions.Send(refNotice, Consts.NOTICE_ADD_ROLE_CONTROLLER, false);
            Pooling<RoleControllerRefNotice>.To(refNotice, null);
        }
    }

    public class RoleControllerRefNotice : Notice
    {
        public int RoleID { get; set; }
        public RoleInstrumentController controller;
    }
}
