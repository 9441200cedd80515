/*
 * Sets up the VideoGame2 resources. It hands the current word id to VideoGame2ResReader, then
 * copies the reader's wordItemList into resItem and calls Next. Without isSimulateWord it waits
 * for NOTICE_GAME_RES_LOADED; with it, it reads the result right after Init returns.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Loaders;
using Jalnera.Game;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;
using System;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2ResPhase : Game_SetResPhase
    {
        public VideoGame1ResItem resItem;
        public VideoGame2ResReader resReader;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            if (!Foundation.curClientConfig.isSimulateWord)
            {
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            }
            Debug.Log("设置游戏资源！");
            int newCurIndex = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + newCurIndex);
            resReader.WordID = newCurIndex.ToString();
            resReader.Init();
            if (Foundation.curClientConfig.isSimulateWord)
            {
                resItem = resReader.wordItemList;
                Next();
            }
        }

        private void GameStart(ref INotice param)
        {
            // Unregisters before continuing, so each registration triggers this handler at most
            // once.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            resItem = resReader.wordItemList;
            Next();
        }
    }

    /// <summary>
    /// Sprite set for one letter and three words, filled by VideoGame2ResReader.CommitAssets.
    /// </summary>
    [Serializable]
    public class VideoGame1ResItem
    {
        public Sprite letterPic;
        public Sprite letterPic2;

        public Sprite wordPic1;
        public Sprite wordNamePic1;
        public Sprite wordPic2;
        public Sprite wordNamePic2;
        public Sprite wordPic3;
        public Sprite wordNamePic3;
    }
}
