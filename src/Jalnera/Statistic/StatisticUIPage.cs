/*
 * Holds a UI page statistics entry read from event_name and page_name. The page name is what
 * StatisticsEventDatainfo uses as its key. The entry has no notice handler.
 */
using UnityEngine;

namespace Jalnera.Statistic
{
    public class StatisticUIPage : IStatistic
    {
        public string StatisticEventName { get; private set; }
        public string StatisticKey { get; private set; }

        private string mCurrentPageEventName = string.Empty;

        public StatisticUIPage(JSONObject obj)
        {
            StatisticEventName = obj["event_name"].str;
            mCurrentPageEventName = obj["page_name"].str;
        }

        /// <summary>
        /// The first call with a non-empty page name clears it, so any later call does nothing.
        /// </summary>
        public void OnSendStatisticEvent()
        {
            if (!string.IsNullOrEmpty(mCurrentPageEventName))
            {
                mCurrentPageEventName = string.Empty;
            }
        }

        public void SetStatisticKey(string key)
        {
            StatisticKey = key;
        }
    }
}
