namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 队列执行单元：Commit开始执行，完成后调用QueueNext，由OnNextUnit把队列推进到下一个单元。
    /// </summary>
    public interface IQueueExecuter : IDispose
    {
        void Commit();

        void QueueNext();

        /// <summary>
        /// 单元包含的执行项数量
        /// </summary>
        int QueueSize { get; }

        /// <summary>
        /// 执行单元时调用的方法
        /// </summary>
        System.Action ActionUnit { get; set; }

        /// <summary>
        /// 执行单元时调用的方法及其参数
        /// </summary>
        MethodElement MethodUnit { get; set; }

        QueueNextUnit OnNextUnit { get; set; }

        QueueUnitCompleted OnUnitCompleted { get; set; }

        QueueUnitExecuted OnUnitExecuted { get; set; }
    }
}
