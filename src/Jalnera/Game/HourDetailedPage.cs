/*
 * Shows a pop-up with the user's course-hour total, its expiry and the history of hour records.
 * Each open registers a handler for notice 1050 and sends the hour list request. The handler
 * removes itself, reads the server JSON, fills the total and expiry, and turns each detail record
 * into a HourDetailItem. Course records get their level and lesson from the word table and the
 * "levels" list of the client config. The finished list goes to the scroll view's controller, and
 * the effect starts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 课时明细界面
    /// </summary>
    public class HourDetailedPage : UIPage
    {
        [SerializeField]
        private DetailController m_CrollView;
        [SerializeField]
        private UIEffectComponent m_Effect;
        [SerializeField]
        private Button m_ExplainButton;
        [SerializeField]
        private Text m_HourNumText;
        [SerializeField]
        private Text m_HourEndTimeText;

        public override UIShowMode PanelShowMode { get { return UIShowMode.PopUp; } }

        protected override void Init()
        {
            base.Init();
            m_ExplainButton.onClick.AddListener(OnOpenTimeExplain);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Registered on each open and removed by the handler itself, so one reply is handled
            // for each request.
            Singletons<NoticeManager>.Instance.Register(1050, OnUpdataHourDetailedList);
            var handle = new StoreListNotice();
            handle.SendGetHourList();
        }

       private void OnUpdataHourDetailedList(ref INotice param)
       {
            Singletons<NoticeManager>.Instance.Unregister(1050, OnUpdataHourDetailedList);

            var result = (param as NetResultNotice).GetNetResult<GameServerResult>();
            JSONObject Json_Result = JSONObject.Create(result.result);
            // When course_total_info is missing or empty, a tip is shown and the method returns,
            // leaving the previous list and totals on screen.
            if (Json_Result["course_total_info"] == null || Json_Result["course_total_info"].Count <= 0)
            {
                UIUtils.ShowTip("暂无课时信息");
                return;
            }
            List<HourDetailResult> detailList = new List<HourDetailResult>();
            List<HourDetailItem> list = new List<HourDetailItem>();
            OnInitHourInfo(Json_Result["course_total_info"]);
            // With no detail records the list stays empty, and the scroll view is given an empty
            // list.
            if (Json_Result["course_detail_list"].Count > 0)
            {
                for (int i = 0; i < Json_Result["course_detail_list"].Count; i++)
                {
                    detailList.Add(GameServerResult.CreateFromObject<HourDetailResult>(Json_Result["course_detail_list"][i]));
                }
                LetterData letterData = new LetterData();
                var json = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting");
                var wordTokProx = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                var wordModel = wordTokProx.GetTabelModel(Consts.TABLE_EN_WORD);
                int levelid = 0;
                int lesson=0;
                string levelinfo = string.Empty;
                var list1 = json["levels"].list;
                detailList.ForEach(item =>
                {
                    // Only a positive course id looks up its level and word_sort, and then the
                    // level title indexed by levelid.
                    if (int.Parse(item.course_ids)>0)
                    {
                        wordModel.GetValue(ref levelid, item.course_ids, "level");
                        wordModel.GetValue(ref lesson, item.course_ids, "word_sort");
                        levelinfo = list1[levelid]["title"].str.ToLocalsLanguage();
                    }
                    // Type uses -1 for status "4", which HourDetailCell shows as expired;
                    // otherwise the server type is parsed. levelinfo serves only as a flag. The
                    // text shown uses the numbers: levelid 3 and lesson 5 give " -
                    // level3-lesson5".
                    list.Add(new HourDetailItem
                    {
                        //这里不要根据status来判断是否过期，status是课时的使用状态（0正常 1已锁定 2待转正 3已转正）
                        GetHourTime = item.create_time,
                        Num = int.Parse(item.course_num),
                        Type = item.status=="4"? -1 : int.Parse(item.type),
                        CourseInfo = string.IsNullOrEmpty(levelinfo) ? "" :
                        string.Format(" - level{0}-lesson{1}", levelid.ToString(), lesson.ToString())
                    });
                    // Cleared for each record so one whose course id is 0 does not get the
                    // previous record's course info. levelid and lesson are only read when
                    // levelinfo is set.
                    levelinfo = string.Empty;
                });
                
            }
            m_CrollView.StoreList = list;
            m_Effect.StartEffect();
        }

        private void OnInitHourInfo(JSONObject obj)
        {
            int hourNum = 0;
            string endTime = string.Empty;
            // An empty totals object leaves 0 hours and an empty end time.
            if (obj.Count > 0)
            {
                hourNum = (int)obj["course_total"].f;
                endTime = obj["end_time"].str;
            }
            m_HourNumText.text = string.Format("可用{0}课时", hourNum);
            // With zero hours the expiry and the explain button are hidden, and the empty end time
            // is never passed to OnGetTime.
            if (hourNum == 0)
            {
                m_HourEndTimeText.text = "";
                m_ExplainButton.gameObject.SetActive(false);
            }
            else
            {
                m_HourEndTimeText.text = string.Format("有效期：{0}", OnGetTime(endTime)); 
                m_ExplainButton.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 处理时间戳
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static string OnGetTime(string timeStamp)
        {
            // The 1970-01-01 epoch is converted with the current time zone and then the
            // timestamp's seconds are added. For example, "86400" gives the day after that epoch,
            // formatted as yyyy/MM/dd.
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            DateTime toNow = dateTimeStart.AddSeconds(long.Parse(timeStamp));
            return toNow.ToString("yyyy/MM/dd");
        }

        /// <summary>
        /// 打开课时说明界面
        /// </summary>
        private void OnOpenTimeExplain()
        {
            // Checks and updates the ui_shop_page bundle before opening HourTimeExplainPage.
            ViewLoader.CheckUpdateAndOpenView(UIArg.CreateArg("HourTimeExplainPage", Consts.GetUIABName("ui_shop_page")),
                "ui_shop_page", "HourTimeExplainPage");
        }
    }
}
