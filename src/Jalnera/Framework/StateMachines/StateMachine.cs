/*
 * Finite state machine that keeps its states in a list keyed by state name, with the first added
 * state as the default. All name fields use int.MaxValue for none. The machine shares the
 * NoticeManager singleton with its subclasses and tracks the previous and last valid state names
 * across changes. Dispose drops the current state and disposes every state, after which
 * ChangeState finds nothing to enter.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.StateMachines
{
    /// <summary>
    /// 有限状态机：以状态名保存状态，同一时间只有一个当前状态。ChangeState先让当前状态DeinitState
    /// （FState.IsDeinitLater为真时放到新状态InitState之后），再让新状态InitState，然后切换预定的子状态，
    /// 最后调用OnFSMChanged。
    /// Subclasses list their states in StateInfos, which the constructor adds, or call AddState.
    /// </summary>
    public class StateMachine : IStateMachine, INoticeSender
    {
        /// <summary>
        /// Keys are StateName values; AddState keeps each stored state's FSM pointing at this
        /// machine.
        /// </summary>
        private readonly KeyValueList<int, IState> mStates = new KeyValueList<int, IState>();
        /// <summary>
        /// The shared NoticeManager singleton, available to subclasses; Dispose sets it to null.
        /// </summary>
        protected NoticeManager mNoticeManager;

        public StateMachine(int name)
        {
            Name = name;
            // int.MaxValue marks no pending sub-state, no previous state and no valid state yet.
            SubStateWillChange = int.MaxValue;
            PreviousStateName = int.MaxValue;
            LastValidStateName = int.MaxValue;
            mNoticeManager = Singletons<NoticeManager>.Instance;
            // StateInfos is a virtual property read from the base constructor, so an override runs
            // before the subclass constructor body and must not depend on fields that body sets.
            var infos = StateInfos;
            if (infos != null)
            {
                for (int i = 0; i < infos.Length; i++)
                {
                    AddState(infos[i]);
                }
            }
        }

        /// <summary>
        /// 状态机包含的状态，构造时加入
        /// </summary>
        protected virtual IState[] StateInfos
        {
            get { return null; }
        }

        /// <summary>
        /// 默认状态，为第一个加入的状态
        /// </summary>
        public virtual int DefaultStateName
        {
            // Returns int.MaxValue when there are no states, which makes Run enter nothing.
            get { return mStates.Count > 0 ? mStates.Keys[0] : int.MaxValue; }
        }

        /// <summary>
        /// 加入状态，同名状态被替换
        /// </summary>
        public void AddState(IState state)
        {
            if (state == null)
            {
                return;
            }
            // A state replaced under the same name keeps its FSM link and is not disposed.
            state.FSM = this;
            mStates.Put(state.StateName, state);
        }

        public IState GetState(int stateName)
        {
            return mStates.GetValue(stateName);
        }

        public IState GetStateByIndex(int index)
        {
            // index must lie between 0 and StateCount - 1.
            return mStates.Values[index];
        }

        public int StateCount
        {
            get { return mStates.Count; }
        }

        /// <summary>
        /// 开始运行，进入defaultState（int.MaxValue时为DefaultStateName；没有默认状态时不进入任何状态）
        /// </summary>
        public virtual void Run(IStateParam param = null, int defaultState = int.MaxValue)
        {
            IsRunning = true;
            // For example, with states 3 and then 7 added, Run() enters 3 and Run(null, 7) enters
            // 7.
            int state = defaultState == int.MaxValue ? DefaultStateName : defaultState;
            // IsRunning is set even when no state is entered.
            if (state != int.MaxValue) ChangeState(state, param);
        }

        public void ChangeToDefaultState(IStateParam param = null)
        {
            ChangeState(DefaultStateName, param);
        }

        /// <summary>
        /// 切换到状态；状态不存在时什么也不做。切换到当前状态时它会先退出再重新进入
        /// </summary>
        public virtual void ChangeState(int stateName, IStateParam param = null)
        {
            IState target = GetState(stateName);
            if (target == null)
            {
                DebugUtils.LogInColor("warning: state machine ", Name.ToString(), " has no state ", stateName.ToString());
                return;
            }
            IState previous = Current;
            var previousState = previous as FState;
            // The leave is deferred only when the previous state is an FState with IsDeinitLater
            // set and differs from the target; re-entering the same state always leaves first.
            bool isDeinitLater = previousState != null && previousState.IsDeinitLater && previous != target;
            if (previous != null)
            {
                // Updated even when re-entering: changing from 3 to 3 sets PreviousStateName to 3.
                PreviousStateName = previous.StateName;
                if (!isDeinitLater)
                {
                    previous.DeinitState();
                }
            }
            // Current is set before InitState, so code inside InitState already sees the target as
            // current and may call ChangeState again.
            Current = target;
            // The pending sub-state is read and cleared before InitState, so a nested ChangeState
            // started from InitState does not consume it.
            int subState = SubStateWillChange;
            IStateParam subParam = SubStateParam;
            SubStateWillChange = int.MaxValue;
            SubStateParam = null;
            var state = target as FState;
            // Targets that are not FState always count as valid.
            if (state == null || state.IsValid)
            {
                LastValidStateName = stateName;
            }
            target.InitState(param);
            if (isDeinitLater)
            {
                // With a deferred leave, the old state's DeinitState runs after the new state's
                // InitState, so both are active in between.
                previous.DeinitState();
            }
            // InitState may already have moved the machine on; the sub-state only applies if
            // the target is still current.
            if (subState != int.MaxValue && Current == target)
            {
                target.ChangeSubState(subState, subParam);
            }
            // If InitState started a nested change, that change raises its event first, and this
            // call then reports stateName afterwards.
            if (OnFSMChanged != null)
            {
                OnFSMChanged(this, stateName);
            }
        }

        /// <summary>
        /// 释放所有状态（不再让当前状态离开：退出时数据代理和容器已先释放）
        /// </summary>
        public virtual void Dispose()
        {
            IsRunning = false;
            Current = null;
            // Snapshot, then clear, so a state's Dispose cannot change the collection being
            // walked; a later ChangeState only logs a warning.
            var states = mStates.Values.ToArray();
            mStates.Clear();
            for (int i = 0; i < states.Length; i++)
            {
                states[i].Dispose();
            }
            OnFSMChanged = null;
            mNoticeManager = null;
        }

        public int Name { get; private set; }

        /// <summary>
        /// Set only by ChangeState and Dispose.
        /// </summary>
        public IState Current { get; private set; }

        /// <summary>
        /// 上一个状态的名称，int.MaxValue表示没有
        /// </summary>
        public int PreviousStateName { get; private set; }

        /// <summary>
        /// 最后进入的有效状态（FState.IsValid为真）的名称，int.MaxValue表示没有
        /// </summary>
        public int LastValidStateName { get; private set; }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Read and reset to int.MaxValue by the next ChangeState, whether or not the sub-state is
        /// then applied.
        /// </summary>
        public int SubStateWillChange { get; set; }

        public IStateParam SubStateParam { get; set; }

        public Action<IStateMachine, int> OnFSMChanged { get; set; }
    }
}
