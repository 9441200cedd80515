/*
 * Resource phase for the fs_2 game: on start it gives the reader the first key of Foundation's
 * current word list as its word id and starts it. resList holds one set of sprites and a sound per
 * item.
 */
using System;
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ClickBubble;
using UnityEngine;
using Jalnera;
using Jalnera.Game;
using Jalnera.Framework.Managers;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    public class PicBookGame_fs_2_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_2_ResReader resReader;
        public List<PicBookGame_fs_2_ResItem> resList;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
    }

    [Serializable]
    public class PicBookGame_fs_2_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public AudioClip sound;
    }
}
