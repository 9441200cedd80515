/*
 * Carries one game result as a notice for the save-record command. It is filled property by
 * property or from a cached PlayedData through SetData, then sent with Call. Purge resets every
 * property, so values from an earlier record don't remain.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// 一局游戏的成绩通知：保存游戏记录的命令(101, 1029)以它为参数
    /// </summary>
    public class PlayedDataNotice : Notice, IPlayedData
    {
        /// <summary>
        /// 用本地缓存的一条记录填入（补传本地记录时用）
        /// </summary>
        public void SetData(PlayedData data)
        {
            // UserID, Level, UsedTime, StartTime and GameRelateId are not copied, so they keep
            // their current values.
            ChildID = data.childID;
            StageID = data.stageID;
            StageIDs = data.stageIds;
            GameID = data.gameID;
            GroupID = data.groupID;
            GameType = data.gameType;
            // The lists are shared with the cached record by reference, not copied.
            WordList = data.wordList;
            SubList = data.subList;
            RightCount = data.rightCount;
            ErrorCount = data.errorCount;
            Star = data.star;
            Score = data.score;
            IsGroup = data.isGroup;
            IsSendServer = data.isSendServer;
        }

        /// <summary>
        /// 以保存记录的子命令(0)发出命令
        /// </summary>
        public void Call(int controllerName, int commandName)
        {
            Call(controllerName, commandName, 0);
        }

        protected override void Purge()
        {
            base.Purge();
            // Strings reset to empty while arrays and lists go to null, so readers must handle
            // both.
            ChildID = UserID = GameID = GroupID = StageID = StartTime = string.Empty;
            StageIDs = null;
            WordList = null;
            SubList = null;
            // Numeric results and flags return to zero and false.
            Level = GameType = RightCount = ErrorCount = Star = GameRelateId = 0;
            Score = UsedTime = 0f;
            IsGroup = IsSendServer = false;
        }

        public string ChildID { get; set; }
        public string UserID { get; set; }
        public int Level { get; set; }
        public string StageID { get; set; }
        public string[] StageIDs { get; set; }
        public bool IsGroup { get; set; }
        public bool IsSendServer { get; set; }
        public int GameType { get; set; }
        public int RightCount { get; set; }
        public int ErrorCount { get; set; }
        public int Star { get; set; }
        public float Score { get; set; }
        public int GameRelateId { get; set; }
        public float UsedTime { get; set; }
        public string GameID { get; set; }
        public string GroupID { get; set; }
        public string StartTime { get; set; }
        public List<WordData> WordList { get; set; }
        public List<SubjectData> SubList { get; set; }
    }
}
