/*
 * Loads the word resources for the test and places each one at index ID minus one, which is how
 * the game phase looks words up by number. OnPhaseStart starts the reader; GotoNextStep builds the
 * table from the reader's items and moves on to the next phase.
 */
using System.Collections.Generic;

using Game.Components.TenonGameFacade.ClickBubble;
using UnityEngine;
using Jalnera.Framework.Managers;

namespace Game.Components.TenonGameFacade.ChildrenTest
{
    public class ChildrenTestResPhase : Game_SetResPhase
    {
        public ChildrenTestResReader ResReader;
        public List<ChildrenTestResItem> GameResList;
        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            // The reader is set to word "1" before Init.
            ResReader.WordID = "1";
            ResReader.Init();
        }
        /// <summary>
        /// Builds 26 slots, all null, and puts each reader item at ID - 1, so an item with ID 5
        /// lands in slot 4; IDs missing from the reader leave null slots, and an ID outside 1 to 26
        /// would index outside the list.
        /// </summary>
        public void GotoNextStep()
        {
            GameResList = new List<ChildrenTestResItem>();
            for(int i=0; i< 26; i++)
            {
                GameResList.Add(null);
            }
            for(int i=0; i<ResReader.wordItemList.Count; i++)
            {
                int _index = ResReader.wordItemList[i].ID - 1;
                GameResList[_index] = ResReader.wordItemList[i];
            }
            Next(null, null);
        }

    }
    /// <summary>
    /// One word: its upper and lower forms and sound, used by part 1, and kits used by parts 2 and
    /// 3.
    /// </summary>
    [System.Serializable]
    public class ChildrenTestResItem
    {
        public int ID;
        public string WordUpName;
        public string WordDownName;
        public AudioClip WordSound;

        public List<ChildrenTestResKit> ItemList;
    }
    /// <summary>
    /// Text, picture and sound of one form of a word; the game phase reads only the first kit.
    /// </summary>
    [System.Serializable]
    public class ChildrenTestResKit
    {
        public string WordName;
        public Sprite WordPic;
        public AudioClip WordSound;
    }
}
