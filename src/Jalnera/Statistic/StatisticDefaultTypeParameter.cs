/*
 * Holds one config entry of the default kind, built from JSON. The constructor reads event_name
 * and then either a label or a list of name/value pairs, never both. SetAndAddNoticeHandler
 * subscribes StatisticHandler to a notice id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Statistic
{
    public class StatisticDefaultTypeParameter : IStatistic, IStatisticNoticeHandable
    {
        public string StatisticEventName { get; private set; }
        public string StatisticKey { get; private set; }
        public Jalnera.Framework.Managers.NoticeDelegate StatisticHandler { get; set; }

        private bool mIsLabel;
        private string mLabelName = string.Empty;
        private Dictionary<string, object> mParameterKeyValue;

        public StatisticDefaultTypeParameter(JSONObject obj)
        {
            StatisticEventName = obj["event_name"].str;
            // The check looks for a key named label in the entry.
            // When it is present, params_keyvalue is not read.
            mIsLabel = obj["label"] != null;
            if (mIsLabel)
            {
                mLabelName = obj["label"].str;
                return;
            }

            // The dictionary is created only in this branch, so it stays null for entries that
            // have a label.
            mParameterKeyValue = new Dictionary<string, object>();

            obj["params_keyvalue"].list.ForEach(item =>
            {
                // Names and values are stored through ToString of their JSON nodes. Dictionary.Add
                // throws if two pairs share a name.
                mParameterKeyValue.Add(item["name"].ToString(), item["value"].ToString());
            });
        }

        public void OnSendStatisticEvent()
        {
        }

        public void SetStatisticKey(string key)
        {
            StatisticKey = key;
        }

        /// <summary>
        /// StatisticHandler must be set before this call, since its current value is what gets
        /// registered.
        /// </summary>
        public void SetAndAddNoticeHandler(int name)
        {
            NoticeManagerExtensions.AddNotice(name, StatisticHandler);
        }
    }
}
