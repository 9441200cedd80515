/*
 * Loads resources for the fish game: the first key of the current word list becomes the target
 * word ID, the reader is started, and the list is prepared before the phase advances. Normally
 * this waits for the resources-loaded notice; with a simulated word it prepares the list and
 * advances straight after Init.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ShootFish
{
    public class ShootFishResPhase : Game_SetResPhase
    {
        public List<ShootFishResItem> ShootFishResList = new List<ShootFishResItem>();    
        private int wordID;
        public ShootFishResReader FishResReader;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            if(Foundation.curClientConfig.isSimulateWord==false)
            {
                // Subscribed before Init, so the handler is in place whenever loading finishes.
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            }
            Debug.Log("设置游戏资源！");
            wordID = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + wordID);
            FishResReader.WordID = wordID.ToString();
            FishResReader.Init();
            if (Foundation.curClientConfig.isSimulateWord == true)
            {
                SetRes();
                Next();
            }
        }

        private void GameStart(ref Jalnera.Framework.Interfaces.INotice param)
        {
            // Unregistered first, so the handler runs only once.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            SetRes();
            Next();
        }

        /// <summary>
        /// Swaps the item whose ID matches wordID into slot 0, which the game treats as the target.
        /// For example, IDs 5, 7, 9 with wordID 9 become 9, 7, 5. With no match the order stays
        /// unchanged; with duplicates the last match wins.
        /// </summary>
        private void SetRes()
        {
            ShootFishResList = FishResReader.wordItemList;
            int ind = 0;
            for (int i = 0; i < ShootFishResList.Count; i++)
            {
                if (ShootFishResList[i].ID == wordID.ToString())
                {
                    ind = i;
                }
            }
            if (ind != 0)
            {
                ShootFishResItem firstItem = ShootFishResList[0];
                ShootFishResList[0] = ShootFishResList[ind];
                ShootFishResList[ind] = firstItem;
            }
        }
    }
}
