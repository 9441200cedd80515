/*
 * Holds the sprites and audio clips that ResReader loads, and hands them to question components by
 * name. Starting the phase sets ResReader's WordID to "1" and initialises it. The reader fills
 * both lists and then calls Next on this phase, so lookups only succeed after that.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using System;
using DG.Tweening;
using Jalnera;
using Game.Components.TenonGameFacade;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    public class ChildrenTestResPhaseNew : Game_SetResPhase
    {
        public ChildrenTestResReaderNew ResReader;

        public List<Sprite> picList = new List<Sprite>();
        public List<AudioClip> soundList = new List<AudioClip>();

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            ResReader.WordID = "1";
            // WordID is set before Init so the reader starts with it already in place.
            ResReader.Init();
        }

    

        /// <summary>
        /// A linear scan with case-sensitive Equals. The first sprite with a matching name wins.
        /// Null comes back when nothing matches or the list is empty.
        /// </summary>
        public Sprite GetSprite(string sname)
        {
            Sprite s = null;
            for (int i = 0; i < picList.Count; i++)
            {
                if (picList[i].name.Equals(sname))
                {
                    s = picList[i];
                    break;
                }
            }
            return s;
        }



        /// <summary>
        /// Works the same way as GetSprite, but over soundList, so duplicate names resolve to the
        /// earliest clip.
        /// </summary>
        public AudioClip GetAudioClip(string saame)
        {
            AudioClip s = null;
            for (int i = 0; i < soundList.Count; i++)
            {
                if (soundList[i].name.Equals(saame))
                {
                    s = soundList[i];
                    break;
                }
            }
            return s;
        }
    }
}
