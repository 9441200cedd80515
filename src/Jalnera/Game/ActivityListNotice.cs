/*
 * Holds an activity type and an optional JSON callback, then asks the net controller's
 * activity-list command to run its add-activity sub-command, which reads that type.
 */
using System;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// 活动列表通知
    /// </summary>
    public class ActivityListNotice : Notice
    {
        public string ActivityType;

        public Action<JSONObject> Completion;

        public void SendGetStoreInfo(string type,Action<JSONObject> completion = null)
        {
            ActivityType = type;
            Completion = completion;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GET_ACTIVITY_LIST_COMMAND, NetActivityCommand.SUB_ADD_ACTIVITY);
        }
    }
}
