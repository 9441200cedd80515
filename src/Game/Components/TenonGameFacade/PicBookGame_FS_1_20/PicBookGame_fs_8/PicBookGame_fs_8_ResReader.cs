/*
 * Holds one set of picture-book assets per item, and a reader that moves the resource phase on
 * after the base class commits its loaded assets, so the game starts only after loading.
 */
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    [System.Serializable]
    public class PicBookGame_fs_8_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public Sprite otherPic;
        public AudioClip sound;
    }
    public class PicBookGame_fs_8_ResReader : GameSourceReader
    {
        public PicBookGame_fs_8_ResPhase resPhase;
        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next();
        }
    }
}
