/*
 * Resource phase that starts the reader. When the reader calls GotoNextStep, it copies the loaded
 * word items into GameResList and advances with Next. The game phase reads GameResList when it
 * starts, so this phase must finish first.
 */
using System;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Loaders;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    public class WordCardTestResPhase : Game_SetResPhase
    {
        public WordCardTestResReader ResReader;

        public List<WordCardTestResItem> GameResList;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");

            ResReader.WordID = "1";
            ResReader.Init();
        }

        public void GotoNextStep()
        {
            GameResList = new List<WordCardTestResItem>();
            for (int i = 0; i < ResReader.wordItemList.Count; i++)
            {
                GameResList.Add(ResReader.wordItemList[i]);
            }
            Next(null, null);
        }
    }

    /// <summary>
    /// One word card: its numeric ID, English name, picture and sound clip.
    /// </summary>
    [Serializable]
    public class WordCardTestResItem
    {
        public int ID;
        public string WordName;
        public Sprite WordPic;
        public AudioClip WordSound;
    }
}
