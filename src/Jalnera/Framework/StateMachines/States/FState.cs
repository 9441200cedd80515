/*
 * Base class for states, each of which may own sub-states listed in SubStateInfos, with at most
 * one active at a time in SubState. Entering stores the parameter and marks the state active, and
 * IsUpdate reports that flag. Sub-states are found by StateName, share the owning machine, and the
 * active one is always left before another is entered. Notices and commands go through the
 * NoticeManager singleton, and the helpers do nothing once Dispose has cleared it.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.StateMachines.States
{
    /// <summary>
    /// 状态基类。InitState进入，DeinitState离开（同时离开当前子状态）；
    /// 子状态列在SubStateInfos中，用ChangeSubState切换。
    /// </summary>
    public class FState : IState, IUpdate
    {
        protected NoticeManager mNoticeManager;
        private IStateMachine mFSM;

        public FState(int name)
        {
            StateName = name;
            // Taken at construction; InitState fetches it again if Dispose has cleared it.
            mNoticeManager = Singletons<NoticeManager>.Instance;
        }

        public virtual void InitState(IStateParam param = null)
        {
            // Re-fetched so a state that was disposed and is entered again can still send notices.
            if (mNoticeManager == null)
            {
                mNoticeManager = Singletons<NoticeManager>.Instance;
            }
            StateParam = param;
            mIsStateActived = true;
        }

        public virtual void DeinitState()
        {
            if (SubState != null)
            {
                // SubState is cleared before the sub-state leaves, so code that calls back into
                // this state during that leave sees no active sub-state.
                var sub = SubState;
                SubState = null;
                sub.DeinitState();
            }
            // The parent marks itself inactive only after its sub-state has left.
            mIsStateActived = false;
            StateParam = null;
        }

        public virtual void Dispose()
        {
            var subs = SubStateInfos;
            if (subs != null)
            {
                for (int i = 0; i < subs.Length; i++)
                {
                    // Null entries and the state itself are skipped, so a state that lists itself
                    // as a sub-state is not disposed recursively.
                    if (subs[i] != null && subs[i] != this)
                    {
                        subs[i].Dispose();
                    }
                }
            }
            // DeinitState is not called; the active sub-state is simply dropped.
            SubState = null;
            mFSM = null;
            mNoticeManager = null;
        }

        /// <summary>
        /// 切换到子状态；名称不在SubStateInfos中时只离开当前子状态
        /// </summary>
        public virtual void ChangeSubState(int subStateName, IStateParam param = null)
        {
            IState target = null;
            var subs = SubStateInfos;
            if (subs != null)
            {
                for (int i = 0; i < subs.Length; i++)
                {
                    // The first match wins: if two sub-states are both named 2, the earlier one is
                    // used.
                    if (subs[i] != null && subs[i].StateName == subStateName)
                    {
                        target = subs[i];
                        break;
                    }
                }
            }
            // The active sub-state is left even when it is the target, so changing to the active
            // sub-state re-enters it.
            if (SubState != null)
            {
                var previous = SubState;
                SubState = null;
                previous.DeinitState();
            }
            if (target != null)
            {
                // Sub-states get the owner's machine, so their ChangeToState switches the outer
                // machine.
                target.FSM = FSM;
                SubState = target;
                target.InitState(param);
            }
        }

        /// <summary>
        /// 每帧更新，默认把更新交给当前子状态
        /// </summary>
        public virtual void UpdateState(int dTime)
        {
            // Sub-states are updated only through this call, so an override that skips base stops
            // them from updating.
            if (SubState != null)
            {
                SubState.UpdateState(dTime);
            }
        }

        /// <summary>
        /// 让所属状态机切换到另一个状态
        /// </summary>
        protected void ChangeToState(int stateName, IStateParam param = null)
        {
            // Does nothing before the state is added to a machine or after Dispose.
            if (FSM != null)
            {
                FSM.ChangeState(stateName, param);
            }
        }

        public void AddNotice(int name, NoticeDelegate handler)
        {
            // This and the other notice helpers do nothing while mNoticeManager is null, which is
            // after Dispose and until the next InitState.
            if (mNoticeManager != null)
            {
                mNoticeManager.Register(name, handler);
            }
        }

        public void RemoveNotice(int name, NoticeDelegate handler)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.Unregister(name, handler);
            }
        }

        public void SendNotice(int name)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendNotice(name);
            }
        }

        public void SendCommand(int controllerName, int commandName, ICommandParam param = null)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendCommand(controllerName, commandName, param);
            }
        }

        public T GetFSM<T>()
        {
            // Returns default(T) when the state has no machine or the machine is of another type.
            return mFSM is T ? (T)mFSM : default(T);
        }

        /// <summary>
        /// Empty IUpdate hooks; subclasses override the ones they need.
        /// </summary>
        public virtual void AddUpdate()
        {
        }

        public virtual void RemoveUpdate()
        {
        }

        public virtual void OnUpdate(int dTime)
        {
        }

        public virtual void OnLateUpdate()
        {
        }

        public virtual void OnFixedUpdate(int dTime)
        {
        }

        public virtual bool IsUpdate
        {
            // True between InitState and DeinitState.
            get { return mIsStateActived; }
        }

        public virtual bool IsFixedUpdate
        {
            get { return false; }
        }

        public virtual bool IsLateUpdate
        {
            get { return false; }
        }

        public int StateName { get; protected set; }

        public IStateMachine FSM
        {
            get { return mFSM; }
            set { mFSM = value; }
        }

        /// <summary>
        /// 进入状态时的参数
        /// </summary>
        public IStateParam StateParam { get; private set; }

        /// <summary>
        /// 状态机是否把它记为最后一个有效状态；过渡性的状态返回false
        /// </summary>
        public virtual bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// 为真时，状态机切换状态时在新状态InitState之后才让它DeinitState
        /// </summary>
        public bool IsDeinitLater { get; protected set; }

        /// <summary>
        /// 是否是当前状态
        /// </summary>
        protected bool mIsStateActived;

        /// <summary>
        /// Set only by ChangeSubState; cleared by DeinitState, by Dispose and by a change to an
        /// unknown sub-state name.
        /// </summary>
        public IState SubState { get; private set; }

        /// <summary>
        /// 该状态包含的子状态，默认没有
        /// </summary>
        public virtual IState[] SubStateInfos
        {
            // null means no sub-states, and ChangeSubState then only leaves the active one.
            get { return null; }
        }
    }
}
