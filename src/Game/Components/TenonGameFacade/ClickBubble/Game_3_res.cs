/*
 * Holds the bubble game's per-word resources, indexed by word ID minus one; each entry has a name
 * and the list of sprite and sound pairs the bubbles show.
 */
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ClickBubble
{
    public class Game_3_res : MonoBehaviour
    {
        public List<Game3ResItem> wordList;
    }

    [System.Serializable]
    public class Game3ResItem
    {
        public string itemName;
        public List<Game3ResItemWord> wordItemList;
    }

    [System.Serializable]
    public class Game3ResItemWord
    {
        public Sprite wordSprite;
        public AudioClip wordSound;
    }
}
