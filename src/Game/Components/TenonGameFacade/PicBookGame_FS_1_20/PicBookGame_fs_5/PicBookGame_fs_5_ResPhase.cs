/*
 * Resource phase that trims the entry list and then starts the resource reader for the word being
 * played. OnPhaseStart first cuts resList down to at most five entries, then sets the reader's
 * WordID from the first key of Foundation.curPlayWordTrueIdList and calls Init. The reader
 * advances this phase when it commits its assets.
 */
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_5_ResReader resReader;

        public List<PicBookGame_fs_3_ResItem> resList;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            ControllResList();
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
        
        private void ControllResList()
        {
            // Removes random entries until five are left. Eight entries lose three picked at
            // random, the survivors keep their order, and lists of five or fewer stay as they are.
            while (resList.Count>5)
            {
                int index = Random.Range(0, resList.Count);
                resList.RemoveAt(index);
            }
        }
    }
}
