/*
 * Shows the mission reward page while this state is active. On a TO_NAVIGATION notice it sends the
 * state machine through the transition state into the first navigation state. The handler is
 * registered on the global NoticeManager in InitState and unregistered in DeinitState.
 */
using UnityEngine;

using Jalnera.Framework.StateMachines.States;


using Jalnera.Framework.Interfaces;

using Jalnera.Framework.Managers;

using Jalnera.Framework.Tools;

using Jalnera.Framework.UI;



namespace Jalnera.Game

{
    public class MissionRewardShowState : FState

    {

        private NoticeManager mNoticeManager;

        private MissionRewardPaneType mPanelType;



        public MissionRewardShowState() : base(MissionStateNames.REWARD_SHOW)

        {



        }



        public override void InitState(Jalnera.Framework.Interfaces.IStateParam param = null)

        {

            base.InitState(param);

            mPanelType = new MissionRewardPaneType();

            mNoticeManager = Singletons<NoticeManager>.Instance;

            // Unregistered in DeinitState, so each entry holds a single
            // handler.
            mNoticeManager.Register((int)MissionFSMNoticeIDs.TO_NAVIGATION, ToNavigation);

            // panelType is set to 0 and then overwritten with 1 before the page opens, so the page
            // receives panelType 1 and rewardNum 0.
            mPanelType.panelType = 0;

            mPanelType.rewardNum = 0;

            mPanelType.panelType = 1;

            UIArg uiArgs = UIArg.CreateArg("MissionRewardShowPage").SetUIObjectParma(mPanelType);

            UIService<UIManager>.Instance.OpenUI(this, uiArgs);

        }

        public override void DeinitState()

        {

            base.DeinitState();

            mPanelType = null;

            // The null-conditional call lets DeinitState run even when InitState never registered
            // the handler.
            mNoticeManager?.Unregister((int)MissionFSMNoticeIDs.TO_NAVIGATION, ToNavigation);

            mNoticeManager = null;

        }



        void ToNavigation(ref INotice param)

        {

            // The transition state reads nextStateName to choose which state it enters next.
            MissionTransitionStateParam p = new MissionTransitionStateParam() { nextStateName = MissionStateNames.MISSION_NAV_1 };

            ChangeToState(MissionStateNames.TRANSITION, p);

        }

        public override void Dispose()

        {

            base.Dispose();

        }







        public override bool IsValid {
            get {
                return false;
            }
        }

    }



}
