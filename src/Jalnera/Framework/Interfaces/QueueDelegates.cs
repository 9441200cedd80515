/*
 * Three callback signatures, each receiving the IQueueExecuter unit concerned.
 */
namespace Jalnera.Framework.Interfaces
{
    public delegate void QueueNextUnit(IQueueExecuter param);

    public delegate void QueueUnitCompleted(IQueueExecuter param);

    public delegate void QueueUnitExecuted(IQueueExecuter param);
}
