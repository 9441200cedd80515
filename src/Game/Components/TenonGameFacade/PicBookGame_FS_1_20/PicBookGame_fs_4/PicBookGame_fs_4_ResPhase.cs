/*
 * Supplies the fs_4 game's assets through a per-entry sprite and sound record and a resource phase
 * that starts a reader. The phase gives the reader the first key of
 * Foundation.curPlayWordTrueIdList as its word id and initialises it. When the reader commits its
 * assets, it calls Next on the phase to advance the phase sequence. The reader and phase must each
 * point at the other for this handoff to work.
 */
using System;
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_4
{
    [Serializable]
    public class PicBookGame_fs_4_ResItem
    {
        
        //副图
        public Sprite banshen;
        //大图
        public Sprite zhaopian;
        //虚线图片
        public Sprite xuxian;
        //图片文字
        public Sprite mingzi;
        /// 图片对应小字显示
        public Sprite xiao;
        
        /// 图片对应音效
        public AudioClip sound;
    }
    public class PicBookGame_fs_4_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_4_ResReader resReader;
        public List<PicBookGame_fs_4_ResItem> resList;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            OLDLog.Log("设置游戏资源！");
            // Only the first key is used, so this phase loads assets for a single word.
            resReader.WordID = this.Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
    }
    
    public class PicBookGame_fs_4_ResReader:GameSourceReader
    {
        public PicBookGame_fs_4_ResPhase resPhase;
        protected override void CommitAssets()
        {
            // The base commit runs first, so the assets are in place before the phase moves on.
            base.CommitAssets();
            resPhase.Next();
        }

    }
}
