/*
 * Prepares resources for the bubble game. It points the reader at the current word and stores the
 * word's name and item list in gameRes at index wordId - 1. It then moves to the next phase, at
 * once in simulate mode or otherwise when the resources-loaded notice arrives.
 */
using Jalnera.Game;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ClickBubble
{
    public class Game_3_SetResPhase : Game_SetResPhase
    {
        public Game_3_res gameRes;
        public GameSourceReader_Game_3 gameResTemp;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            if (!Foundation.curClientConfig.isSimulateWord)
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);

            Debug.Log("设置游戏资源！");
            int wordId = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + wordId);
            gameResTemp.WordID = wordId.ToString();      
            gameResTemp.Init();
            gameRes.wordList[wordId-1].itemName = GetItemNameFromID(wordId);
            // Assigns the reader's list itself, not a copy, so items added by CommitAssets appear
            // in gameRes too.
            gameRes.wordList[wordId - 1].wordItemList = gameResTemp.WordItemList_Temp;

            if (Foundation.curClientConfig.isSimulateWord)
                Next(null, null);
        }

        void GameStart(ref Jalnera.Framework.Interfaces.INotice param)
        {
            // Unregistering before Next means a repeated notice cannot advance the phase a second
            // time.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            Next(null, null);
        }
    }
}
