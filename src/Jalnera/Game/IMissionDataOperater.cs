/*
 * Mission data operations: it finds a ready id by stage, sets game process from a next-step
 * requester and a JSON result by ref, returns mission data per level, and gives the current group
 * words as strings or as an int-keyed list.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public interface IMissionDataOperater : IDataOperater,IDispose
    {
        int GetReadyId(string stageID);

        void SetGameProcess(GetNextStepRequester executer, ref JSONObject result);

        MissionData GetMissioDataByLevel(int level);

        List<string> GetCurGroupWordsStr();

        KeyValueList<int, string> GetCurGroupWords(string curGroupId = "");

        string GetCurTureWord(string word);
    }
}
