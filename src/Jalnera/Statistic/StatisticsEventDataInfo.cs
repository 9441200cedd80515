/*
 * Reads the TalkingDataStatistics client config and routes notices to statistics entries built
 * from it. Awake subscribes to the config-ready, UI-page and application-exit notices. Once the
 * config is ready, OnDataInited subscribes to the button notice and builds one IStatistic per
 * config entry according to its type. It then registers the notice-handling entries on their
 * notice id and stores every entry in mStatisticsMapper under a key. Each handler looks its entry
 * up by key and calls OnSendStatisticEvent, updating the entry first where its kind needs it.
 * Purge runs on destroy or application exit, removes every subscription and reclaims the mapper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework;

namespace Jalnera.Statistic
{
    public class StatisticsEventDatainfo : MonoBehaviour
    {
        /// <summary>
        /// Values matched against each config entry's type field. Any other type falls through to
        /// the default kind.
        /// </summary>
        public const string KEY_STATISTIC_UI_PAGE = "uipage";
        public const string KEY_STATISTIC_STUDY_PAGE = "studycourse";
        public const string KEY_STATISTIC_CHANGE_LABEL = "changelabel";

        private JSONObject mStatisticsConfigRaw;

        /// <summary>
        /// The key is page_name for UI pages and the notice id as a decimal string for every other
        /// kind.
        /// </summary>
        KeyValueList<string, IStatistic> mStatisticsMapper = new KeyValueList<string, IStatistic>();

        private void Awake()
        {
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_INIT_DATA_STATISTICS, OnDataInited);//配置文件已经初始化完成;
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_TALKING_DATA_UIPAGE, OnStatisticsUIData);
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_APPLICATION_EXITED, OnApplicationExit);
        }

        private void OnDestroy()
        {
            Purge();
        }

        private void Purge()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_TALKING_DATA_UIPAGE, OnStatisticsUIData);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_GET_TALKING_DATA_BUTTON, OnSendButtonData);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_INIT_DATA_STATISTICS, OnDataInited);
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_APPLICATION_EXITED, OnApplicationExit);
            mStatisticsConfigRaw = null;
            Utils.Reclaim(ref mStatisticsMapper, false, false);
        }

        void OnApplicationExit(ref INotice param)
        {
            Purge();
        }

        void OnDataInited(ref INotice param)
        {
            int noticeName = 0;
            string noticeType = string.Empty;
            string noticeNameValue = string.Empty;

            // Returns early when the config is missing, in which case no entries are built and the
            // button notice is not subscribed.
            var jsonObj = Singletons<AssetBundlesManager>.Instance.GetClientConfig("TalkingDataStatistics");

            if (jsonObj == null) return;
            mStatisticsConfigRaw = jsonObj["data"];

            // Subscribed only once the config is loaded, so button announcements sent before this
            // point are not handled.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_GET_TALKING_DATA_BUTTON,OnSendButtonData);//为按钮添加通知
            string key = string.Empty;
            IStatistic statisticInfo = null;
            int len = mStatisticsConfigRaw.list.Count;
            for (int i = 0; i < len; i++)
            {
                JSONObject item = mStatisticsConfigRaw[i];
                noticeType = item["type"].str;
                // UI page entries carry no notice_name, so these variables keep their earlier
                // values. Those leftovers are not used for UI pages, which are keyed by page_name
                // and are not notice-handable.
                if (noticeType != KEY_STATISTIC_UI_PAGE)
                {
                    // The number is truncated to int and its decimal text becomes the key. For
                    // example, 1005 becomes "1005".
                    noticeName = (int)item["notice_name"].f;
                    noticeNameValue = noticeName.ToString();
                }

                // The key comes back through the ref argument and is set on the entry before
                // AddStatistic, because Put uses StatisticKey.
                statisticInfo = GetStatisticItem(ref noticeType, ref item, ref key, ref noticeNameValue);
                if (statisticInfo is IStatisticNoticeHandable)
                {
                    (statisticInfo as IStatisticNoticeHandable).SetAndAddNoticeHandler(noticeName);
                }

                statisticInfo.SetStatisticKey(key);
                AddStatistic(statisticInfo);
            }
        }

        /// <summary>
        /// Picks the entry class and its key from the type. Each notice-handling kind gets its
        /// matching handler of this class before it is registered.
        /// </summary>
        private IStatistic GetStatisticItem(ref string noticeType, ref JSONObject item, ref string key, ref string noticeNameValue)
        {
            IStatistic statisticInfo;
            switch (noticeType)
            {
                case KEY_STATISTIC_UI_PAGE:
                    key = item["page_name"].str;
                    statisticInfo = new StatisticUIPage(item);
                    break;

                case KEY_STATISTIC_STUDY_PAGE:
                    key = noticeNameValue;
                    statisticInfo = new StatisticStudyCourse(item) { StatisticHandler = OnStatisticsStudyCourseData };
                    break;

                case KEY_STATISTIC_CHANGE_LABEL:
                    key = noticeNameValue;
                    statisticInfo = new StatisticChangeParameter(item) { StatisticHandler = OnStatisticsOrderData };
                    break;

                default:
                    key = noticeNameValue;
                    statisticInfo = new StatisticDefaultTypeParameter(item) { StatisticHandler = OnDefaultStatisticsData };
                    break;
            }
            return statisticInfo;
        }

        private void AddStatistic(IStatistic target)
        {
            mStatisticsMapper.Put(target.StatisticKey, target);
        }

        /// <summary>
        /// Each button notice creates a new executer and commits it to the ClickDataInfo carried by
        /// the notice.
        /// </summary>
        private void OnSendButtonData(ref INotice param)
        {
            CommonValueNotice<ClickDataInfo> notice = param as CommonValueNotice<ClickDataInfo>;

            StatisticsButtonEventItem sendButtonItem = new StatisticsButtonEventItem();
            sendButtonItem.Commit(notice.Value);
        }

        private void OnDefaultStatisticsData(ref INotice param)
        {
            // The notice name is turned into a string so it matches keys built from notice_name.
            if (mStatisticsMapper.IsContainsKey(param.Name.ToString()))
            {
                var statisticInfo = mStatisticsMapper.GetValue(param.Name.ToString());
                statisticInfo.OnSendStatisticEvent();
            }
        }

        private void OnStatisticsStudyCourseData(ref INotice param)
        {
            string name = param.Name.ToString();
            if (mStatisticsMapper.IsContainsKey(name))
            {
                var statisticInfo = mStatisticsMapper.GetValue(name);
                (statisticInfo as StatisticStudyCourse).OnUpdata();
                statisticInfo.OnSendStatisticEvent();
            }
        }

        private void OnStatisticsOrderData(ref INotice param)
        {
            string name = param.Name.ToString();
            if (mStatisticsMapper.IsContainsKey(name))
            {
                // Expects a CommonValueNotice<int>, whose value becomes the entry's change label
                // before the send.
                CommonValueNotice<int> notice = param as CommonValueNotice<int>;
                var statisticInfo = mStatisticsMapper.GetValue(name);
                (statisticInfo as StatisticChangeParameter).StatisticChangeLabel = notice.Value;

                statisticInfo.OnSendStatisticEvent();
            }
        }

        private void OnStatisticsUIData(ref INotice param)
        {
            // UI notices are keyed by the UIName of the event argument, which matches the
            // page_name used as key in GetStatisticItem.
            string name = (param as CommonValueNotice<IUIEventArg>).Value.UIName;

            if (mStatisticsMapper.IsContainsKey(name))
            {
                var statisticInfo = mStatisticsMapper.GetValue(name);
                statisticInfo.OnSendStatisticEvent();
            }
        }
    }

    /// <summary>
    /// Plain holder whose fields carry the names of the label, event_name and params_keyvalue
    /// config keys.
    /// </summary>
    public class NewRegister
    {
        public string label;
        public string event_name;

        public List<JSONObject> params_keyvalue;
    }
}
