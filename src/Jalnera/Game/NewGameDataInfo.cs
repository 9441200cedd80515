/*
 * Holds one next-step game response. The public fields carry the scalar values serialized straight
 * from the response. The non-serialized id arrays and the stage-to-subjects map are filled only by
 * ParseStageListIds, or by the setters, and stay null or empty until then. Callers read everything
 * through IGameDataInfo, and Dispose drops the parsed ids.
 */
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// 下一步游戏的数据（v1/engame/getNewNextStep 的返回）：级别、游戏类型、分组，
    /// 以及 ParseStageListIds 从 game_list / word_list / stage_list 读出的 id 列表。
    /// stage_list 的每项是关卡 id，或 {"stage_id": id, "subject_list": [句式 id...]}。
    /// </summary>
    [System.Serializable]
    public class NewGameDataInfo : GameServerResult, IGameDataInfo
    {
        public int level;
        public int game_type;
        public int en_game_relate_id;
        public int group_id;

        [System.NonSerialized]
        private string[] mGameIDs;
        [System.NonSerialized]
        private string[] mStageIDs;
        [System.NonSerialized]
        private string[] mWordList;
        [System.NonSerialized]
        private Dictionary<string, List<string>> mStageSubjects = new Dictionary<string, List<string>>();

        public int Level { get { return level; } set { level = value; } }

        public int GameType { get { return game_type; } set { game_type = value; } }

        public int GameRelateId { get { return en_game_relate_id; } set { en_game_relate_id = value; } }

        public string GroupID
        {
            get { return group_id.ToString(); }
            // A non-numeric group id makes TryParse set group_id to 0, so the getter then returns
            // "0".
            set { int.TryParse(value, out group_id); }
        }

        /// <summary>
        /// 读出游戏、单词与关卡（及各关卡的句式）id
        /// </summary>
        public void ParseStageListIds(ref JSONObject data)
        {
            if (data == null)
            {
                // With no data, ids from an earlier parse stay as they were.
                return;
            }
            // ReadIds returns an empty array for a missing field, so after a parse these arrays
            // are never null.
            mGameIDs = ReadIds(data.GetField("game_list"));
            mWordList = ReadIds(data.GetField("word_list"));
            // Recreated if null, then cleared, so subjects from an earlier parse don't remain.
            if (mStageSubjects == null)
            {
                mStageSubjects = new Dictionary<string, List<string>>();
            }
            mStageSubjects.Clear();
            JSONObject stages = data.GetField("stage_list");
            int count = stages != null ? stages.Count : 0;
            mStageIDs = new string[count];
            for (int i = 0; i < count; i++)
            {
                JSONObject item = stages[i];
                // Object entries record their subjects; plain entries only give the id, so
                // GetSubjectIDs returns an empty list for them.
                if (item.IsObject)
                {
                    mStageIDs[i] = IdText(item.GetField("stage_id"));
                    // A repeated stage_id overwrites the earlier subject list, and a missing
                    // stage_id is stored under the key "".
                    mStageSubjects[mStageIDs[i]] = new List<string>(ReadIds(item.GetField("subject_list")));
                }
                else
                {
                    mStageIDs[i] = IdText(item);
                }
            }
        }

        /// <summary>
        /// 某关卡的句式 id，没有时为空列表
        /// </summary>
        public List<string> GetSubjectIDs(string stageID)
        {
            List<string> list;
            if (stageID != null && mStageSubjects != null && mStageSubjects.TryGetValue(stageID, out list))
            {
                // The stored list itself is returned, so changes made by the caller change this
                // object's data.
                return list;
            }
            return new List<string>();
        }

        public string[] GetGameIDs() { return mGameIDs; }

        public string[] GetStageIDs() { return mStageIDs; }

        public string[] GetWordList() { return mWordList; }

        public void SetGameIDs(string[] value) { mGameIDs = value; }

        public void SetWordList(string[] value) { mWordList = value; }

        public void SetStageIDs(string[] value) { mStageIDs = value; }

        public void Dispose()
        {
            mGameIDs = null;
            mStageIDs = null;
            mWordList = null;
            // Keeps the map object and only empties it, so a later parse can reuse it.
            if (mStageSubjects != null) mStageSubjects.Clear();
        }

        private static string[] ReadIds(JSONObject array)
        {
            int count = array != null ? array.Count : 0;
            string[] ids = new string[count];
            for (int i = 0; i < count; i++)
            {
                ids[i] = IdText(array[i]);
            }
            return ids;
        }

        /// <summary>
        /// Turns one JSON value into id text. Strings stay as they are and numbers become whole
        /// numbers. Anything else gives its JSON text, and null gives an empty string.
        /// </summary>
        private static string IdText(JSONObject value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.IsString)
            {
                return value.str;
            }
            // A float number is truncated, so 12.7 becomes "12"; integer-flagged numbers use their
            // long value directly.
            return value.IsNumber ? (value.useInt ? value.i : (long)value.n).ToString() : value.ToString();
        }
    }
}
