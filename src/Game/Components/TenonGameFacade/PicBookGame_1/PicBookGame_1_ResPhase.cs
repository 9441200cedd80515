/*
 * Resource phase: reads the current picture book id, then hands off to the reader. The reader
 * fills picList and fixPicList and calls Next when loading is done. The layouts look sprites up by
 * name through GetSprite.
 */
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework;
using Jalnera.Framework.Loaders;
using Jalnera.Game;
using UnityEngine;
using Random = System.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_ResPhase : Game_SetResPhase
    {
        public List<Sprite> picList = new List<Sprite>();
        public List<Sprite> fixPicList = new List<Sprite>();
        public PicBookGame_1_ResReader resReader;
        public int picBookId = 1;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            // The id must be set before the reader starts, because the reader builds the bundle
            // path and config section from it.
            GetPicBookId();
            Debug.Log("设置游戏资源！");
            // Uses the first key of the current play word list, so that list must not be empty.
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }
        
        private void GetPicBookId()
        {
            picBookId = Foundation.GetProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).CurPicbookLessonID;
        }

        /// <summary>
        /// Linear search by name that returns the first match, or null when no sprite has that
        /// name. The reader names each sprite after the config string it was requested by.
        /// </summary>
        public Sprite GetSprite(string sname)
        {
            Sprite sp = null;
            for (int i = 0; i < picList.Count; i++)
            {
                if (picList[i].name.Equals(sname))
                {
                    sp = picList[i];
                    break;
                }
            }        
            return sp;
        }
    }
}
