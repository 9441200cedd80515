/*
 * Resource phase: on start it passes the first key of Foundation.curPlayWordTrueIdList to
 * resReader as WordID and starts the reader, whose CommitAssets then calls Next on its resPhase.
 * resList holds the per-item pictures and sound that the scenes index by position.
 */
using System;
using System.Collections.Generic;
using Jalnera.Game;
using UnityEngine;
using Game.Components.TenonGameFacade.ClickBubble;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_9_ResReader resReader;

        public List<PicBookGame_fs_9_ResItem> resList;
        
        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");

            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
    }

    [Serializable]
    public class PicBookGame_fs_9_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public Sprite otherPic;
        /// <summary>
        /// 对应音频
        /// </summary>
        public AudioClip sound;
    }
}
