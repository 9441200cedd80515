/*
 * Registry of state machines keyed by their Name. Registering a machine under a name already in
 * use replaces the old entry without disposing it, and Dispose empties the registry and then
 * disposes every machine.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// 状态机管理：以状态机的Name保存状态机。
    /// </summary>
    public class StateMachineManager : Singletons<StateMachineManager>
    {
        private readonly KeyValueList<int, IStateMachine> mStateMachines = new KeyValueList<int, IStateMachine>();

        /// <summary>
        /// 已有同名状态机时替换
        /// </summary>
        public void Register(IStateMachine stateMachine)
        {
            if (stateMachine != null)
            {
                mStateMachines.Put(stateMachine.Name, stateMachine);
            }
        }

        public void Unregister(int name)
        {
            // Removes only the entry; the machine itself is not disposed.
            mStateMachines.Remove(name);
        }

        public T GetStateMachine<T>(int name) where T : IStateMachine
        {
            IStateMachine result = mStateMachines.GetValue(name);
            // Returns default(T) when the name is absent or the machine is of another type.
            return result is T ? (T)result : default(T);
        }

        /// <summary>
        /// 释放所有状态机
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Snapshot, then clear, so a machine whose Dispose calls Unregister cannot change the
            // list during the loop.
            var machines = mStateMachines.Values.ToArray();
            mStateMachines.Clear();
            for (int i = 0; i < machines.Length; i++)
            {
                machines[i].Dispose();
            }
        }
    }
}
