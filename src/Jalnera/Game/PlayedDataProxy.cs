/*
 * Keeps game result records for the signed-in child and sends them to the server. Records that
 * fail to send are stored in PlayerPrefs through PlayerLocalData. SavePlayedData queues a result
 * from the game's notice, and SetSendServer pairs it with the send outcome. A successful send
 * moves the result into the success list. A failed send appends the result as JSON to a
 * ';'-separated string. ReSendPlayedDataToServer reads the current child's records back and sends
 * them one at a time, each reply triggering the next send, until none remain and the stored string
 * is pruned.
 */
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Observer.Datas;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using UnityEngine;
using System;


namespace Jalnera.Game
{
    public class PlayedDataProxy : Proxy, IObserver
    {
        /// <summary>
        /// Results the server accepted, put under their gameID by SetSendServer and read by
        /// GetPlayedDataFromGameId.
        /// </summary>
        private Framework.Tools.KeyValueList<string, PlayedData> mGamePlayedDataSendSuccess = new Framework.Tools.KeyValueList<string, PlayedData>();//游戏的成绩数据列表
        /// <summary>
        /// Results whose notice said they were not sent, keyed by gameID; an entry is removed once
        /// SetSendServer reports a successful send for that gameID.
        /// </summary>
        private Framework.Tools.KeyValueList<string, PlayedData> mGamePlayedDataSendFailed = new Framework.Tools.KeyValueList<string, PlayedData>();//游戏的成绩数据列表
        /// <summary>
        /// Result most recently saved or popped; SetSendServer falls back to it when the stack is
        /// empty.
        /// </summary>
        private PlayedData mPDItem;
        private bool mIsSuccess;
        private string mCellphone;
        private string mChildId;
        /// <summary>
        /// Results waiting for their send outcome; being a stack, SetSendServer pairs each outcome
        /// with the most recently saved result.
        /// </summary>
        private Stack<PlayedData> mSaveWaiting;
        private ProfileProxy mProfile;
        private PlayerLocalData mPlayerLocalData;

        /// <summary>
        /// Set by ReSendPlayedDataToServer, run once when the resend pass ends, then cleared.
        /// </summary>
        public Action syncDataComplete;

        public const string LOCALPLAYEDDATA = "PLAYEDDATA_";
        public const string LOCALPLAYEDDATA_ISEXIST = "PLAYEDDATA_ISEXIST_";
        /// <summary>
        /// PlayerPrefs key of the stored records, LOCALPLAYEDDATA followed by the phone number, set
        /// by CheckProfileProxy.
        /// </summary>
        private string UserLocalPlayedDataKey { get; set; }

        /// <summary>
        /// Record count at the start of a resend pass, used only for progress reporting.
        /// </summary>
        private int localDataTotalCount = 0;
        /// <summary>
        /// The current child's records being resent; SendData always sends the element at index 0.
        /// </summary>
        private List<PlayedData> localplayedDatas;//本地数据

        /// <summary>
        /// True during a resend pass, which makes SetSendServer wait for the next-step notice after
        /// each success.
        /// </summary>
        public bool localData_Syncing = false;

        public PlayedDataProxy() : base(Consts.PROXY_PLAYEDDATA)
        {
            mSaveWaiting = new Stack<PlayedData>();
            //游戏的结束后传给的数据 缓存区
            mPlayerLocalData = Singletons<PlayerLocalData>.Instance;
            // If this is null, CheckProfileProxy fetches the proxy from DataManager later.
            mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mSaveWaiting);
            Utils.Reclaim(ref mGamePlayedDataSendSuccess);
            Utils.Reclaim(ref mGamePlayedDataSendFailed);

            mPDItem = null;
            mPlayerLocalData = null;
        }

        /// <summary>
        /// Refreshes phone number, child id and storage key from the profile, so records are stored
        /// per phone number and filtered per child. Every method that touches stored records calls
        /// it first.
        /// </summary>
        private void CheckProfileProxy()
        {
            if (mProfile == null)
            {
                mProfile = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }
            mCellphone = mProfile.CellPhone;
            mChildId = mProfile.ChildID;

            UserLocalPlayedDataKey = LOCALPLAYEDDATA + mCellphone;
        }

        /// <summary>
        /// Copies the finished game's notice into a new PlayedData and queues it until
        /// SetSendServer reports the outcome. A result already flagged as not sent also goes into
        /// the failed list at once.
        /// </summary>
        public void SavePlayedData(IPlayedData notice)
        {
            if (mCellphone == string.Empty || mCellphone == "")
            {
                CheckProfileProxy();
            }

            mPDItem   = new PlayedData();
            mPDItem.gameID      = notice.GameID;
            mPDItem.stageID     = notice.StageID;
            mPDItem.stageIds    = notice.StageIDs;
            mPDItem.groupID     = notice.GroupID;
            mPDItem.gameType    = notice.GameType;
            mPDItem.isSendServer= notice.IsSendServer;
            mPDItem.childID     = notice.ChildID;
            mPDItem.wordList    = notice.WordList;
            mPDItem.subList     = notice.SubList;
            mPDItem.rightCount  = notice.RightCount;
            mPDItem.errorCount  = notice.ErrorCount;
            mPDItem.isGroup     = notice.IsGroup;
            if (!mPDItem.isSendServer)
            {
                mGamePlayedDataSendFailed.Put(mPDItem.gameID, mPDItem);            
            }
            this.mSaveWaiting.Push(mPDItem);
        }

        public void SetSendServer(int _rewardCount, bool isSend)
        {
            // With an empty stack the last saved or popped result is reused, so one outcome can be
            // applied twice to the same record.
            if (this.mSaveWaiting.Count > 0)
            {
                this.mPDItem = this.mSaveWaiting.Pop();
            }

            // Only reached when nothing was ever saved; then the load screen is opened with no
            // record to update.
            if (this.mPDItem == null)
            {
                this.GameDataSendComplete(isSend);
                return;
            }

            this.mPDItem.rewardCount   = _rewardCount;
            this.mPDItem.isSendServer  = isSend;

            if (isSend)
            {
                // During a resend pass, the next record is sent only after the net controller's
                // next-step notice, which OnGetNextStep handles.
                if (localData_Syncing)
                {
                    Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, this.OnGetNextStep);
                }

                mGamePlayedDataSendFailed.Remove(mPDItem.gameID);
                mGamePlayedDataSendSuccess.Put(mPDItem.gameID, mPDItem);
                
            }
            else 
            {
                // A failed result is announced and appended to the stored records for a later
                // resend.
                this.SendNotice(Consts.NOTICE_SEND_GAMEDATA_FAILED);
                this.SavePlayedDataToLocal(this.mPDItem);
            }
        }

        /// <summary>
        /// Handles the reply to the record at index 0 of localplayedDatas. It unregisters itself at
        /// once, because SetSendServer registers it again for each successful send.
        /// </summary>
        private void OnGetNextStep(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, this.OnGetNextStep);
            CheckProfileProxy();
            localplayedDatas.Shift();
            if (localplayedDatas.Count > 0)
            {
                SendData(); 
                var syncLocalDataNotice = Pooling<SyncLocalDataNotice>.From();
                // Progress counts from one: with 5 records in total and 3 left, step 5 - 3 + 1 = 3
                // of 5 is reported.
                syncLocalDataNotice.SendSyncProcess(localDataTotalCount - localplayedDatas.Count + 1, localDataTotalCount);
                Pooling<SyncLocalDataNotice>.To(syncLocalDataNotice);
            }
            else
            {
                // Once every record is sent, the current child's saved records are removed, and the
                // saved string and its exists flag are cleared when no records remain.
                localData_Syncing = false;
                string remaining = string.Empty;
                foreach (string rec in this.mPlayerLocalData.GetLocalStringData(UserLocalPlayedDataKey).Split(';'))
                {
                    // Empty parts are skipped. Records of other children are kept in their stored
                    // order. For 'A;B;C' where only B belongs to another child, 'B' is written
                    // back.
                    PlayedData other = rec != string.Empty ? GetPlayedDataFromJson(rec) : null;
                    if (other != null && other.childID != this.mChildId)
                    {
                        remaining += (remaining == string.Empty ? "" : ";") + rec;
                    }
                }
                if (remaining == string.Empty)
                {
                    // With nothing left, both the key and the exists flag are cleared, so the next
                    // ReSendPlayedDataToServer returns early.
                    this.mPlayerLocalData.DeleteKey(UserLocalPlayedDataKey);
                    this.mPlayerLocalData.UpdateLocalData(LOCALPLAYEDDATA_ISEXIST + mCellphone, "FALSE");
                }
                else
                {
                    this.mPlayerLocalData.UpdateLocalData(UserLocalPlayedDataKey, remaining);
                }
                Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_RESYNC_RECORED_SUCCESSED);
                if (syncDataComplete != null)
                {
                    syncDataComplete();
                    syncDataComplete = null;
                }
            }

        }

        private void GameDataSendComplete(bool isSuccess)
        {
            this.mIsSuccess = isSuccess;
            var openLoadNotice = Pooling<OpenLoadNotice>.From();
            openLoadNotice.Call(Consts.NOTICE_OPEN_LOAD, delegate ()
            {
                return;
            });
            Pooling<OpenLoadNotice>.To(openLoadNotice);
        }

        /// <summary>
        /// 从本地数据中根据GameID获取成绩信息
        /// </summary>
        public PlayedData GetPlayedDataFromGameId(string stageID)
        {
            // Looks up the success list, whose entries are keyed by gameID, using the key passed
            // in.
            if(this.mGamePlayedDataSendSuccess == null) return null;
            return this.mGamePlayedDataSendSuccess[stageID];
        }

        /// <summary>
        /// Starts a resend pass only when the exists flag for this phone number reads "TRUE";
        /// sendComplete runs after the last record has been answered.
        /// </summary>
        public void ReSendPlayedDataToServer(System.Action sendComplete)
        {
            CheckProfileProxy();

            if (this.mPlayerLocalData.GetLocalStringData(LOCALPLAYEDDATA_ISEXIST + mCellphone) != "TRUE")
            {
                Debug.Log(string.Format("没有本地数据"));
                return;
            }

            // Only the current child's records are loaded; other children's records stay stored
            // untouched.
            localplayedDatas = GetLocalSendFailedPlayedData();
            int count = localplayedDatas.Count;
            localDataTotalCount = count;

            if (localplayedDatas != null && count > 0)
            { 
                //开启正在同步数据的界面
                UIService<UIManager>.Instance.OpenUI(this, UIArg.CreateArg("SyncingLocalGameDataPage", Consts.GetUIABName("ui_syncing_local_game_data_page", true)));
                localData_Syncing = true;
                syncDataComplete = sendComplete;
                SendData();
                var syncLocalDataNotice = Pooling<SyncLocalDataNotice>.From();
                // The first record in flight is reported as step 1 of the total.
                syncLocalDataNotice.SendSyncProcess(1, localDataTotalCount);
                Pooling<SyncLocalDataNotice>.To(syncLocalDataNotice);
            }
            else
            {
                Debug.Log(string.Format("没有本地数据"));
            }
        }

        /// <summary>
        /// Sends the record at index 0 through the net controller's game-data command, using a
        /// pooled notice that is returned after the call.
        /// </summary>
        private void SendData()
        {
            var savePlayedDataNotice = Pooling<PlayedDataNotice>.From();
            savePlayedDataNotice.SetData(localplayedDatas[0]);
            savePlayedDataNotice.Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA);
            Pooling<PlayedDataNotice>.To(savePlayedDataNotice);
        }

        //保存数据至本地文件
        private void SavePlayedDataToLocal(PlayedData pd)
        {
            // Appends the record's JSON to the ';'-separated string: a stored 'A' plus a new 'B'
            // gives 'A;B'. The exists flag is then set to "TRUE" so ReSendPlayedDataToServer will
            // read the string.
            if(pd==null){
                return;
            }
            CheckProfileProxy();

            string gameRecordStr = SetGameRecord(pd).ToString();
            string localRecordStr = mPlayerLocalData.GetLocalStringData(UserLocalPlayedDataKey);

            if (localRecordStr != string.Empty && localRecordStr != string.Empty)
            {
                localRecordStr += ";" + gameRecordStr;
                mPlayerLocalData.UpdateLocalData(UserLocalPlayedDataKey, localRecordStr);
            }
            else
            {
                mPlayerLocalData.UpdateLocalData(UserLocalPlayedDataKey, gameRecordStr);
            }
            this.mPlayerLocalData.UpdateLocalData(LOCALPLAYEDDATA_ISEXIST + mCellphone , "TRUE");
        }

        /// <summary>
        /// Splits the stored string on ';' and parses each part, keeping records whose childID
        /// matches the current child. The list is empty when nothing is stored.
        /// </summary>
        public List<PlayedData> GetLocalSendFailedPlayedData()
        {
            CheckProfileProxy();

            List<PlayedData> tempPlayedDataList = new List<PlayedData>();
            string localRecord = mPlayerLocalData.GetLocalStringData(UserLocalPlayedDataKey);

            if (localRecord != string.Empty || localRecord!="")
            {
                string[] gameRecordArr = localRecord.Split(';');
                int len = gameRecordArr.Length;
                for (int i = 0; i < len; i++)
                {
                    
                    PlayedData pdItem = GetPlayedDataFromJson(gameRecordArr[i]);

                    if (pdItem != null && pdItem.childID == this.mChildId)
                    {
                        tempPlayedDataList.Add(pdItem);
                    }
                }
            }
            else { Debug.Log(string.Format("用户:{0}   本地数据为空!", mCellphone)); }
            return tempPlayedDataList;
        }
        
        private PlayedData GetPlayedDataFromJson(string jsonData)
        {            
            // Each stored record is a one-element JSON array written by SetGameRecord, so list[0]
            // is the record object.
            JSONObject aa = JSONObject.Create(jsonData).list[0];
            PlayedData pdItem   = new PlayedData();
            pdItem.childID      = aa["childID"].str;
            JSONObject stageField = aa["stageID"];
            // An array-valued stageID marks a grouped result and restores isGroup and stageIds;
            // otherwise the single stageID string is read.
            if (stageField != null && stageField.type == JSONObject.Type.ARRAY)
            {
                pdItem.isGroup = true;
                pdItem.stageIds = new string[stageField.list.Count];
                for (int k = 0; k < stageField.list.Count; k++)
                {
                    pdItem.stageIds[k] = stageField.list[k].str;
                }
            }
            else
            {
                pdItem.stageID = aa["stageID"].str;
            }
            pdItem.gameID       = aa["gameID"].str;
            pdItem.groupID       = aa["groupID"].str;
            // JSON numbers come back as floats in .f and are truncated by the int cast, so 3.0
            // gives 3.
            pdItem.gameType     = (int)aa["gameType"].f;
            pdItem.rightCount   = (int)aa["rightCount"].f;
            pdItem.errorCount   = (int)aa["errorCount"].f;
            pdItem.isSendServer = aa["isSendServer"].b;
            
            // wordList and subList may be missing when the lists were null when the record was
            // saved; a missing list is read as empty.
            List<JSONObject> wordList = aa["wordList"] != null && aa["wordList"].list != null ? aa["wordList"].list : new List<JSONObject>();
            List<JSONObject> subList = aa["subList"] != null && aa["subList"].list != null ? aa["subList"].list : new List<JSONObject>();
            int wordLen = wordList.Count;
            int subLen = subList.Count;
            List<WordData> tempWordList = new List<WordData>();
            List<SubjectData> tempSubList = new List<SubjectData>();
            for (int i = 0; i < wordLen; i++)
            {
                // Each element is turned back into text and parsed by JsonUtility into the typed
                // entry.
                WordData word = JsonUtility.FromJson<WordData>(wordList[i].ToString());
                tempWordList.Add(word);
            }
            for (int j = 0; j < subLen; j++)
            {
                SubjectData sub = JsonUtility.FromJson<SubjectData>(subList[j].ToString());
                tempSubList.Add(sub);
            }
            pdItem.wordList     = tempWordList;
            pdItem.subList      = tempSubList;
            return pdItem;
        }

        /// <summary>
        /// Builds the stored form of one record: a field object wrapped in a one-element array, the
        /// shape GetPlayedDataFromJson reads through list[0]. Null word or subject lists are
        /// omitted, which the reader treats as empty.
        /// </summary>
        private JSONObject SetGameRecord(PlayedData playedData)
        {
            JSONObject arr = new JSONObject();
            JSONObject objarr = JSONObject.Create(JSONObject.Type.ARRAY);
            arr.AddField("childID", playedData.childID);

            // Grouped results store stageID as an array, which GetPlayedDataFromJson reads back
            // into stageIds.
            if(playedData.isGroup)
            {
                JSONObject stage = JSONObject.Create(JSONObject.Type.ARRAY);
                // For a grouped result, stageIds must be non-null.
                for(int j = 0; j < playedData.stageIds.Length; j++)
                {
                    stage.Add(playedData.stageIds[j]);
                }
                arr.AddField("stageID", stage);
            }
            else
            {
                arr.AddField("stageID", playedData.stageID);
            }
            

            arr.AddField("gameID", playedData.gameID);
            arr.AddField("groupID", playedData.groupID);
            arr.AddField("gameType", playedData.gameType);

            if (playedData.wordList != null)
            {
                JSONObject warList = JSONObject.Create(JSONObject.Type.ARRAY);
                
                int len = playedData.wordList.Count;
                for (int i = 0; i < len; i++)
                {
                    // Each entry is serialized with JsonUtility and parsed into a JSONObject, so
                    // it nests as an object and not as a quoted string.
                    string rr = JsonUtility.ToJson(playedData.wordList[i]);
                    warList.Add(new JSONObject(rr));
                }
                arr.AddField("wordList", warList);
            }

            if (playedData.subList != null)
            {
                JSONObject subList = JSONObject.Create(JSONObject.Type.ARRAY);
                int len = playedData.subList.Count;
                for (int i = 0; i < len; i++)
                {
                    string rr = JsonUtility.ToJson(playedData.subList[i]);
                    subList.Add(new JSONObject(rr));
                }
                arr.AddField("subList", subList);
            }

            arr.AddField("rightCount", playedData.rightCount);
            arr.AddField("errorCount", playedData.errorCount);
            arr.AddField("rewardCount", playedData.rewardCount);
            arr.AddField("isSendServer", playedData.isSendServer);      // 是否成功上传服务器,成功为true

            objarr.Add(arr);
            return objarr;
        }
    }

    /// <summary>
    /// One game result, built either from the end-of-game notice or from a stored JSON record.
    /// isGroup selects whether stageIds or stageID holds the stage.
    /// </summary>
    public class PlayedData
    {
        public string childID;
        public string stageID;
        public string[] stageIds;
        public string gameID;
        public string groupID;

        public int gameType;
        public List<WordData> wordList;
        public List<SubjectData> subList;
        public int rightCount;
        public int errorCount;

        public int    star;//一共游戏多少颗星
        public float  score;//每分钟正确数  分数

        public int rewardCount;
        public bool isGroup;
        public bool isSendServer;

        public PlayedData()
        {

        }
    }
}
