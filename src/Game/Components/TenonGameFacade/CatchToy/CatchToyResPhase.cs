/*
 * Prepares the catch-toy word list for CatchToyPhase. OnPhaseStart gives CatchToyResReader the
 * first ID from Foundation.curPlayWordTrueIdList and starts it. NextStep adopts the reader's
 * wordItemList, moves the current word to index 0 and advances the phase. CatchToyPhase depends on
 * that order, because it treats entry 0 as the correct answer.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.CatchToy
{
    public class CatchToyResPhase : Game_SetResPhase
    {
        public CatchToyResReader CatchToyResReader;
        public List<CatchToyResItem> CatchToyResList = new List<CatchToyResItem>();        
        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            // Outside simulate mode GameStart is registered for the resources-loaded notice;
            // GameStart only unregisters itself.
            if (!Foundation.curClientConfig.isSimulateWord)
            {
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            }
            Debug.Log("设置游戏资源！");
            int curID = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + curID.ToString());
            CatchToyResReader.WordID = curID.ToString();
            CatchToyResReader.Init();
        }

        private void GameStart(ref Jalnera.Framework.Interfaces.INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
        }
        /// <summary>
        /// Finds the last entry whose ID string equals the current word ID and swaps it to the
        /// front; e.g. IDs 3,1,5 with current 5 become 5,1,3. If no entry matches, the loaded order
        /// stays. The list is the reader's own, so the reader's list is reordered too.
        /// </summary>
        public void NextStep()
        {
            CatchToyResList = CatchToyResReader.wordItemList;
            int index = 0;
            for (int i = 0; i < CatchToyResList.Count; i++)
            {
                if (CatchToyResList[i].ID == Foundation.curPlayWordTrueIdList.Keys[0].ToString())
                {
                    index = i;
                }
            }
            if (index != 0)
            {
                CatchToyResItem temp = CatchToyResList[0];
                CatchToyResList[0] = CatchToyResList[index];
                CatchToyResList[index] = temp;
            }
            Next();
        }
    }
}
