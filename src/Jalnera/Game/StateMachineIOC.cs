/*
 * Runs each tick over the ECS components named "FSM" and applies any state or sub-state change
 * queued on an FSMComponent to the machine that component holds. It also changes state when a
 * MissionFSMNotice arrives. Start registers the pooled notice type, Finish activates the system
 * and subscribes to the change notice, and Purge unsubscribes and reclaims the cached list.
 * OnExecute sets the shared item and FSM fields before calling either Check method, which read
 * them. int.MaxValue in StateName or SubStateName means nothing is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using  Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 狀態機容器系統
    /// </summary>
    public class StateMachineIOC : ContainerIOC, IEntitasSystem
    {
        #region Field
        /// <summary>
        /// Cached component list, refetched from FinessECS only when IsChanged is set.
        /// </summary>
        private List<IEntitasComponent> mFSMs;
        /// <summary>
        /// Component and machine of the current loop pass; both Check methods rely on OnExecute
        /// having set them first.
        /// </summary>
        private FSMComponent item;
        private IStateMachine FSM;
        /// <summary>
        /// Parameters copied off the component before its fields are cleared, so they can still be
        /// handed to the machine.
        /// </summary>
        private IStateParam stateParam;
        private IStateParam subStateParam;
        #endregion

        #region   Implement IEntitasSystem
        public string EntitasSystemName { get { return "FSMSystem"; } }
        public bool IsActive { get; set; }
        public bool IsChanged { get; set; }
        #endregion

        #region ContainerIOC
        public override void Start()
        {
            base.Start();
            Register<MissionFSMNotice, INotice>("MissionFSMNotice", Pooling<MissionFSMNotice>.Instance);
        }

        protected override void Purge()
        {
            base.Purge();
            Consts.NOTICE_CHANGE_FSM_STATE.RemoveNotice(OnChangeFSMState);
            Utils.Reclaim(ref mFSMs);
        }


        public override void Finish()
        {
            base.Finish();
            FinessECS.Active(this);
            Consts.NOTICE_CHANGE_FSM_STATE.AddNotice(OnChangeFSMState);
        }
        #endregion

        /// <summary>
        /// MissionFSMNotice (2024): the machine that sent it, or the mission machine when none did,
        /// changes to the state it carries.
        /// </summary>
        private void OnChangeFSMState(ref INotice notice)
        {
            MissionFSMNotice n = notice as MissionFSMNotice;
            // `as` yields null for a sender of any other type, so that case also falls back to the
            // mission machine.
            IStateMachine target = n.NoticeSender as IStateMachine ?? Singletons<Framework.Managers.StateMachineManager>.Instance.GetStateMachine<IStateMachine>(MissionStateMachine.FSM_NAME);
            target.ChangeState(n.Value, n.FSMStateParam);
        }

        #region Methods
        private void CheckFSMSubStateChange()
        {
            // Reached only when no state change is pending and the machine has a current state;
            // resetting both fields afterwards makes the sub-state change run once.
            FSM.Current.ChangeSubState(item.SubStateName, item.SubStateParam);
            item.SubStateName =int.MaxValue;
            item.SubStateParam = null;
        }

        private void CheckFSMStateChange(ref int state,ref int subState)
        {
            // Example: StateName 3 and SubStateName 1 copy out as state=3 and subState=1. All four
            // fields are then reset to int.MaxValue or null, and the machine gets
            // SubStateWillChange=1 before ChangeState(3, …), so the pending sub-state travels with
            // the state change.
            state = item.StateName;
            stateParam = item.StateParam;
            subState = item.SubStateName;
            subStateParam = item.SubStateParam;
            item.StateName = int.MaxValue;
            item.SubStateName = int.MaxValue;
            item.StateParam =  null;
            item.SubStateParam = null;
            if (item.OnFSMChanged != null)
            {
                // The handler is removed before it is added, so a component that keeps the same
                // OnFSMChanged stays subscribed only once across changes.
                FSM.OnFSMChanged -= item.OnFSMChanged;
                FSM.OnFSMChanged += item.OnFSMChanged;
            }
            // Set before ChangeState so the machine already holds the sub-state to enter; with
            // none pending it is int.MaxValue.
            FSM.SubStateWillChange = subState;
            FSM.SubStateParam = subStateParam;
            FSM.ChangeState(state,stateParam);
        }
        #endregion
        #region Implement IEntitasSystem

        public void OnExecute(ref IEntitasSystem system, int time)
        {
            if (IsActive)
            {
                if (IsChanged)
                {
                    mFSMs = FinessECS.GetComponents("FSM");
                }
                if (mFSMs != null && mFSMs.Count > 0)
                {
                    int len = mFSMs.Count;
                    int state = -1;
                    int subState = -1;
                    for (int i = 0; i < len; ++i)
                    {
                        item = mFSMs[i] as FSMComponent;
                        // Components without a machine are skipped and keep their pending values
                        // for a later tick.
                        if (item.FSM != null)
                        {
                            FSM = item.FSM;
                            // A pending state change takes precedence, and a sub-state queued with
                            // it is handled inside CheckFSMStateChange rather than by the else
                            // branch.
                            if (item.StateName != int.MaxValue)
                            {
                                CheckFSMStateChange(ref state, ref subState);
                               
                            }
                            else if (FSM.Current != null 
                                && item.SubStateName != int.MaxValue)
                            {
                                CheckFSMSubStateChange();
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
