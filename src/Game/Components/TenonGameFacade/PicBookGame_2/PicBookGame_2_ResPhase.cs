/*
 * Prepares resources for the bubble game: it reads the current picbook lesson id from the missions
 * proxy into picBookId, replacing the default 4, then gives the reader the first key of the
 * current word list and starts it, and the reader fills picList.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Components.TenonGameFacade.PicBookGame_2
{
    public class PicBookGame_2_ResPhase : Game_SetResPhase
    {
        public PicBookGame_2_ResReader resReader;
        public int picBookId = 4;
        public List<Sprite> picList = new List<Sprite>();

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            GetPicBookId();
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }

        private void GetPicBookId()
        {
            var missionProxy = Foundation.GetProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            picBookId = missionProxy.CurPicbookLessonID;
        }
    }
}
