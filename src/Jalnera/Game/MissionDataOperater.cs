/*
 * Keeps the latest mission step for each level and answers config-table lookups for stages, word
 * groups and words. SetData must run first: every table lookup goes through the stored proxy, and
 * without one GetTabel returns null, so each lookup falls back to its default. SetGameProcess
 * turns a next-step response into a MissionData and files it under its level. It can then pass the
 * operator to the mission proxy to make that data current. GetMissioDataByLevel reads the data
 * back later.
 */
using System.Collections.Generic;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程任务数据：按级别保存服务器给的下一步游戏（MissionData），并从配置表查关卡的
    /// 准备 id（关卡表 ready_id）、单词的真实单词（单词表 point_id）和单词组（单词组表 lis）。
    /// </summary>
    public class MissionDataOperater : IMissionDataOperater
    {
        private IProxyGame mProxy;
        /// <summary>
        /// Holds one MissionData per level; a newer step for the same level replaces the older one.
        /// </summary>
        private readonly KeyValueList<int, MissionData> mMissionDatas = new KeyValueList<int, MissionData>();

        public void SetData(ref IProxyGame proxy)
        {
            mProxy = proxy;
        }

        public void Dispose()
        {
            mProxy = null;
            mMissionDatas.Clear();
        }

        /// <summary>
        /// 关卡的准备 id；关卡表里没有时就是关卡 id 本身
        /// </summary>
        public int GetReadyId(string stageID)
        {
            int readyId;
            // A non-numeric stage id parses to 0. With no stage row, "abc" returns 0 while "1203"
            // returns 1203.
            int.TryParse(stageID, out readyId);
            ModelConfigBase stages = GetTabel(Consts.TABLE_EN_STAGE);
            if (stages != null && !string.IsNullOrEmpty(stageID) && stages.HasData(stageID))
            {
                stages.GetValue(ref readyId, stageID, "ready_id");
            }
            return readyId;
        }

        /// <summary>
        /// 把下一步的返回存为该级别的任务数据；需要同步时设为当前任务
        /// </summary>
        public void SetGameProcess(GetNextStepRequester executer, ref JSONObject result)
        {
            IGameDataInfo info = executer.CreateAndSetGameDataInfo(ref result);
            // A positive level on the requester wins over the level in the response; 0 or less
            // defers to the response.
            int level = executer.Level > 0 ? executer.Level : info.Level;
            MissionData data = new MissionData();
            data.level = level;
            data.gameType = info.GameType;
            data.gameRelateId = info.GameRelateId;
            data.groupID = info.GroupID;
            data.gameIDs = info.GetGameIDs();
            data.stageIDs = info.GetStageIDs();
            data.wordIDs = info.GetWordList();
            // Built in step with stageIDs: entry i holds the first subject id of stage i, or an
            // empty string when that stage has none, so both arrays have the same length.
            List<string> subjects = new List<string>();
            if (data.stageIDs != null)
            {
                for (int i = 0; i < data.stageIDs.Length; i++)
                {
                    List<string> ids = info.GetSubjectIDs(data.stageIDs[i]);
                    subjects.Add(ids.Count > 0 ? ids[0] : string.Empty);
                }
            }
            // When the response has no stage list this is an empty array, not null.
            data.stageSubjectIDS = subjects.ToArray();
            if (data.wordIDs != null && data.wordIDs.Length > 0)
            {
                // Only the first word becomes the current word; if it isn't numeric, TryParse sets
                // curWordId to 0.
                int.TryParse(data.wordIDs[0], out data.curWordId);
            }
            mMissionDatas[level] = data;
            // Disposed only after everything has been copied out, since NewGameDataInfo.Dispose
            // clears its id lists.
            info.Dispose();

            // The requester's own executer proxy is preferred. Otherwise the stored proxy is used
            // only if it is an IProxyMission, and with neither no sync happens.
            IProxyMission proxy = executer.Executer != null ? executer.Executer.Proxy : mProxy as IProxyMission;
            if (executer.ShouldSyncToCurrent && proxy != null)
            {
                proxy.SetCurrentMissionData(executer, this);
            }
        }

        /// <summary>
        /// 该级别最近一次的任务数据，没有时为 null
        /// </summary>
        public MissionData GetMissioDataByLevel(int level)
        {
            MissionData data;
            return mMissionDatas.TryGetValue(level, out data) ? data : null;
        }

        /// <summary>
        /// 当前单词组里各单词的 id（字符串）
        /// </summary>
        public List<string> GetCurGroupWordsStr()
        {
            KeyValueList<int, string> words = GetCurGroupWords();
            List<string> ids = new List<string>();
            // Only the ids are kept, in the list's order; the word names are dropped.
            for (int i = 0; i < words.Size; i++)
            {
                ids.Add(words.Keys[i].ToString());
            }
            return ids;
        }

        /// <summary>
        /// 单词组（空为当前组）里的单词：id 到名字
        /// </summary>
        public KeyValueList<int, string> GetCurGroupWords(string curGroupId = "")
        {
            KeyValueList<int, string> words = new KeyValueList<int, string>();
            // An empty group id means the current group of the mission proxy; without such a proxy
            // the result is empty.
            if (string.IsNullOrEmpty(curGroupId))
            {
                IProxyMission mission = mProxy as IProxyMission;
                curGroupId = mission != null ? mission.GroupID : string.Empty;
            }
            ModelConfigBase groups = GetTabel(Consts.TABLE_EN_WORD_GROUP);
            ModelConfigBase wordTabel = GetTabel(Consts.TABLE_EN_WORD);
            // Returns an empty list, never null, when the group table, the id or its row is
            // missing.
            if (groups == null || string.IsNullOrEmpty(curGroupId) || !groups.HasData(curGroupId))
            {
                return words;
            }
            JSONObject list = null;
            groups.GetValue(ref list, curGroupId, "lis");
            int count = list != null ? list.Count : 0;
            for (int i = 0; i < count; i++)
            {
                // Word ids in lis are read as numbers and truncated to int.
                int wordId = (int)list[i].n;
                string name = string.Empty;
                // Without the word table each id is still listed, with an empty name.
                if (wordTabel != null)
                {
                    wordTabel.GetValue(ref name, wordId.ToString(), "w_name");
                }
                words[wordId] = name;
            }
            return words;
        }

        /// <summary>
        /// 单词的真实单词（单词表的 point_id）；查不到时为原来的 id
        /// </summary>
        public string GetCurTureWord(string word)
        {
            ModelConfigBase wordTabel = GetTabel(Consts.TABLE_EN_WORD);
            if (wordTabel == null || string.IsNullOrEmpty(word) || !wordTabel.HasData(word))
            {
                return word;
            }
            int pointId = 0;
            wordTabel.GetValue(ref pointId, word, "point_id");
            // The point_id is returned as text, so a row with point_id 57 gives "57".
            return pointId.ToString();
        }

        /// <summary>
        /// Null until SetData supplies a proxy and again after Dispose, which makes every lookup
        /// above fall back.
        /// </summary>
        private ModelConfigBase GetTabel(int name)
        {
            return mProxy != null ? mProxy.GetTabelModel(name) : null;
        }
    }
}
