/*
 * Serializable record of one entry's assets: a normal picture, a line picture, a name pad sprite
 * and a sound clip.
 */
using System;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    [Serializable]
    public class PicBookGame_fs_3_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public AudioClip sound;
    }
}
