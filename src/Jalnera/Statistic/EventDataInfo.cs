/*
 * Serializable base for one statistics event. It exposes the configured event name and parameter
 * names, holds the executer attached through SetEventItem, and releases all of them in Dispose.
 * InitEvent is empty here; ClickDataInfo overrides it to hook up a button.
 */
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Statistic
{
    [System.Serializable]
    public class EventDataInfo : IStatisticEventDataInfo,IDispose
    {
        public string[] ParamNames => tdParamName;
        public string EventName => tdEventName;

        public IStatisticEventExecuter EventItem {get; private set;}

        public string tdEventName;
        public string[] tdParamName;

        public virtual void InitEvent(UnityAction method)
        {
        }

        public virtual void Dispose()
        {
            // The parameter names and the executer are reclaimed before the name and the EventItem
            // reference are cleared.
            Utils.Reclaim(ref tdParamName, true, false);
            Utils.Reclaim(EventItem);

            tdEventName = string.Empty;

            EventItem = null;
        }

        public void SetEventItem(IStatisticEventExecuter item)
        {
            EventItem = item;
        }
    }
}
