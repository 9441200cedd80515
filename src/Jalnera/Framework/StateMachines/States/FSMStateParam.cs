/*
 * Poolable state parameter holding an int name and a state machine reference; Revert changes
 * neither field.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines.States;

namespace Jalnera.Framework.StateMachines.States
{
    public class FSMStateParam : IStateParam, IPoolItem
    {
        public int name;
        public IStateMachine FSM;

        public void Revert()
        {
        }
    }
}
