/*
 * Attaches itself once to a statistics event description. Commit records the info, registers this
 * object as its executer, and passes StatisticsHandler to InitEvent, which for a ClickDataInfo
 * becomes a button listener.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Statistic
{
    public class StatisticsButtonEventItem : IStatisticEventExecuter
    {
        public bool IsCommited { get; private set; }

        private IStatisticEventDataInfo mClickDataInfo;

        public void Commit(IStatisticEventDataInfo eventInfo)
        {
            // IsCommited makes every later Commit a no-op. A null info returns early and leaves
            // the item uncommitted.
            if (IsCommited || eventInfo == null) return;

            IsCommited = true;
            mClickDataInfo = eventInfo;
            mClickDataInfo.SetEventItem(this);
            mClickDataInfo?.InitEvent(StatisticsHandler);
        }

        /// <summary>
        /// Reads the event name and parameter names from the stored info each time the handler is
        /// invoked.
        /// </summary>
        private void StatisticsHandler()
        {
            var eventName = mClickDataInfo.EventName;
            var tdParamName = mClickDataInfo.ParamNames;
            int len = tdParamName.Length;
            for (int i = 0; i < len; i++)
            {
                var name = tdParamName[i];
            }
            
        }

        public void Dispose()
        {
            mClickDataInfo = null;
        }
    }
}
