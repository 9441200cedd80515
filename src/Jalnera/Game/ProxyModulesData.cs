/*
 * Module data proxy. It holds config tables, activity data that is created on first use, the list
 * of owned word cards with a tracker for new content, and the picture-book and course-page
 * selections. The table list is built on first access and loaded by the base InitProxy. Word cards
 * arrive through SetWsCard, which replaces the owned list and marks unseen ids as new. Pages clear
 * the cards they have viewed with RemoveOldWordCardData.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 各功能模块的数据(207)：签到/昵称/加时的配置表、活动、单词卡、绘本和课程页的当前级别
    /// </summary>
    public class ProxyModulesData : ProxyGame
    {
        /// <summary>
        /// 单词卡的新内容分类名
        /// </summary>
        public const string NEW_CONTENT_WORD_CARD = "WordCard";

        /// <summary>
        /// Created on first access through Activities and released in Dispose. It is given this
        /// proxy when it is constructed.
        /// </summary>
        private ActivitiesDataOperater mActivities;
        private List<string> mWordCardIdList = new List<string>();
        /// <summary>
        /// Lists of ids not yet viewed, keyed by category. GetNewContentData creates each list on
        /// demand, and callers change these lists in place.
        /// </summary>
        private Dictionary<string, List<string>> mNewContents = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> mAllWordCardData = new Dictionary<string, List<string>>();

        public ProxyModulesData() : base(Consts.PROXY_MODULES_DATA)
        {
        }

        protected override TabelSource[] TabelSourceList
        {
            get
            {
                // Built on the first read and cached in the base field, so InitProxy and later
                // reads share one array.
                if (mTabelSourceList == null)
                {
                    mTabelSourceList = new TabelSource[]
                    {
                        new TabelSource(Consts.TABLE_EXTEND_GAME_TIME, "main_confs/main_confs.ab", "en_extend_game_time.json"),
                        new TabelSource(Consts.TABLE_CHILD_NICKNAME_BOY_CONFIG, Consts.AB_CHILD_NICKNAME_CONFIG, "en_child_nickname_boy.json"),
                        new TabelSource(Consts.TABLE_CHILD_NICKNAME_GIRL_CONFIG, Consts.AB_CHILD_NICKNAME_CONFIG, "en_child_nickname_girl.json"),
                        new TabelSource(Consts.TABLE_CHILD_NICKNAME_INDEX_CONFIG, Consts.AB_CHILD_NICKNAME_CONFIG, "en_child_nickname_index.json"),
                        new TabelSource(Consts.TABLE_SIGN_IN_CONFIG, Consts.AB_SIGNIN_CONFIG, "signin_config.json"),
                        new TabelSource(Consts.TABLE_SIGN_IN_DETAILS, Consts.AB_SIGNIN_CONFIG, "signin_details.json"),
                        new TabelSource(Consts.TABLE_SIGN_IN_CONTENT, Consts.AB_SIGNIN_CONFIG, "signin_content.json"),
                        new TabelSource(Consts.TABLE_EVALUATIONG_CONFIG, Consts.AB_ENALUATIONG_CONFIG, "evaluating_config.json"),
                    };
                }
                return mTabelSourceList;
            }
        }

        #region 课程页
        /// <summary>
        /// 课程页当前的级别（从 1 开始）
        /// </summary>
        public int CurrentLevelId { get; set; } = 1;

        /// <summary>
        /// 学习报告回来后要重新取下一步数据的级别，-1 表示没有
        /// </summary>
        public int ReportLevelStuding { get; set; } = -1;
        #endregion

        #region 活动
        private ActivitiesDataOperater Activities
        {
            get
            {
                if (mActivities == null)
                {
                    mActivities = new ActivitiesDataOperater(this);
                }
                return mActivities;
            }
        }

        /// <summary>
        /// 服务器的活动列表到了
        /// </summary>
        public void UpdateActivityList(JSONObject res)
        {
            // Any call through Activities creates the helper if it does not exist yet.
            Activities.UpdateActivityList(res);
        }

        /// <summary>
        /// 某类活动打开/关闭的通知名
        /// </summary>
        public int GetActivityShowMessage(int message, int type)
        {
            return Activities.GetActivityShowMessage(message, type);
        }

        /// <summary>
        /// 某类活动的剩余秒数
        /// </summary>
        public int GetActivityTime(int type)
        {
            return Activities.GetActivityTime(type);
        }
        #endregion

        #region 单词卡
        /// <summary>
        /// 进入单词卡游戏时选的分类
        /// </summary>
        public int WordCardType { get; private set; }

        /// <summary>
        /// 单词卡游戏用的卡片
        /// </summary>
        public List<string> ListWordCardID { get; private set; } = new List<string>();

        /// <summary>
        /// 孩子已有的单词卡
        /// </summary>
        public List<string> GetWordCardIdList()
        {
            return mWordCardIdList;
        }

        public void SetWordCardIdList(List<string> value)
        {
            // A null value becomes an empty list, so GetWordCardIdList never returns null.
            mWordCardIdList = value ?? new List<string>();
        }

        /// <summary>
        /// 服务器的卡包：新出现的卡记为新内容
        /// </summary>
        public void SetWsCard(List<WsCard> cards)
        {
            // ids collects the unique, non-empty ids of this batch and becomes the new owned list.
            // newCards is the live list for the category, so anything added to it is visible at
            // once.
            List<string> ids = new List<string>();
            List<string> newCards = GetNewContentData(NEW_CONTENT_WORD_CARD);
            for (int i = 0; i < cards.Count; i++)
            {
                string id = cards[i].m_CardId;
                if (string.IsNullOrEmpty(id) || ids.Contains(id))
                {
                    continue;
                }
                ids.Add(id);
                // A card counts as new only when there was already an owned list, so nothing is
                // marked on the very first load. Example: owned [a,b] and cards [a,c,c,""] give
                // owned [a,c], and c is added to the new list once.
                if (mWordCardIdList.Count > 0 && !mWordCardIdList.Contains(id) && !newCards.Contains(id))
                {
                    newCards.Add(id);
                }
            }
            // Cards the server no longer sends leave the owned list but stay in the new-content
            // list until RemoveOldWordCardData removes them.
            mWordCardIdList = ids;
        }

        /// <summary>
        /// 某类新内容（还没看过的）的列表
        /// </summary>
        public List<string> GetNewContentData(string category)
        {
            List<string> list;
            // An unknown category gets an empty list stored under it, so the result is never null
            // and later calls return the same list.
            if (!mNewContents.TryGetValue(category, out list))
            {
                list = new List<string>();
                mNewContents[category] = list;
            }
            return list;
        }

        /// <summary>
        /// 看过的单词卡不再算新内容
        /// </summary>
        public void RemoveOldWordCardData(List<string> seen)
        {
            if (seen == null)
            {
                return;
            }
            List<string> newCards = GetNewContentData(NEW_CONTENT_WORD_CARD);
            for (int i = 0; i < seen.Count; i++)
            {
                // Remove drops only the first match. SetWsCard never adds an id twice, so one call
                // is enough.
                newCards.Remove(seen[i]);
            }
        }

        /// <summary>
        /// 全部单词卡按分类
        /// </summary>
        public void SetAllWordCardData(Dictionary<string, List<string>> value)
        {
            mAllWordCardData = value ?? new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// 记下单词卡游戏要用的分类与卡片
        /// </summary>
        public void SetWordCardGameInfo(int typeID, ref List<string> cards)
        {
            WordCardType = typeID;
            // The caller's list reference is stored as it is, so later changes to that list show
            // up here.
            ListWordCardID = cards;
        }
        #endregion

        #region 绘本
        /// <summary>
        /// 选中的绘本
        /// </summary>
        public PicBookHeaderdata PicbookData { get; private set; }

        /// <summary>
        /// 绘本选择页是否第一次打开
        /// </summary>
        public bool IsPicbookSelectFristOpen { get; set; } = true;

        /// <summary>
        /// 选中第 bookIndex 本绘本
        /// </summary>
        public PicBookHeaderdata SetPicbookData(int bookIndex)
        {
            // Each call replaces the selection with a new header that holds only the book type.
            PicbookData = new PicBookHeaderdata { bookType = bookIndex };
            return PicbookData;
        }

        /// <summary>
        /// 绘本跟读的录音结果（跟读页与语音输入之间传递）
        /// </summary>
        public VoiceRecordingOverNotice tempPbFollowReadData;
        #endregion

        /// <summary>
        /// 加时设置的可选时长（加时表第 id 行的 times 列，以 ; 分隔）
        /// </summary>
        public void GetExtendGameTime(string id, ref List<string> times)
        {
            // A null list is replaced with a new one, which the caller gets back through ref. If
            // the table is not loaded, the list comes back unchanged.
            if (times == null)
            {
                times = new List<string>();
            }
            ModelConfigBase table = GetTabelModel(Consts.TABLE_EXTEND_GAME_TIME);
            if (table != null)
            {
                table.GetValue(ref times, id, "times");
            }
        }

        public override void Dispose()
        {
            // The helper is released before the base disposal. Any later access to Activities
            // would create a new one.
            if (mActivities != null)
            {
                mActivities.Dispose();
                mActivities = null;
            }
            base.Dispose();
        }
    }
}
