/*
 * Stage 2 resource phase: on start it gives the reader the first current word ID, fills wordDic
 * with review letters and their word IDs, then starts the reader, which fills resItemList and
 * later calls Next.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.Stage_2
{
    public class Game_Stage_2_SetResPhase : Game_SetResPhase
    {
        public Game_Stage_2_ResReader gameResTemp;
		public Dictionary<int, List<int>> wordDic = new Dictionary<int, List<int>>();
        public List<Game_Stage2ResItem> resItemList = new List<Game_Stage2ResItem>();

        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            int wordID = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + wordID.ToString());
            gameResTemp.WordID = wordID.ToString();
            // InitWordData runs before gameResTemp.Init so that wordDic is filled when the reader
            // builds its load list.
            InitWordData();
            gameResTemp.Init();
        }

        void InitWordData()
        {
            var proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(ProxyNames.EnMissions);
            var tempList = Singletons<AllLettersData>.Instance.GetReviewList(5, proxyEnMissions.ReviewGroupId, 2);
            for (int i = 0; i < tempList.Size; i++)
            {
                var key = tempList.Keys[i];
                // Dictionary.Add throws on a key that is already present, and wordDic is never
                // cleared, so a second OnPhaseStart with the same keys fails.
                wordDic.Add(key, tempList[key]);
            }
            
        }
    }
}
