/*
 * Reuses the periodical review flow, including per-pass game chaining, under the total review
 * state name. Its transfer hooks only request the next content: the base transfer is never run,
 * and the mid-transition hook sends TO_NEXT_CONTENT at once, skipping the base handling and the
 * deferred update.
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

    public class MissionTotalReviewState : MissionPeriodicalReviewState

    {

        public MissionTotalReviewState()

        {

            StateName = MissionStateNames.GAME_TOTAL_REVIEW;

        }



        public override void Dispose()

        {

            base.Dispose();

        }



        public override void DeinitState()

        {

            base.DeinitState();

        }



        public override void InitState(Jalnera.Framework.Interfaces.IStateParam param = null)

        {

            base.InitState(param);

        }



        protected override void MissionTransferOntop()

        {

            IsWaitingLoading = true;

            // The subscription only lets the handler remove itself later, and it is made before
            // the request so a GameInited raised during the request is not missed.
            if (!gameStateParam.isInit)

                AddNotice((int)NoticeIDs.GameInited, OnNextRandomGame);

            SendNotice((int)MissionFSMNoticeIDs.TO_NEXT_CONTENT);

        }



        /// <summary>
        /// Replaces the base mid-transition handling entirely with a single immediate content
        /// request.
        /// </summary>
        public override void OnTransitionMid(ref INotice notice)

        {

            SendNotice((int)MissionFSMNoticeIDs.TO_NEXT_CONTENT);

        }



        /// <summary>
        /// Unhooks itself once the new game reports it is initialised; the content was already
        /// requested by the transfer, and the periodic transfer is not run again.
        /// </summary>
        void OnNextRandomGame(ref INotice param)

        {

            RemoveNotice((int)NoticeIDs.GameInited, OnNextRandomGame);

        }

        /// <summary>
        /// Returns false, as the other mission states here do.
        /// </summary>
        public override bool IsValid {
            get {
                return false;
            }
        }
    }
}
