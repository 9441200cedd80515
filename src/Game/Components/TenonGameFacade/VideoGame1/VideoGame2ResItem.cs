/*
 * Serializable sprite sets for the game that can be edited in the Unity inspector; each item holds
 * letter, game-letter and word sprites plus a list of other letter pairs.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Game.Components.TenonGameFacade.VideoGame1
{
    [System.Serializable]
    public class VideoGame2ResItem
    {
        public Sprite letterUPic;
        public Sprite letterDPic;
        public Sprite gameLetterUPic;
        public Sprite gameLetterDPic;
        public Sprite wordPic;
        public Sprite wordNamePic;
        public List<VideoGame1OtherItem> otherItems;
    }
    /// <summary>
    /// Holds one upper and one lower letter sprite for an otherItems entry.
    /// </summary>
    [System.Serializable]
    public class VideoGame1OtherItem
    {
        public Sprite letterUPic;
        public Sprite letterDPic;
    }
}
