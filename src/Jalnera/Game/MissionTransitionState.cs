/*
 * Moves the mission FSM between two states. From a MissionTransitionStateParam it opens a transfer
 * widget, stores the target state id and param, and subscribes to the transfer notices. On a later
 * update it takes the FSM's current state as the target and asks it to show its content.
 * UNLOCK_SCREEN_OVER is then sent at once, or once the target's IsWaitingLoading turns false.
 * TRANSTION_TONEXT changes the FSM to the stored target and forwards the mid hook to the previous
 * target; SHOW_CURRENT_CONTENT calls the target's OnTransitionOver.
 */
using System.Collections.Generic;



using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;

using Jalnera.Framework.Tools;

using Jalnera.Framework.Loaders;

using Jalnera.Framework.StateMachines.States;

using UnityEngine;

using Jalnera.Framework.UI;

using Jalnera.Applications.Interfaces;

using Jalnera.Applications.Data;

using Jalnera.Applications.UI;

using Jalnera.Framework.Interfaces;

using Jalnera.AppointerIOC.Attributes;



namespace Jalnera.Game

{
    public class MissionTransitionState : FState

    {

        /// <summary>
        /// Stored by SetParamsForNextState and used by TransToNextState to change the FSM.
        /// </summary>
        int mNextStateName;

        IStateParam mNextStateParam;



        /// <summary>
        /// The target is the state this transition shows; the previous one receives the
        /// mid-transition hook. DeinitState clears neither, so the next InitState can still see the
        /// last target.
        /// </summary>
        ITransableState mPrivTransableState, mTargetTransableState;

        /// <summary>
        /// Polled each update by WaitingStateExit until the target stops waiting.
        /// </summary>
        ITransableWaitLoadingState mWaitingTransferExitState;



        public MissionTransitionState()

            : base(MissionStateNames.TRANSITION)

        {



        }



        public override void Dispose()

        {

            base.Dispose();

            mPrivTransableState = null;

            mTargetTransableState = null;

            mWaitingTransferExitState = null;

        }



        public override void InitState(IStateParam param)

        {

            // CheckView runs before SetParamsForNextState because the latter returns the param to
            // the pool, after which the object may be reused.
            base.InitState(param);



            mNextStateParam = null;

            CheckNotices();

            CheckView(ref param);

            SetParamsForNextState(ref param);

            WillCheckTargetTransState();

        }



        void SetParamsForNextState(ref IStateParam param)

        {

            // This cast is not null-checked, so the param must be a MissionTransitionStateParam,
            // although CheckView tolerates null. The inner stateParam is kept after the outer
            // object goes back to the pool.
            MissionTransitionStateParam t = param as MissionTransitionStateParam;

            mNextStateName = t.nextStateName;

            mNextStateParam = t.stateParam;

            Pooling<MissionTransitionStateParam>.To(t);



            Singletons<Tester>.Instance.Log(26, new string[] { mNextStateName.ToString() });

        }



        void CheckView(ref IStateParam param)

        {

            MissionTransitionStateParam p = param as MissionTransitionStateParam;

            IUIAgent agent = null;

            if (p != null)

            {

                bool update = false;

                // Type 1 picks the study title widget, 2 the game flow widget, and any other value
                // the English transfer widget. Type 2 requires stateParam to be a
                // GameNormalStateParam, since its data operator is read without a check.
                switch (p.transitionViewType)

                {

                    case 1:

                        update = true;

                        agent = FinessECS.GetUIAgent<PartsUIAgent>("TransferStudyTitleWidget", new string[] { "UISystem" });

                        break;

                    case 2:

                        agent = FinessECS.GetUIAgent<PartsUIAgent>("GameFlowWidget", new string[] { "UISystem" });

                        GameFlowWidgetUIArg gameFlowWidgetUIArg = new GameFlowWidgetUIArg();

                        gameFlowWidgetUIArg.gameFlowDataOperater = (p.stateParam as GameNormalStateParam).gameFlowDataOperater;

                        agent.UIEventArg = gameFlowWidgetUIArg;

                        break;

                    default:

                        update = true;

                        agent = FinessECS.GetUIAgent<PartsUIAgent>("TransferEnWidget", new string[] { "UISystem" });

                        break;

                }

                if (agent != null)

                {

                    // Only types 1 and default get the transfer page bundle, and only when the
                    // agent is created for the first time.
                    if (update && agent.IsFirstCreate)

                    {

                        agent.ABName = Consts.GetUIABName("ui_transfer_page");

                    }

                    agent.IsOpen = true;

                    agent.Vaild = true;

                }



            }





        }



        void CheckNotices()

        {

            // OnTransferMid forwards to an earlier target, so it is only subscribed once a target
            // from a previous transition exists.
            if (mTargetTransableState != null)

            {

                IOCExtensions.AddNotices(OnTransferMid);

            }

            IOCExtensions.AddNotices(TransToNextState);

        }





        void WillCheckTargetTransState()

        {

            // The target check is deferred to a later update rather than run inside InitState.
            Singletons<GameUpdater>.Instance.CallLater(CheckTargetTransingState);

        }







        bool IsNeedCheckTargetTransStateLater()

        {

            // While the transition is still marked active, the check is rescheduled and the caller
            // stops. This repeats on later updates until the flag is false.
            if (mIsStateActived)

            {

                Singletons<Tester>.Instance.Log(-1, new string[] { "Transition still actived." });

                WillCheckTargetTransState();

            }

            return mIsStateActived;

        }



        void CachePrivTransableState()

        {

            // A null target leaves the previous state unchanged.
            if (mTargetTransableState != null)

            {

                mPrivTransableState = mTargetTransableState;

            }

        }





        void SetTargetTransableState()

        {



            IState i = GetFSM<IStateMachine>().Current;

            // The FSM's current state becomes the target; the as cast yields null when that state
            // does not implement ITransableState.
            mTargetTransableState = i as ITransableState;

        }



        void CheckTargetTransingState(int time)

        {

            if (IsNeedCheckTargetTransStateLater()) return;

            CachePrivTransableState();

            SetTargetTransableState();





            ShouldTransitiongStateFinish();

        }



        void ShouldTransitiongStateFinish()

        {

            Singletons<Tester>.Instance.Log(-1, mTargetTransableState == null, new string[] { "warning: Next state is not a transable state. " });



            if (mTargetTransableState != null)

            {

                Singletons<Tester>.Instance.Log(-1, new string[] { "Transfer: New content showed." });

                // ShowStateContent starts loading in targets such as MissionNav1State, so
                // IsWaitingLoading must be read after this call.
                mTargetTransableState.ShowStateContent();

                mWaitingTransferExitState = mTargetTransableState as ITransableWaitLoadingState;

                // A target without the waiting interface, or one already done loading, gets
                // UNLOCK_SCREEN_OVER at once; otherwise WaitingStateExit polls it each update.
                if (mWaitingTransferExitState == null || !mWaitingTransferExitState.IsWaitingLoading)

                {

                    SendNotice((int)MissionFSMNoticeIDs.UNLOCK_SCREEN_OVER);

                } else

                {

                    Singletons<GameUpdater>.Instance.Add(WaitingStateExit, "");

                }





                // OnTransferOver is subscribed only when there is a target to receive
                // OnTransitionOver.
                IOCExtensions.AddNotices(OnTransferOver);

            }

        }
		[RegisterNotification((int)MissionFSMNoticeIDs.TRANSTION_TONEXT, true, (int)NoticeType.Async)]
        protected void TransToNextState(ref INotice param)

        {

            MissionFSMNotice param1 = Pooling<MissionFSMNotice>.From();

            // The pooled notice is sent from the FSM and carries the stored state id together with
            // its param, which may be null.
            param1.NoticeSender = GetFSM<IStateMachine>() as INoticeSender;

            if (mNextStateParam != null)

            {

                param1.ChangeFSMState(mNextStateName, mNextStateParam);

            }

            else

            {

                param1.ChangeFSMState(mNextStateName, null);

            }

        }

		[RegisterNotification((int)MissionFSMNoticeIDs.TRANSTION_TONEXT, true, (int)NoticeType.Async)]
        void OnTransferMid(ref INotice notice)

        {

            // Only a state shown by an earlier transition receives the mid hook.
            if (mPrivTransableState != null)

            {

                mPrivTransableState.OnTransitionMid(ref notice);

            }



        }
		[RegisterNotification((int)MissionFSMNoticeIDs.SHOW_CURRENT_CONTENT, true, (int)NoticeType.Async)]
        void OnTransferOver(ref INotice notice)

        {

            if (mTargetTransableState != null)

            {

                mTargetTransableState.OnTransitionOver(ref notice);

                // The target becomes the previous state, so the next transition's mid hook reaches
                // it.
                mPrivTransableState = mTargetTransableState;

            }



        }



        void WaitingStateExit(int time)

        {

            // The waiting field is cleared before the updater entry is removed. UNLOCK_SCREEN_OVER
            // is sent only when loading actually finished, not when there was nothing to wait for.
            if (mWaitingTransferExitState != null)

            {

                if (!mWaitingTransferExitState.IsWaitingLoading)

                {



                    mWaitingTransferExitState = null;

                    Singletons<GameUpdater>.Instance.Remove(WaitingStateExit, "");

                    SendNotice((int)MissionFSMNoticeIDs.UNLOCK_SCREEN_OVER);

                }





            } else

            {

                Singletons<GameUpdater>.Instance.Remove(WaitingStateExit, "");

            }

        }

        /// <summary>
        /// All three handlers are unsubscribed, but the target and previous references are kept for
        /// the next InitState.
        /// </summary>
        public override void DeinitState()

        {

            base.DeinitState();

            IOCExtensions.RemoveNotices(TransToNextState);

            IOCExtensions.RemoveNotices(OnTransferMid);

            IOCExtensions.RemoveNotices(OnTransferOver);

        }



    }





}
