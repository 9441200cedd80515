/*
 * Serializable containers for stage 2 assets: a MonoBehaviour holds a list of named items, each
 * listing sprite and sound pairs; Game_Stage_2_ResReader_bake builds eight pairs per item.
 */
using Game;
using Spine;
using System.Collections.Generic;
using UnityEngine;

using System;


namespace Game.Components.TenonGameFacade.Stage_2
{ 
    public class Game_Stage_2_Res : MonoBehaviour
    {

        public List<Game_Stage_2_Item> wordList;
    }

    [Serializable]
    public class Game_Stage_2_Item
    {
        public string itemName;
        public List<Game_Stage_2_Item_Word> wordItemList;

    }
    [Serializable]
    public class Game_Stage_2_Item_Word
    {
        public Sprite wordSprite;
        public AudioClip wordSound;
    }
}
