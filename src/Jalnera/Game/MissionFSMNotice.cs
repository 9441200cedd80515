/*
 * Requests a mission state-machine change by sending NOTICE_CHANGE_FSM_STATE with the target state
 * as its int value and an optional IStateParam. By default the instance then goes back to the
 * pool.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;

    public class MissionFSMNotice : CommonValueNotice<int>
    {
        public IStateParam FSMStateParam;

        public void ChangeFSMState(int state, IStateParam param = null, bool isRelease = true)
        {
            FSMStateParam = param;
            Call(Consts.NOTICE_CHANGE_FSM_STATE, state);
            // Pass isRelease as false to keep the instance after the call. Revert clears
            // FSMStateParam so a pooled instance drops it.
            if (isRelease)
            {
                Pooling<MissionFSMNotice>.To(this);
            }
        }

        public override void Revert()
        {
            base.Revert();
            FSMStateParam = null;
        }
    }
}
