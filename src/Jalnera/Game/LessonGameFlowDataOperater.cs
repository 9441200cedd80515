/*
 * Looks up stage resources in the stage resource table, which SetData fetches from the proxy.
 * FillStageResData needs SetData to have run first.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;
using Jalnera.Game;
using Object = UnityEngine.Object;

namespace Jalnera.Game
{
    public class LessonGameFlowDataOperater : ILessonVideoFlowDataOperater
    {
        private ModelConfigBase mTabelStageRes;

        #region Public Methods        

        public void Dispose()
        {
            mTabelStageRes = null;
        }

        public void SetData(ref IProxyGame proxy)
        {
            mTabelStageRes = proxy.GetTabelModel(Consts.TABLE_EN_STAGE_RES);
        }

        /// <summary>
        /// Fill lessonGame view game data
        /// </summary>
        /// <param name="_prefabId"></param>
        /// <param name="_abUrl"></param>
        /// <param name="_abName"></param>
        public void FillStageResData(int _prefabId, ref string _abUrl, ref string _abName)
        {
            // Scans every row. When several rows share the prefab id the last one wins, and with
            // no match the outputs keep their incoming values.
            for (int i = 0, imax = mTabelStageRes.Source.Count; i < imax; ++i)
            {
                JSONObject obj = mTabelStageRes.Source[i];
                int prefabId = (int)(obj["prefab_id"].f);
                if (_prefabId == prefabId)
                {
                    _abUrl = obj["ab_name"].str;
                    _abName = obj["stage_res_name"].str;
                }
            }
        }

        public int GetPrefabIDByGameID(string stageId)
        {
            // Returns -1 when no table is set.
            int rPrafabId = -1; ;
            if (null != mTabelStageRes)
            {
                mTabelStageRes.GetValue(ref rPrafabId, stageId, "prefab_id");
            }
            return rPrafabId;
        }
        #endregion
    }
}
