/*
 * Resource phase that points the reader at the word being played and starts loading. The reader
 * advances the phase once its assets are committed. Each item holds one word's picture, outline
 * picture, name pad and sound.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_6_ResReader resReader;

        public System.Collections.Generic.List<PicBookGame_fs_6_ResItem> resList;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            // The word ID comes from the first key of Foundation's current word list.
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
    }
    
    [System.Serializable]
    public class PicBookGame_fs_6_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public AudioClip sound;
    }
}
