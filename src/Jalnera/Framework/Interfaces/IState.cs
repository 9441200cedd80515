/*
 * StateMachine sets FSM in AddState. In ChangeState it calls DeinitState on the old state and
 * InitState on the new one, then applies any pending sub-state through ChangeSubState.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 状态机的状态：以StateName区分，进入时InitState，离开时DeinitState，可带子状态。
    /// </summary>
    public interface IState : IDispose
    {
        int StateName { get; }

        /// <summary>
        /// 所属状态机，加入状态机时设置
        /// </summary>
        IStateMachine FSM { get; set; }

        void InitState(IStateParam param = null);

        void DeinitState();

        void ChangeSubState(int subStateName, IStateParam param = null);

        /// <summary>
        /// 状态为当前状态时，由驱动状态机的一方每帧调用
        /// </summary>
        void UpdateState(int dTime);
    }
}
