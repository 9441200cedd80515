/*
 * Resource phase that loads nothing itself: in word-simulation mode it advances at once, otherwise
 * it waits for NOTICE_GAME_START and advances when that notice arrives.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.Stage_2
{
    public class Game_Stage_2_SetResPhase_bake : Game_SetResPhase
    {
        public Game_Stage_2_Res gameRes;
        public Game_Stage_2_ResReader gameResTemp;
        /// <summary>
        /// With isSimulateWord set, the phase advances at once; otherwise it waits for the game start notice.
        /// </summary>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            if (Foundation.curClientConfig.isSimulateWord)
            {
                Next();

                return;
            }

            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_START, GameStart);
        }

        private void GameStart(ref INotice param)
        {
            // Unregistering before Next keeps a repeated game start notice from advancing the
            // phase a second time.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_START, GameStart);
            Next();
        }
    }
}
