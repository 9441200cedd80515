/*
 * Turns a server activity list into participation requests, per-activity display data and button
 * open/close messages. The constructor loads activity configs from the ActivityList client config.
 * UpdateActivityList stores the server JSON and runs ManagemenActivity, which sends participation
 * requests on every call. The first call after construction or SignOutRefresh then appoints a
 * GetActivityList notice and stops there. Later calls rebuild mActivityDataList and notify the
 * proxy with one open or close message per activity. Remaining time is end_time minus the seconds
 * elapsed since the Unix epoch on the device clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Jalnera.AppointerIOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 数据层操作类
    /// </summary>
    public class ActivitiesDataOperater : MonoBehaviour, IDispose
    {
        private IProxy mProxy;
        /// <summary>
        /// Seconds since the local-time Unix epoch, refreshed by GetCurrentTime right before each
        /// remaining-time calculation.
        /// </summary>
        private int mCurrentNetTime; //当前时间 - 时间戳
        /// <summary>
        /// Cached count of mActivityDataList, set by GetActivityDataList and used as the loop bound
        /// by the button, countdown and time lookups.
        /// </summary>
        private int mActivityDataListCount;
        /// <summary>
        /// Latest server list, looked up both by activity_name key and by position.
        /// </summary>
        private JSONObject mActivityListJson;
        /// <summary>
        /// The Unix epoch converted to local time; every timestamp here counts seconds from it.
        /// </summary>
        private DateTime mStartTime; //时间初始时间
        /// <summary>
        /// Scratch slot for the config entry being processed; each loop resets it to null when
        /// done.
        /// </summary>
        private ActivityConfiData mActivityConfiDataItem;
        private List<ActivityConfiData> mActivityConfigDataList;
        private List<ActivityData> mActivityDataList;

        /// <summary>
        /// True until the first server list has been handled; it decides whether ManagemenActivity
        /// asks for a fresh list or builds display data.
        /// </summary>
        private bool IsCreate = true;
        public ActivitiesDataOperater(IProxy proxy)
        {
            mProxy = proxy;
            mActivityDataList = new List<ActivityData>();
            mStartTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            var json = Singletons<AssetBundlesManager>.Instance.GetClientConfig("ActivityList");
            // With no ActivityList client config the config list stays empty, so later server
            // lists match no configured activity.
            mActivityConfigDataList = new List<ActivityConfiData>();
            if (json == null) return; 
            ReadActivityListConfig(json);
        }
        /// <summary>
        /// Drops the proxy and the config list, unlike SignOutRefresh, which keeps both.
        /// </summary>
        public void Dispose()
        {
            mProxy = null;
            IsCreate = true;
            mActivityListJson = null;
            mActivityConfiDataItem = null;
            mActivityConfigDataList = null;
        }

        /// <summary>
        /// Resets state on sign-out so the next server list is treated as the first one again; the
        /// config list is kept.
        /// </summary>
        public void SignOutRefresh()
        {
            IsCreate = true;
            mActivityListJson = null;
            mActivityConfiDataItem = null;
            mActivityDataList.Clear();
        }

        /// <summary>
        /// Deserializes each array element of the config JSON into an ActivityConfiData with
        /// JsonUtility, in array order.
        /// </summary>
        private void ReadActivityListConfig(JSONObject json)
        {
            mActivityConfigDataList = new List<ActivityConfiData>();
            for (int i = 0, len = json.Count; i < len; i++)
            {
                mActivityConfiDataItem = JsonUtility.FromJson<ActivityConfiData>(json[i].ToString());
                mActivityConfigDataList.Add(mActivityConfiDataItem);
            }
            mActivityConfiDataItem = null;
        }

        /// <summary>
        /// int.MaxValue is the sentinel for sending no notification; any other value is forwarded
        /// to the proxy after the data is set.
        /// </summary>
        public void UpdateActivityData(IActivityData data, int notificationName = int.MaxValue)
        {
            SetActivityData(ref data);
            if (notificationName != int.MaxValue)
            {
                mProxy.Notify(notificationName);
            }
        }

        private void SetActivityData(ref IActivityData data) {}
        #region Management API
        /// <summary>
        /// 得到服务器数据
        /// 查询的所有的活动列表
        /// "tiger":["success":SUCCESS,"activity_info":{"status"1:[show order],"end_time":2018,"start_time":2017,"show_order":60,"price":100,"unit":"轮"},"errcode":"SUCCESS","message":"正常响应"]
        /// </summary>
        /// <param name="res"></param>
        public void UpdateActivityList(JSONObject res)
        {
            mActivityListJson = res;
            ManagemenActivity();
        }

        /// <summary>
        /// 广播管理活动
        /// </summary>
        private void ManagemenActivity()
        {
            // Participation requests go out on every call, before the first-run check.
            ManagmentParticipateActivity();
            //先业务去参加所有的活动直到成功，成功后再发刷新请求，并通知所有界面
            if (IsCreate)
            {
                IsCreate = false;
                // With IsCreate now false, the next UpdateActivityList call builds the display
                // data instead of requesting the list again.
                IOCExtensions.Appoints<INotice>("GetActivityList", "Notice");
                return;
            }
            ManagmentActivityData();
        }

        /// <summary>
        /// 关闭或者开启都需要参加活动
        /// </summary>
        private void ManagmentParticipateActivity()
        {
            var configLength = 0;
            var configListCount = mActivityConfigDataList.Count;
            var jsonLength = mActivityListJson.Count;
            // Nothing to do when both the config list and the server list are empty.
            if (configListCount <= 0 && jsonLength <= 0) return;
            configLength = configListCount > jsonLength ? configListCount : jsonLength;

            JSONObject jsonItem;
            // configLength is never below configListCount, so the loop covers exactly the config
            // entries.
            for (int i = 0; i < configLength && i < configListCount; i++)
            {
                mActivityConfiDataItem = mActivityConfigDataList[i];
                // Server entries are keyed by the configured activity_name; configs with no
                // matching entry are skipped.
                jsonItem = mActivityListJson[mActivityConfiDataItem.activity_name];
                if (jsonItem == null) continue;
                // A request goes out only for configs flagged is_create whose server entry passes
                // IsParticipateActivity.
                if (mActivityConfiDataItem.is_create && IsParticipateActivity(jsonItem))
                {
                    ParticipateActivity(mActivityConfiDataItem.activity_id);
                }
            }
            mActivityConfiDataItem = null;
        }

        /// <summary>
        /// 判断参加活动
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        private bool IsParticipateActivity(JSONObject res)
        {
            var status = res["status"];
            var start = res["start_time"];
            var end = res["end_time"];

            // An activity that is already Open needs no participation request.
            if ((int)status.f == (int)ActiveStatu.Open)
            {
                return false;
            }
            // start_time and end_time may be numeric strings or numbers; GetEndTime reads both.
            if (start == null || GetEndTime(start) == 0)
            {
                return false;
            }
            if (end == null || GetEndTime(end) == 0)
            {
                return false;
            }
            // Reached only for a non-open activity whose start and end times are both non-zero.
            return true;
        }

        /// <summary>
        /// Sends a store-info request for the configured activity_id through a new
        /// ActivityListNotice, with no callback.
        /// </summary>
        private void ParticipateActivity(string type)
        {
            var notice = new ActivityListNotice();
            notice.SendGetStoreInfo(type, null);
        }

        /// <summary>
        /// 在已经参加完活动之后执行的操作
        /// 
        /// </summary>
        private void ManagmentActivityData()
        {
            GetActivityDataList();
            ManagemenActivityBtn();
        }

        /// <summary>
        /// 获取界面UI展示数据和管理内部领页签的数据
        /// </summary>
        private void GetActivityDataList()
        {
            // Rebuilt from scratch on each call, with one ActivityData per server entry in list
            // order.
            mActivityDataList.Clear();
            JSONObject item;
            for (int i = 0, len = mActivityListJson.Count; i < len; i++)
            {
                item = mActivityListJson[i];
                ActivityData data = new ActivityData();
                // Entries without activity_type get ActivityType.Null.
                data.ActivityType = item["activity_type"] == null ? (int)ActivityType.Null : (int)item["activity_type"].f;
                data.IsOpen = (int)item["status"].f == (int)ActiveStatu.Open;
                var endJo = item["end_time"];
                data.EndTime = GetEndTime(endJo);
                // IsLockdown reads the clock once, at build time, and is not refreshed afterwards.
                data.IsLockdown = IsLockDown(data.EndTime);
                mActivityDataList.Add(data);
            }
            mActivityDataListCount = mActivityDataList.Count;
        }

        /// <summary>
        /// 防止服务器返回结构不对
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        private int GetEndTime(JSONObject res)
        {
            // String values must be numeric. An empty string gives 0, and other text goes through
            // int.Parse, which throws on non-numeric input; "1700" gives 1700.
            if (res.IsString)
            {
                return res.str.Length == 0 ? 0 : int.Parse(res.str);
            }
            // Numbers are truncated to int, and zero or negative results give 0: 12.7 gives 12 and
            // -5 gives 0.
            if ((int)res.f > 0)
            {
                return (int)res.f;
            }
            return 0;
        }

        /// <summary>
        /// 判断是否超时
        /// </summary>
        /// <param name="end"></param>
        private bool IsLockDown(int end)
        {
            GetCurrentTime();
            // True while more than one second remains. With now 100 and end 102 the gap is 2, so
            // the result is true; end 101 gives 1, so false.
            if (GetSurplusTime(mCurrentNetTime, end) > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 管理按钮显示
        /// </summary> 
        private void ManagemenActivityBtn()
        {
            int notice = 0;
            ActivityData item;
            for (int i = 0; i < mActivityDataListCount; i++)
            {
                item = mActivityDataList[i];
                // Each activity produces one message, whose id combines the open or close code
                // with its ActivityType through GetActivityShowMessage.
                if (item.IsOpen)
                {
                    notice = GetActivityShowMessage(Consts.PROXY_NOTICE_OPEN_ACTIVITY_BTNS, item.ActivityType);
                }
                else {
                    notice = GetActivityShowMessage(Consts.PROXY_NOTICE_CLOSE_ACTIVITY_BTNS, item.ActivityType);
                }
                mProxy.Notify(notice);
            }
        }
        #endregion
        #region Count Down

        /// <summary>
        /// 得到活动消息名称
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public int GetActivityShowMessage(int message, int type)
        {
            // Packs message and type into one id: message 5 with type 3 gives 50003. Pairs stay
            // distinct while type lies in 0..9999.
            return (message * 10000) + type;
        }

        /// <summary>
        /// 开启倒计时
        /// </summary>
        private void StartCountDown()
        {
            if (mActivityDataListCount < 1) return;
            for (int i = 0; i < mActivityDataListCount; i++)
            {
                _ = mActivityDataList[i].IsLockdown;
            }
        }

        /// <summary>
        /// 获取指定类型的活动剩余时间
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetActivityTime(int type)
        {
            // Returns 0 when no data is built or no activity has the type. Otherwise it returns
            // the first match's remaining seconds, which go negative once the end time has passed.
            if (mActivityDataListCount < 1) return 0;
            ActivityData item;
            for (int i = 0; i < mActivityDataListCount; i++)
            {
                item = mActivityDataList[i];
                if (item.ActivityType == type)
                {
                    GetCurrentTime();
                    return GetSurplusTime(mCurrentNetTime, item.EndTime);
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取网络时间
        /// </summary>
        /// <returns></returns>
        IEnumerator GetCurrentNetTime()
        {
            UnityWebRequest request = UnityWebRequest.Get("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
            yield return request.SendWebRequest();
            if (request.downloadHandler.text == "" || request.downloadHandler.text.Trim() == "")
            {
                GetCurrentTime();
            }
            else
            {
                string dateTemp = request.downloadHandler.text.Substring(2);
                DateTime dateTime = new DateTime();
                dateTime = mStartTime.AddMilliseconds(Convert.ToDouble(dateTemp));
                mCurrentNetTime = Convert.ToInt32((dateTime - mStartTime).TotalSeconds);
            }
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        private void GetCurrentTime()
        {
            // Convert.ToInt32 rounds the elapsed seconds to the nearest integer.
            mCurrentNetTime = Convert.ToInt32((DateTime.Now - mStartTime).TotalSeconds);
        }

        /// <summary>
        /// 根据当前时间戳，和每个活动的过期时间戳计算活动的剩余时间
        /// </summary>
        /// <param name="now">当前时间戳</param>
        /// <param name="end">过期时间戳</param>
        private int GetSurplusTime(int now, int end)
        {
            // Positive while the end lies ahead; there is no clamping at zero.
            return end - now;
        }

        /// <summary>
        /// 更新活动的倒计时
        /// </summary>
        private void UpdateCoundDown()
        {
            // Reschedules itself every second through UIUtils.TimerCount, so once called the chain
            // keeps running.
            UIUtils.TimerCount(1, UpdateCoundDown);
        }
        #endregion
    }

    #region Data Object
    /// <summary>
    /// Filled by JsonUtility from the ActivityList config, so field names must match the JSON keys.
    /// </summary>
    public class ActivityConfiData
    {
        public string activity_name;
        public string activity_id;
        public bool is_create;
    }

    /// <summary>
    /// Display data built by GetActivityDataList; EndTime is in seconds since the Unix epoch.
    /// </summary>
    public class ActivityData : IActivityData
    {
        #region GetSet
        public int EndTime { get; set; }
        public int ActivityType { get; set; }
        public bool IsOpen { get; set; }
        public bool IsLockdown { get; set; }
        #endregion
    }
    #endregion
}
