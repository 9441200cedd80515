/*
 * Holds one config entry of the change-label kind. The constructor reads event_name and label from
 * the JSON. StatisticChangeLabel is set from outside before OnSendStatisticEvent runs, and
 * SetAndAddNoticeHandler subscribes StatisticHandler to the given notice id.
 */
using UnityEngine;

namespace Jalnera.Statistic
{
    public class StatisticChangeParameter : IStatistic, IStatisticNoticeHandable
    {
        public string StatisticEventName { get; private set; }
        public int StatisticChangeLabel { get; set; }
        public string StatisticKey { get; private set; }
        public Jalnera.Framework.Managers.NoticeDelegate StatisticHandler { get; set; }

        private string mLabelName = string.Empty;

        public StatisticChangeParameter(JSONObject obj)
        {
            StatisticEventName = obj["event_name"].str;
            mLabelName = obj["label"].str;
        }

        public void OnSendStatisticEvent()
        {

        }

        public void SetStatisticKey(string key)
        {
            StatisticKey = key;
        }

        /// <summary>
        /// StatisticHandler must already be set, because the delegate it holds at this moment is
        /// the one that gets registered.
        /// </summary>
        public void SetAndAddNoticeHandler(int name)
        {
            NoticeManagerExtensions.AddNotice(name, StatisticHandler);
        }
    }
}
