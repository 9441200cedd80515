using UnityEngine.Events;

namespace Jalnera.Statistic
{
    /// <summary>
    /// The event of a button to count: its name and parameter names, and the executer that sends
    /// it when InitEvent's handler is called.
    /// </summary>
    public interface IStatisticEventDataInfo
    {
        string EventName { get; }

        string[] ParamNames { get; }

        void SetEventItem(IStatisticEventExecuter item);

        void InitEvent(UnityAction method);
    }
}
