/*
 * Plays review games as repeated passes through this same state. Each game pass advances an index
 * into the proxy's StageIDs and transitions back here with the next game. After the last entry the
 * index resets to 0 and the mission FSM is flagged to move on normally. The transfer hooks request
 * the next content and, when the game is not yet initialised, hold the base transfer until the
 * game reports GameInited.
 */
using Jalnera.Framework.Cores.Notices;

using Jalnera.Framework.Interfaces;

using Jalnera.Framework.ObjectPool;

using Jalnera.Framework.StateMachines.States;

using Jalnera.Framework.Tools;

using Jalnera.Framework.UI;

using UnityEngine;



namespace Jalnera.Game

{

    public class MissionPeriodicalReviewState : MissionGameNormalState

    {

        /// <summary>
        /// Index into proxy.StageIDs. Example with three entries: passes at indices 0 and 1 each
        /// chain another review, and the pass at 2 resets the index to 0.
        /// </summary>
        private int curGameIndex;



        public MissionPeriodicalReviewState()

        {

            StateName = MissionStateNames.PERIODICAL_REVIEW;

        }



        protected override void OnFinish(ref INotice param)

        {

            // Removes itself so each game pass is handled once.
            RemoveNotice((int)NoticeIDs.GamePass, OnFinish);

            // Another round is chained until the last entry of StageIDs has been played.
            if (curGameIndex != proxy.StageIDs.Length - 1)

            {

                curGameIndex++;

                MissionTransitionStateParam pp = new MissionTransitionStateParam();

                pp.nextStateName = MissionStateNames.PERIODICAL_REVIEW;



                GameNormalStateParam gpp = new GameNormalStateParam();

                // The next review starts with the next game index.
                gpp.gameID = curGameIndex;



                pp.stateParam = gpp;

                MissionFSMNotice notice = Pooling<MissionFSMNotice>.From();

                // The transfer page's water is switched off in both branches before the transfer
                // continues.
                UIService<UIManager>.Instance.GetView<TransferPage>("TransferPage", false).IsShowWater = false;

                notice.ChangeFSMState(MissionStateNames.TRANSITION, pp, true);



            }

            else

            {

                curGameIndex = 0;

                // The last review is done, so the FSM component is told to take the normal path to
                // its next state.
                FinessECS.FindComponent<MissionFSMComponent>("missionFSM").TransferToNextState = (int)TransferNextStatePassWay.Normal;

                UIService<UIManager>.Instance.GetView<TransferPage>("TransferPage", false).IsShowWater = false;

            } 



        }



        override public void Dispose()

        {

            base.Dispose();

        }



        protected override void MissionTransferOntop()

        {

            IsWaitingLoading = true;

            // Subscribing before sending TO_NEXT_CONTENT means a GameInited raised while that
            // request is handled is still caught.
            if (!gameStateParam.isInit)

                AddNotice((int)NoticeIDs.GameInited, OnNextRandomGame);

            SendNotice((int)MissionFSMNoticeIDs.TO_NEXT_CONTENT);

            // An already-initialised game gets the base transfer at once; otherwise
            // OnNextRandomGame runs it.
            if (gameStateParam.isInit)

                base.MissionTransferOntop();



        }



        public override void OnTransitionMid(ref INotice notice)

        {

            base.OnTransitionMid(ref notice);

            // The content request is deferred to a later update, after the base mid-transition
            // work has run.
            Singletons<GameUpdater>.Instance.CallLater((time) =>
           {

               SendNotice((int)MissionFSMNoticeIDs.TO_NEXT_CONTENT);

           });



        }



        /// <summary>
        /// Runs once: it unsubscribes itself and then starts the base transfer for the newly
        /// initialised game.
        /// </summary>
        void OnNextRandomGame(ref INotice param)

        {

            RemoveNotice((int)NoticeIDs.GameInited, OnNextRandomGame);

            base.MissionTransferOntop();

        }

    }





}
