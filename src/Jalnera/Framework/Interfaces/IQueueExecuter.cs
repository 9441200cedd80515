/*
 * One unit of a queue: Commit starts it, QueueNext reports that it finished, and the OnNextUnit
 * and OnUnitCompleted callbacks let the owner react.
 */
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

        QueueNextUnit OnNextUnit { get; set; }

        QueueUnitCompleted OnUnitCompleted { get; set; }
    }
}
