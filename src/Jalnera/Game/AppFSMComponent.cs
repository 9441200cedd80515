/*
 * Drives mission-style state transitions for the application state machine. Setting
 * TransferToNextState on AppFSMComponent forwards the value, once per distinct value, to a
 * MissionTransitionBetweenStates helper. That helper sets the component's StateName to the fixed
 * number 8 and hands it a reusable MissionTransitionStateParam carrying the requested next state.
 * InfoFromLesson pairs a lesson id with a callback.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class InfoFromLesson
    {
        public string LessonId;
        public System.Action FromLessonInvoke;
    }

    public class AppFSMComponent : FSMComponent
    {
        MissionTransitionBetweenStates mMissionTransition;
        public AppFSMComponent(string searchName, bool isRun = true):base(new ApplicationStateMachine(), searchName, isRun)
        {
            this.mMissionTransition = new MissionTransitionBetweenStates(this);
        }

        /// <summary>
        /// Starts at int.MaxValue, so the first value other than int.MaxValue is forwarded; a
        /// repeated value is dropped, e.g. setting 3 twice forwards it only once.
        /// </summary>
        private int mPrevTransferState = int.MaxValue;
        public int TransferToNextState
        {
            set
            {
                if (mPrevTransferState == value) return;

                mPrevTransferState = value;
                mMissionTransition.TransferToNextState = value;
            }
        }

        public int TransitionFromStateName { get; private set; }
        public bool IsTransitionBack { get; set; }

        public void UpdateTransitionFromStateName()
        {
            // Records the running machine's current state so callers can read where a transition
            // started.
            TransitionFromStateName = FSM.Current.StateName;
        }
    }

    public class MissionTransitionBetweenStates
    {
        FSMComponent mFSMComp;
        public MissionTransitionBetweenStates(FSMComponent comp)
        {
            this.mFSMComp = comp;
        }

        MissionTransitionStateParam mMissionTransStateParam;
        public int TransferToNextState
        {
            set
            {
                this.mFSMComp.StateName = 8;
                // The param object is reused: it is reverted when it already exists and created
                // only on the first transfer.
                if (mMissionTransStateParam != null) mMissionTransStateParam.Revert();
                else mMissionTransStateParam = new MissionTransitionStateParam();
                mMissionTransStateParam.nextStateName = value;
                this.mFSMComp.StateParam = mMissionTransStateParam;
            }
        }
    }
}
