/*
 * Prepares resources before play: on phase start it points the reader at the first key of the
 * current word ID list and starts it, and the reader advances this phase once its assets are
 * committed.
 */
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_7_ResReader resReader;
        public List<PicBookGame_fs_7_ResItem> resList;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
    }

    [System.Serializable]
    public class PicBookGame_fs_7_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public AudioClip sound;
    }
}
