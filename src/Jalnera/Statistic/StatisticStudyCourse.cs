/*
 * Holds one study-course statistics entry whose parameter values all come from a data proxy. The
 * constructor looks up the proxy when data_proxy is present, reads event_name, and adds each
 * params_keyvalue name with the current AllCourseLearnd count. OnUpdata later rebuilds the map
 * with a fresh count for the same keys. Without a proxy, every value is -1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Statistic
{
    public class StatisticStudyCourse : IStatistic, IStatisticNoticeHandable
    {
        public Dictionary<string, object> StatisticParamName { get; private set; }
        public string StatisticEventName { get; private set; }

        public string StatisticKey { get; private set; }

        public Jalnera.Framework.Managers.NoticeDelegate StatisticHandler { get; set; }

        IStatistiableProxy mProxyEnMissions;

        public StatisticStudyCourse(JSONObject obj)
        {
            StatisticParamName = new Dictionary<string, object>();
            if (obj.HasField("data_proxy"))
            {
                // The proxy id is stored as a JSON number and truncated to int by the cast.
                int proxyID = (int)obj["data_proxy"].f;
                mProxyEnMissions = ApplicationExtensions.GetDataProxy<IStatistiableProxy>(proxyID);
            }

            StatisticEventName = obj["event_name"].str;

            // The proxy is looked up before this line, so the initial values can already use it.
            obj["params_keyvalue"].list.ForEach(OnSetKeyvalue);
        }

        void OnSetKeyvalue(JSONObject item)
        {
            string paramName = item["name"].str;
            // The value is read once per name, and Add throws if params_keyvalue repeats a name.
            int paramValue = AllCourseLearnd;
            StatisticParamName.Add(paramName, paramValue);
        }

        public void OnSendStatisticEvent()
        {
            
        }

        /// <summary>
        /// Writes into a new dictionary rather than changing StatisticParamName while it is being
        /// enumerated, which would throw. The key set stays the same; only the values are
        /// refreshed.
        /// </summary>
        public void OnUpdata()
        {
            Dictionary<string, object> updataParamName = new Dictionary<string, object>();
            foreach (var item in StatisticParamName)
            {
                var key = item.Key;
                updataParamName[key] = AllCourseLearnd;
            }
            StatisticParamName = updataParamName;
        }

        public void SetStatisticKey(string key)
        {
            StatisticKey = key;
        }

        public void SetAndAddNoticeHandler(int name)
        {
            NoticeManagerExtensions.AddNotice(name, StatisticHandler);
        }

        /// <summary>
        /// Returns -1 when there is no proxy. Otherwise it returns whatever the proxy writes for
        /// AllCourseLearnd, and the float output is ignored.
        /// </summary>
        private int AllCourseLearnd
        {
            get
            {
                int result = -1;
                if (mProxyEnMissions != null)
                {
                    float value;
                    mProxyEnMissions.GetStaticstiableValue<int>("AllCourseLearnd", out result, out value);
                }

                return result;
            }
        }
    }
}
