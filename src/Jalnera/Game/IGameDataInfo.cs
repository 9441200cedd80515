/*
 * Game data record that combines server-result updating, a Level and disposal. It holds GameType,
 * GameRelateId and GroupID, takes a JSONObject by ref in ParseStageListIds, and keeps the game,
 * stage and word id arrays behind getter and setter methods rather than properties. GetSubjectIDs
 * returns a list for one stage id.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System.Collections.Generic;

namespace Jalnera.Game
{
    public interface IGameDataInfo : IGameServerResult, ILevelValue, IDispose
    {
        int GameType { get; set; }

        int GameRelateId { get; set; }

        /// <summary>
        /// 游戏分组(如数牌组)
        /// </summary>
        string GroupID { get; set; }

        void ParseStageListIds(ref JSONObject data);

        List<string> GetSubjectIDs(string stageID);

        string[] GetGameIDs();

        string[] GetStageIDs();

        string[] GetWordList();

        void SetGameIDs(string[] value);

        void SetWordList(string[] value);

        void SetStageIDs(string[] value);
    }
}
