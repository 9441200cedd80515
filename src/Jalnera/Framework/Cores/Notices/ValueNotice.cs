/*
 * Base for value-carrying notices, with static helpers that borrow a pooled CommonValueNotice<V>
 * for a single exchange.
 */
using System;
using UnityEngine;

namespace Jalnera.Framework.Cores.Notices
{
    using Interfaces;
    using ObjectPool;
    using Tools;

    public class ValueNotice : Notice
    {
        public static V GetValueFromNotice<V>(int noticeName)
        {
            CommonValueNotice<V> valueNotice = Pooling<CommonValueNotice<V>>.From();
            // Sends an empty notice by name and reads Value back once Call returns, so the result
            // is whatever a handler wrote into it during that send.
            valueNotice.Call(noticeName);
            V result = valueNotice.Value;
            Pooling<CommonValueNotice<V>>.To(valueNotice);
            return result;
        }

        public static void Notify<V>(IObserver observer, V value, CommonValueNotice<V> notice = null)
        {
            if (observer == null)
            {
                DebugUtils.LogInColor("error: observer is null when notify from ValueNotice static method");
                return;
            }
            // Only a notice borrowed here goes back to the pool; a caller-supplied one stays owned
            // by the caller.
            var toPool = notice == null;
            if (notice == null)
            {
                notice = Pooling<CommonValueNotice<V>>.From();
            }
            notice.Value = value;
            // The notice is delivered straight to the one observer, not through NoticeManager.
            observer.Notify(notice);
            if (toPool)
            {
                Pooling<CommonValueNotice<V>>.To(notice);
            }
        }
    }
}
