/*
 * Maps a stage id to a prefab id, then fills _abUrl and _abName by ref for that prefab.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface ILessonVideoFlowDataOperater: IDataOperater, IDispose
    {
        int GetPrefabIDByGameID(string stageId);

        void FillStageResData(int _prefabId, ref string _abUrl, ref string _abName);
    }
}
