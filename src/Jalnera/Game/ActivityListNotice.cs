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

        /// <summary>
        /// Sends sub-command 1 (add activity) to command 1053, which is NetActivityCommand.
        /// </summary>
        public void SendGetStoreInfo(string type,Action<JSONObject> completion = null)
        {
            ActivityType = type;
            Completion = completion;
            Call(101, 1053, 1);
        }
    }
}
