/*
 * Builds an in-memory catalogue of letters, each holding its ws entries, from the mission proxy's
 * config tables. It then tags each letter with level-1 and level-2 group ids and restores the
 * current child's scores from local storage. Init has to run first: it loads the catalogue before
 * assigning groups and before reading scores, because both of those steps look up letters that
 * LoadConfig creates. Lookups are linear scans over the letter list and over each letter's ws
 * list. Score setters change the in-memory object and then rewrite the whole stored JSON record,
 * so memory and storage stay in step. Review helpers pick the lowest-scored ws entries of a group.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class AllLettersData : Singletons<AllLettersData>
    {
        /// <summary>
        /// Filled by LoadConfig in the row order of the letter table. Every lookup below scans it,
        /// so the first entry with a matching id wins.
        /// </summary>
        private List<LetterData> m_AllLetterData;
        private ProxyEnMissions mProxyEnMissions;
        private ProfileProxy mProfileProxy;
        private PlayerLocalData mLocalData;
        /// <summary>
        /// Word table, mapping a word id to its letter through the "point_id" field; read by
        /// SetLetterGroupId and GetCurTureWord.
        /// </summary>
        private ModelConfigBase wordModel;
        /// <summary>
        /// Letter table; its rows decide which letters exist and supply their names.
        /// </summary>
        private ModelConfigBase letterModel;
        /// <summary>
        /// Prefix of the local-storage key. The current child's id is appended, so each child keeps
        /// a separate score record.
        /// </summary>
        public const string CHILD_LETTER_SCORE = "child_letter_score_";
        
        private bool isInit = false;
        
        public bool IsInit => isInit;

        public List<LetterData> AllLetterData => m_AllLetterData;

        /// <summary>
        /// Order matters: group ids are written onto letters that LoadConfig created, and the
        /// stored score record is built from, or applied to, those same letters. Once the load
        /// completes, later calls return at once.
        /// </summary>
        public void Init()
        {
            if (isInit)
                return;
            m_AllLetterData = new List<LetterData>();
            mLocalData = Singletons<PlayerLocalData>.Instance;
            mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            LoadConfig();
            SetLetterGroupId();

            // Null when no child id is set; in that case every score stays at its default 0.
            var all_data = GetScoreLocal();
            if(all_data != null)
                GetAllScoreFromLocal(all_data);
            isInit = true;
        }

        private void LoadConfig()
        {
            wordModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD);
            letterModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_WORD_CONTRAST);
            var lettersID = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WS_LIST);
            var wsModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WS_RELATE);
            // All four tables are needed. If any is missing, a message box offers to quit and the
            // catalogue stays empty, so later lookups return null.
            if (wordModel == null || lettersID == null || wsModel == null || letterModel == null)
            {
                UIUtils.OpenMessageBox(this, "配置为空", "加载字母信息配置时发生配置错误", () => Application.Quit());
                return;
            }
            Debug.Log(lettersID.Source.ToString());
            var source = letterModel.Source;
            // One LetterData per row of the letter table, keyed by the row's numeric "id" field.
            for (int i = 0; i < source.Count; i++)
            {
                int curJsonId = (int)source[i]["id"].f;
                LetterData wordData = new LetterData();
                wordData.letterId = curJsonId;
                string letterName = "";
                // A letter with no "w_name" field gets an empty name, since the string GetValue
                // returns an empty string in that case.
                letterModel.GetValue(ref letterName, curJsonId.ToString(), "w_name");
                wordData.letterName = letterName;
                
                List<WsData> wsDatas = new List<WsData>();
                List<JSONObject> _temp = new List<JSONObject>();
                // The list table keeps the letter's ws ids under "lis" as strings. If the row is
                // missing, _temp stays empty and the letter gets no ws entries.
                lettersID.GetValue(ref _temp, curJsonId.ToString());
                for (int j= _temp.Count,wordIndex = 0; wordIndex < j; wordIndex++)
                {
                    int wsId = int.Parse(_temp[wordIndex].str);
                    WsData wsData = new WsData();
                    wsData.wsId = wsId;
                    string wsName = "";
                    // English and Chinese names come from the relation table's "en_name" and
                    // "cn_name"; missing fields become empty strings.
                    wsModel.GetValue(ref wsName, wsId.ToString(), "en_name");
                    wsData.wsName = wsName;
                    string wsName_cn = "";
                    wsModel.GetValue(ref wsName_cn, wsId.ToString(), "cn_name");
                    wsData.wsName_cn = wsName_cn;
                    wsDatas.Add(wsData);
                }
                wordData.wsDatas = wsDatas;
                m_AllLetterData.Add(wordData);
            }
        }

        /// <summary>
        /// Each group row carries "id", "level_count" and "lis". For level 1 the list holds letter
        /// ids directly; for level 2 it holds word ids, and each is mapped to its letter through
        /// the word table's "point_id". Letters named by no group keep group id 0.
        /// </summary>
        private void SetLetterGroupId()
        {
            if(mProxyEnMissions == null)
            {
                UIUtils.OpenMessageBox(this, "配置为空", "练习数据代理获取失败。", () => Application.Quit());
                return;
            }

            var tableModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD_GROUP);

            if (tableModel == null)
            {
                UIUtils.OpenMessageBox(this, "配置为空", "加载字母分组配置时发生配置错误", () => Application.Quit());
                return;
            }

            var tableModelSource = tableModel.Source;
            if (tableModelSource == null)
            {
                UIUtils.OpenMessageBox(this, "配置为空", "加载字母分组配置数据源时发生配置错误", () => Application.Quit());
                return;
            }

            
            int Count = tableModelSource.Count;
            for (int i = 0; i < Count; i++)
            {
                int curJsonId = (int)tableModelSource[i]["id"].f;
                int levelCount = (int)tableModelSource[i]["level_count"].f;
                var value = tableModelSource[i]["lis"].list;
                // Example: row {id: 3, level_count: 1, lis: [5, 6]} sets groupId_lv1 = 3 on
                // letters 5 and 6.
                if (levelCount == 1)
                {
                    for (int index = 0; index < value.Count; index++)
                    {
                        int letterId = (int)value[index].f;
                        var wordData = GetLetterData(letterId);
                        wordData.groupId_lv1 = curJsonId;
                    }
                }
                else if (levelCount == 2)
                {
                    // Example: for row {id: 7, level_count: 2, lis: [101, ...]}, if word 101 has
                    // point_id 5, then letter 5 gets groupId_lv2 = 7.
                    wordModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD);
                    for (int index = 0; index < value.Count - 1; index++)
                    {
                        int wsIndex = (int)value[index].f;
                        int wordid = 0;
                        wordModel.GetValue(ref wordid, wsIndex.ToString(), "point_id");
                        // The int GetValue yields 0 when the word row or its "point_id" is
                        // missing, so 0 means the mapping was not found. A message box offers to
                        // quit and that entry is skipped.
                        if (wordid == 0)
                        {
                            UIUtils.OpenMessageBox(this, "设置 LETTER_DATA", wsIndex.ToString() + " 的 point_id 为 0, 请杀进程后重试", () => Application.Quit());
                        }
                        else
                        {
                            var wordData = GetLetterData(wordid);
                            wordData.groupId_lv2 = curJsonId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a word key to its letter id via "point_id". Returns -1 only when the word table was
        /// never loaded; a missing row or field gives 0, because the int GetValue returns 0 then.
        /// </summary>
        public int GetCurTureWord(string _word)
        {
            int wordId = -1;
            if (wordModel != null)
            {
                wordModel.GetValue(ref wordId, _word, "point_id");
            }
            return wordId;
        }

        public int GetCurTureWord(int _word)
        {
            return GetCurTureWord(_word.ToString());
        }

        /// <summary>
        /// The default -1 means the current word: the first entry of the proxy's Words list, parsed
        /// as an int. Returns null for an empty catalogue or an unknown id.
        /// </summary>
        public LetterData GetLetterData(int wordId = -1)
        {
            if( m_AllLetterData == null || m_AllLetterData.Count == 0)
            {
                return null;
            }
            if(wordId == -1)
            {
                wordId = int.Parse(mProxyEnMissions.Words[0]);
            }
            var Count = m_AllLetterData.Count;
            for (int i = 0; i < Count; i++)
            {
                if(m_AllLetterData[i].letterId == wordId)
                {
                    return m_AllLetterData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every letter's ws list and returns the first ws with this id, or null.
        /// </summary>
        public WsData GetWsData(int wsId)
        {
            if (m_AllLetterData == null || m_AllLetterData.Count == 0)
            {
                return null;
            }
            var Count = m_AllLetterData.Count;
            for (int wordIndex = 0; wordIndex < Count; wordIndex++)
            {
                var wordData = m_AllLetterData[wordIndex];
                var wsDataCount = wordData.wsDatas.Count;
                for (int wsIndex = 0; wsIndex < wsDataCount; wsIndex++)
                {
                    if (wordData.wsDatas[wsIndex].wsId == wsId)
                    {
                        return wordData.wsDatas[wsIndex];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The default -1 takes the proxy's current GroupID. The group's level decides which group
        /// field is compared; for a level other than 1 or 2 the compared value is 0, so only group
        /// id 0 could match. Returns an empty list when nothing matches and null when the catalogue
        /// is empty.
        /// </summary>
        public List<LetterData> GetLetterFromGroup(int groupId = -1)
        {
            if (m_AllLetterData == null || m_AllLetterData.Count == 0)
            {
                return null;
            }
            if (groupId == -1)
            {
                groupId = int.Parse(mProxyEnMissions.GroupID);
            }
            int level = GetLevelFromGroupId(groupId);
            List<LetterData> relateWord = new List<LetterData>();

            var Count = m_AllLetterData.Count;
            for (int i = 0; i < Count; i++)
            {
                int wordGroupId = 0;
                if (level == 1)
                {
                    wordGroupId = m_AllLetterData[i].groupId_lv1;
                }
                else if (level == 2)
                {
                    wordGroupId = m_AllLetterData[i].groupId_lv2;
                }
                if (wordGroupId == groupId)
                {
                    relateWord.Add(m_AllLetterData[i]);
                }
            }

            return relateWord;
        }

        /// <summary>
        /// Returns null, not an empty list, when the group has no letters.
        /// </summary>
        public List<int> GetWordIdFromGroup(int groupId = -1)
        {
            var letters = GetLetterFromGroup(groupId);
            if(letters == null || letters.Count == 0)
            {
                return null;
            }
            
            List<int> wordIds = new List<int>();
            for (int i = letters.Count, index = 0; index < i; index++)
            {
                wordIds.Add(letters[index].letterId);
            }
            return wordIds;
        }

        /// <summary>
        /// Letter ids and names of the group, in catalogue order.
        /// </summary>
        public KeyValueList<int, string> GetLetterNameListFormWord(int groupId = -1)
        {
            KeyValueList<int, string> result = new KeyValueList<int, string>();
            List<LetterData> allLetters = GetLetterFromGroup(groupId);
            for (int i = 0; i < allLetters.Count; i++)
            {
                result.Put(allLetters[i].letterId, allLetters[i].letterName);
            }
            return result;
        }

        public List<WsData> GetWsFromWord(int wordId = -1)
        {
            return GetLetterData(wordId).wsDatas;
        }

        /// <summary>
        /// With _isVideoGameSort, the order comes from the video-game sort table. If that table or
        /// row is missing, or yields nothing, the letter's ws list is used in catalogue order
        /// instead. A wordId of -1 means the current word.
        /// </summary>
        public KeyValueList<int, string> GetWsNameListFormWord(int wordId = -1, bool _isVideoGameSort = false)
        {
            KeyValueList<int, string> result = new KeyValueList<int, string>();
            if (_isVideoGameSort)
            {
                result = GetVideoGameWsNameListFormWord(wordId);
            }
            if(!_isVideoGameSort || result == null || result.Size == 0)
            {
                result = new KeyValueList<int, string>();
                List<WsData> words = GetWsFromWord(wordId);
                for (int i = 0; i < words.Count; i++)
                {
                    result.Put(words[i].wsId, words[i].wsName);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the ordered ws ids stored under "lis" for this word, here as numbers, and resolves
        /// each name through the catalogue. Returns an empty list when the table or row is absent.
        /// </summary>
        KeyValueList<int, string> GetVideoGameWsNameListFormWord(int wordId)
        {
            KeyValueList<int, string> result = new KeyValueList<int, string>();
            var VideoGameSortModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEOGAMA_WS_SORT);
            if (VideoGameSortModel != null)
            {
                List<JSONObject> ws_ids = null;
                VideoGameSortModel.GetValue(ref ws_ids, wordId.ToString());
                if (ws_ids != null)
                {
                    int n = ws_ids.Count;
                    for (int i = 0; i < n; i++)
                    {
                        int wsId = (int)ws_ids[i].f;
                        string wsName = GetWsName(wsId);
                        result.Put(wsId, wsName);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a fresh id list from the letter's ws entries on each call.
        /// </summary>
        public List<int> GetWsIdFromWord(int wordId = -1)
        {
            return GetLetterData(wordId).wsIds;
        }

        public string GetLetterName(int wordId = -1)
        {
            return GetLetterData(wordId).letterName;
        }

        public string GetWsName(int wsId)
        {
            return GetWsData(wsId).wsName;
        }

        /// <summary>
        /// Both overloads write through at once via UpdateWsScoreLocal, which rewrites the full
        /// stored record.
        /// </summary>
        public void SetWsScore(int wsId, int correct, int mistake)
        {
            WsData wsData = GetWsData(wsId);
            wsData.wsScoreCorrect = correct;
            wsData.wsScoreMistake = mistake;

            UpdateWsScoreLocal(wsId);
        }
        /// <summary>
        /// Unlike the overload above, an unknown ws id is ignored here.
        /// </summary>
        public void SetWsScore(int wsId, int score)
        {
            var wsData = GetWsData(wsId);
            if (wsData != null)
            {
                wsData.Score = score;
                UpdateWsScoreLocal(wsId);
            }
        }

        /// <summary>
        /// Adds to the existing score; for example, a score of 4 plus 3 stores 7.
        /// </summary>
        public void AddWsScore(int wsId, int score)
        {
            WsData wsData = GetWsData(wsId);
            wsData.Score += score;
            UpdateWsScoreLocal(wsId);
        }

        public void SetLetterScore(int wordId, int correct, int mistake)
        {
            LetterData wordData = GetLetterData(wordId);
            wordData.letterScoreCorrect = correct;
            wordData.letterScoreMistake = mistake;
            UpdateLetterScoreLocal(wordId);
        }

        public void SetLetterScore(int wordId, int score)
        {
            var wordData = GetLetterData(wordId);
            wordData.Score = score;
            UpdateLetterScoreLocal(wordId);
        }

        /// <summary>
        /// Returns the two counts through the ref parameters.
        /// </summary>
        public void GetLetterScore(int wordId, ref int correct, ref int mistake)
        {
            LetterData wordData = GetLetterData(wordId);
            correct = wordData.letterScoreCorrect;
            mistake = wordData.letterScoreMistake;
        }

        public int GetLetterScore(int wordId)
        {
            return GetLetterData(wordId).Score;
        }

        public void GetWsScore(int wsId, ref int correct, ref int mistake)
        {
            WsData wsData = GetWsData(wsId);
            correct = wsData.wsScoreCorrect;
            mistake = wsData.wsScoreMistake;
        }

        /// <summary>
        /// Returns -1 for a ws id not in the catalogue.
        /// </summary>
        public int GetWsScore(int wsId)
        {
            var wsData = GetWsData(wsId);
            if (wsData != null)
                return wsData.Score;
            return -1;
        }

        /// <summary>
        /// Reads "level_count" of the group row. Returns -1 when the group table is missing and 0
        /// when the row or field is missing. The default -1 takes the proxy's current GroupID.
        /// </summary>
        public int GetLevelFromGroupId(int groupId = -1)
        {
            var tableModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_EN_WORD_GROUP);
            if (tableModel == null)
            {
                Debug.LogErrorFormat("{0}: 配置为空", this);
                return -1;
            }
            if (groupId == -1)
            {
                groupId = int.Parse(mProxyEnMissions.GroupID);
            }
            int level = -1;
            tableModel.GetValue(ref level, groupId.ToString(), "level_count");
            return level;
        }


        public LetterData GetLetterFromWs(int wsId)
        {
            return GetLetterData(GetLetterIdFromWs(wsId));
        }

        /// <summary>
        /// Finds the letter whose ws list holds the very WsData instance that GetWsData finds.
        /// WsData does not override Equals, so Contains compares references. Returns -1 when no
        /// letter holds it.
        /// </summary>
        public int GetLetterIdFromWs(int wsId)
        {
            var Count = m_AllLetterData.Count;
            for (int i = 0; i < Count; i++)
            {
                var wsDatas = m_AllLetterData[i].wsDatas;
                WsData wsData = GetWsData(wsId);
                if (wsDatas.Contains(wsData))
                {
                    return m_AllLetterData[i].letterId;
                }
            }
            return -1;
        }

        /// <summary>
        /// Collects every ws of the letters in the group at the given level, sorts them by
        /// ascending Score and returns the first count. Example: scores 5, 0 and 3 with count 2
        /// give the ws scored 0 and then the one scored 3, so the weakest entries are reviewed
        /// first. A level other than 1 or 2 collects nothing.
        /// </summary>
        public List<WsData> GetReviewWs(int count, int groupId, int level)
        {
            List<WsData> result = new List<WsData>();
            List<WsData> allWords = new List<WsData>();
            var Count = m_AllLetterData.Count;
            for (int i = 0; i < Count; i++)
            {
                // Stays empty unless this letter belongs to the group, so the loop below then adds
                // nothing.
                List<WsData> words = new List<WsData>();
                if (level == 1)
                {
                    if (m_AllLetterData[i].groupId_lv1 == groupId)
                    {
                        words = m_AllLetterData[i].wsDatas;
                    }
                }
                else if(level == 2)
                {
                    if (m_AllLetterData[i].groupId_lv2 == groupId)
                    {
                        words = m_AllLetterData[i].wsDatas;
                    }
                }
                var wordCount = words.Count;
                for (int j = 0; j < wordCount; j++)
                {
                    allWords.Add(m_AllLetterData[i].wsDatas[j]);
                }
            }

            int SortCount = allWords.Count;
            WsData[] array = allWords.ToArray();
            // Sorts the array in place; allWords keeps its original order.
            QuickSort(array, 0, SortCount - 1);

            // count must not exceed the number of collected ws, or the array indexing throws.
            for (int i = 0; i < count; i++)
            {
                result.Add(array[i]);
            }
            
            return result;
        }

        public List<int> GetReviewWsId(int count, int groupId, int level)
        {
            List<int> result = new List<int>();
            List<WsData> wsDatas = GetReviewWs(count, groupId, level);
            for (int i = 0; i < count; i++)
            {
                result.Add(wsDatas[i].wsId);
            }
            return result;
        }

        /// <summary>
        /// Groups the review ws ids by their owning letter, keeping score order within each list.
        /// Example: ids 11, 21, 12, where 11 and 12 belong to letter 1 and 21 to letter 2, give {1:
        /// [11, 12], 2: [21]}.
        /// </summary>
        public KeyValueList<int, List<int>> GetReviewList(int count, int groupId, int level)
        {
            KeyValueList<int, List<int>> result = new KeyValueList<int, List<int>>();
            var wsIds = GetReviewWsId(count, groupId, level);

            for (int i = 0; i < count; i++)
            {
                var letterId = GetLetterIdFromWs(wsIds[i]);

                if (result.IsContainsKey(letterId))
                {
                    result[letterId].Add(wsIds[i]);
                }
                else
                {
                    result.Put(letterId, new List<int>() { wsIds[i] });
                }
            }

            return result;
        }

        /// <summary>
        /// 使用快速排序算法对列表进行排序
        /// </summary>
        /// <param name="array">需要排序的List</param>
        /// <param name="start">排序的开始位置（0即可）</param>
        /// <param name="end">排序的结束位置（Count-1）</param>
        private void QuickSort(IScore[] array, int start, int end)
        {
            if(start >= end)
            {
                return;
            }
            // The first element is the pivot. From the right the loop skips scores >= pivot, and
            // from the left scores <= pivot, filling each hole with the other side's item until n
            // meets m, where the pivot lands. Example: scores [3, 1, 2] end as [1, 2, 3]. Equal
            // scores may change order.
            IScore temp = array[start];
            int n = start;
            int m = end;
            while(n < m)
            {
                while(n < m && array[m].Score >= temp.Score) {
                    m--;
                }
                array[n] = array[m];
                while(n < m && array[n].Score <= temp.Score)
                {
                    n++;
                }
                array[m] = array[n];
            }
            array[n] = temp;
            QuickSort(array, start, n - 1);
            QuickSort(array, n + 1, end);
        }

        /// <summary>
        /// 打乱列表
        /// </summary>
        /// <typeparam name="T">列表类型</typeparam>
        /// <param name="ListT">需要打乱的列表</param>
        /// <returns>打乱后的列表</returns>
        public T[] RandomSortList<T>(T[] ListT)
        {
            List<T> listTemp = new List<T>();

            foreach (var item in ListT)
            {
                // Unity's int Random.Range excludes its upper bound, so each item goes to one of
                // Count + 1 positions. The result is the input in random order, and the input
                // array is left unchanged.
                listTemp.Insert(Random.Range(0, (listTemp.Count + 1)), item);
            }

            return listTemp.ToArray();
        }

        #region 从本地存档加载 | 保存成绩

        /// <summary>
        /// Loads the current child's stored record. If none exists, it creates one from the
        /// catalogue's current scores and saves it. Returns null when no child id is set.
        /// </summary>
        private JSONObject GetScoreLocal()
        {
            if (string.IsNullOrEmpty(mProfileProxy.ChildID))
            {
                return null;
            }
            JSONObject game_Data;
            if (mLocalData.HasKey(CHILD_LETTER_SCORE + mProfileProxy.ChildID))
            {

                Debug.Log("[AllLetterData:GetScoreLocal]   从本地取字母成绩");
                game_Data = JSONObject.Create(mLocalData.GetLocalStringData(CHILD_LETTER_SCORE + mProfileProxy.ChildID));
            }
            else
            {
                Debug.Log("[AllLetterData:GetScoreLocal]   创建新的字母成绩到本地");
                game_Data = CreateScoreJson();
                mLocalData.UpdateLocalData(CHILD_LETTER_SCORE + mProfileProxy.ChildID, game_Data.ToString());
            }
            return game_Data;
        }

        /// <summary>
        /// Applies each stored letter and ws entry to the catalogue object with the same id; the
        /// record layout is the one CreateScoreJson writes.
        /// </summary>
        private void GetAllScoreFromLocal(JSONObject scoreLocal)
        {
            if (scoreLocal == null)  return;
            List<JSONObject> list = scoreLocal["letter_data"].list;
            for (int i = 0, n = list.Count; i < n; i++)
            {
                JSONObject j = list[i];
                LetterData letterData = GetLetterData((int)j["letter_id"].f);
                letterData.letterScoreCorrect = (int)j["correct"].f;
                letterData.letterScoreMistake = (int)j["mistake"].f;
                letterData.Score = (int)j["score"].f;

                List<JSONObject> wslist = j["ws_data"].list;
                for (int ii = 0, nn = wslist.Count; ii < nn; ii++)
                {
                    JSONObject jj = wslist[ii];
                    WsData wsData = GetWsData((int)jj["ws_id"].f);
                    wsData.wsScoreCorrect = (int)jj["correct"].f;
                    wsData.wsScoreMistake = (int)jj["mistake"].f;
                    wsData.Score = (int)jj["score"].f;
                }
            }
        }

        /// <summary>
        /// Reads the whole record back from storage, updates every ws entry whose "ws_id" matches
        /// from the in-memory WsData, and writes the full record again. A child id must be set, or
        /// GetScoreLocal returns null. Only ws present in the stored record are updated.
        /// </summary>
        public void UpdateWsScoreLocal(int wsId)
        {
            var game_Data = GetScoreLocal();
            List<JSONObject> letterDatas = game_Data["letter_data"].list;
            int n = letterDatas.Count;
            for (int i = 0; i < n; i++)
            {
                List<JSONObject> wsdatas = letterDatas[i]["ws_data"].list;
                int nn = wsdatas.Count;
                for (int ii = 0; ii < nn; ii++)
                {
                    JSONObject j = wsdatas[ii];
                    if ((int)j["ws_id"].f == wsId)
                    {
                        WsData wsData = GetWsData(wsId);
                        j.SetField("correct", wsData.wsScoreCorrect);
                        j.SetField("mistake", wsData.wsScoreMistake);
                        j.SetField("score", wsData.Score);
                    }
                }
            }
            mLocalData.UpdateLocalData(CHILD_LETTER_SCORE + mProfileProxy.ChildID, game_Data.ToString());
        }

        /// <summary>
        /// Same pattern as UpdateWsScoreLocal, applied to the letter-level fields of entries whose
        /// "letter_id" matches.
        /// </summary>
        public void UpdateLetterScoreLocal(int wordId)
        {
            var game_Data = GetScoreLocal();
            List<JSONObject> wordInfos = game_Data["letter_data"].list;
            int n = wordInfos.Count;
            for (int i = 0; i < n; i++)
            {
                JSONObject j = wordInfos[i];

                if ((int)j["letter_id"].f == wordId)
                {
                    LetterData wordData = GetLetterData(wordId);
                    j.SetField("correct", wordData.letterScoreCorrect);
                    j.SetField("mistake", wordData.letterScoreMistake);
                    j.SetField("score", wordData.Score);
                }
            }
            mLocalData.UpdateLocalData(CHILD_LETTER_SCORE + mProfileProxy.ChildID, game_Data.ToString());
        }

        /// <summary>
        /// Layout: {child_id, letter_data: [{letter_id, correct, mistake, score, ws_data: [{ws_id,
        /// correct, mistake, score}]}]}, with one entry per catalogue letter in catalogue order.
        /// </summary>
        private JSONObject CreateScoreJson()
        {
            JSONObject game_Data = JSONObject.Create();

            JSONObject letterDatas = JSONObject.Create(JSONObject.Type.ARRAY);
            int n = m_AllLetterData.Count;
            for (int i = 0; i < n; i++)
            {
                LetterData _letterData = m_AllLetterData[i];
                JSONObject j = JSONObject.Create();
                j.AddField("letter_id", _letterData.letterId);
                j.AddField("correct", _letterData.letterScoreCorrect);
                j.AddField("mistake", _letterData.letterScoreMistake);
                j.AddField("score", _letterData.Score);

                JSONObject wsDatas = JSONObject.Create(JSONObject.Type.ARRAY);
                int nn = _letterData.wsDatas.Count;
                for (int ii = 0; ii < nn; ii++)
                {
                    WsData _wsData = _letterData.wsDatas[ii];
                    JSONObject jj = JSONObject.Create();
                    jj.AddField("ws_id", _wsData.wsId);
                    jj.AddField("correct", _wsData.wsScoreCorrect);
                    jj.AddField("mistake", _wsData.wsScoreMistake);
                    jj.AddField("score", _wsData.Score);
                    wsDatas.Add(jj);
                }
                j.AddField("ws_data", wsDatas);

                letterDatas.Add(j);
            }
            game_Data.AddField("child_id", mProfileProxy.ChildID);
            game_Data.AddField("letter_data", letterDatas);

            return game_Data;
        }
        #endregion
    }

    /// <summary>
    /// One letter of the catalogue with its ws entries, group ids and scores; Score is the value
    /// QuickSort compares.
    /// </summary>
    public class LetterData : IScore
    {
        public int letterId;
        public string letterName;
        public int Score { get; set; }
        public int letterScoreCorrect;
        public int letterScoreMistake;

        public int groupId_lv1;
        public int groupId_lv2;

        public List<WsData> wsDatas;

        /// <summary>
        /// For example, letterName "A" gives "Record_A.bin".
        /// </summary>
        public string RecordPath
        {
            get
            {
                return "Record_" + this.letterName + ".bin";
            }
        }

        /// <summary>
        /// Rebuilt on each read; empty when wsDatas is null.
        /// </summary>
        public List<int> wsIds { get {
            List<int> ids = new List<int>();
            if (wsDatas != null)
            {
                for (int i = 0, n = wsDatas.Count; i < n; i++)
                {
                    ids.Add(wsDatas[i].wsId);
                }
            }
            return ids;
        }
        }
        public AssessmentReport assessmentReport;
    }
    /// <summary>
    /// One ws entry of a letter; its Score decides review order.
    /// </summary>
    public class WsData : IScore
    {
        public int wsId;
        public string wsName;
        public string wsName_cn;
        public string symbol;
        public int Score { get; set; }
        public int wsScoreCorrect;
        public int wsScoreMistake;

        /// <summary>
        /// Same naming rule as LetterData.RecordPath, built from wsName.
        /// </summary>
        public string RecordPath
        {
            get
            {
                return "Record_" + this.wsName + ".bin";
            }
        }
        public AssessmentReport assessmentReport;
    }
}
