/*
 * Serializable record pairing one letter's upper and lower pictures and sound with one word's
 * picture, name picture and two sounds, keyed by letterId and wordId.
 */
using System;
using UnityEngine;

namespace Game.Components.TenonGameFacade.Stage_2
{
    [Serializable]
    public class Game_Stage2ResItem
    {
        public int letterId;
        public Sprite UpLetterPic;
        public Sprite DownLetterPic;
        public AudioClip LetterSound;
        public int wordId;
        public Sprite WordPic;
        public Sprite WordNamePic;
        public AudioClip WordSound;
        public AudioClip LongWordSound;
    }
}
