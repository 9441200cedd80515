/*
 * Loads the stone game's word resources through StoneResReader and publishes its item list as
 * ClickStoneResList. It then moves to the next phase, at once in simulate mode or otherwise after
 * the resources-loaded notice. ClickStoneResItem is the sprite and sound pair each list entry
 * holds.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalnera.Game;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Game.Components.TenonGameFacade.ClickBubble;

namespace Game.Components.TenonGameFacade.ClickStone
{
    public class ClickStoneResPhase : Game_SetResPhase
    {

        public StoneResReader _ResReader;
        /// <summary>
        /// Replaced by the reader's own list, not a copy, once resources are ready.
        /// </summary>
        public List<ClickStoneResItem> ClickStoneResList = new List<ClickStoneResItem>();

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            if (!Foundation.curClientConfig.isSimulateWord)
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);

            Debug.Log("设置游戏资源！");
            int wordId = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + wordId);
            _ResReader.WordID = wordId.ToString();
            _ResReader.Init();
            if (Foundation.curClientConfig.isSimulateWord)
            {
                // In simulate mode no notice is awaited, so the list is taken right away.
                ClickStoneResList = _ResReader.wordItemList;
                Next(null, null);
            }
        }

        void GameStart(ref Jalnera.Framework.Interfaces.INotice param)
        {
            // Unregisters before advancing so a second notice cannot trigger Next twice.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            ClickStoneResList = _ResReader.wordItemList;
            Next(null, null);
        }
    }

    [System.Serializable]
    public class ClickStoneResItem
    {
        public Sprite wordSprite;
        public AudioClip wordSound;
    }
    
}
