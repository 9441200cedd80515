/*
 * Starts resource loading for the picture-book game: the reader receives the first key of the
 * current word-ID list as its word ID, and the reader advances this phase once its assets are
 * committed.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_8_ResReader resReader;
        public List<PicBookGame_fs_8_ResItem> resList;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
    }
}
