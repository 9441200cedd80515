/*
 * Contract for a machine holding named states with one current state. A caller may set
 * SubStateWillChange and SubStateParam before ChangeState; StateMachine reads and clears both
 * during the change, then raises OnFSMChanged with the new name. int.MaxValue means none.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 状态机：持有一组状态，同一时间只有一个当前状态。
    /// </summary>
    public interface IStateMachine : IDispose
    {
        int Name { get; }

        IState Current { get; }

        /// <summary>
        /// 下一次ChangeState进入新状态后要切换的子状态，int.MaxValue表示不切换
        /// </summary>
        int SubStateWillChange { get; set; }

        IStateParam SubStateParam { get; set; }

        /// <summary>
        /// 状态改变后调用，参数为状态机和新状态名称
        /// </summary>
        System.Action<IStateMachine, int> OnFSMChanged { get; set; }

        /// <summary>
        /// 开始运行，进入defaultState，int.MaxValue表示默认状态
        /// </summary>
        void Run(IStateParam param = null, int defaultState = int.MaxValue);

        void ChangeState(int stateName, IStateParam param = null);
    }
}
