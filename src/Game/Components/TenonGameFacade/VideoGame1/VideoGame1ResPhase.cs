/*
 * Sets up the letter game's resources from the first word id. The reader receives the id as a
 * string and loads, then the matching upper and lower writing objects are picked.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1ResPhase : Game_SetResPhase
    {
        public VideoGame1ResReader ResReader;

        public VideoGame2ResItem resItem;

        public List<GameObject> writeUpGoList;
        public List<GameObject> writeDownGoList;
        public GameObject curreUpGo;
        public GameObject curreDownGo;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            ResReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            ResReader.Init();

            // Word ids start at 1 and the lists start at 0, so id 1 selects entry 0 of both lists.
            var wordID = Foundation.curPlayWordTrueIdList.Keys[0] - 1;
            curreUpGo = writeUpGoList[wordID];
            curreDownGo = writeDownGoList[wordID];
        }

     

    }
}
