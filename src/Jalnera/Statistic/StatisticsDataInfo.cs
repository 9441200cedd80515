/*
 * At Start, sends each serialized ClickDataInfo through one pooled notice so that a listener on
 * NOTICE_GET_TALKING_DATA_BUTTON can bind its button. OnDestroy reclaims the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Statistic
{
    public class StatisticsDataInfo : MonoBehaviour
    {
        [SerializeField]
        List<ClickDataInfo> m_ListStatistics;

        private void Start()
        {
            CommonValueNotice<ClickDataInfo> notice = Pooling<CommonValueNotice<ClickDataInfo>>.From();

            int len = m_ListStatistics.Count;
            for (int i = 0; i < len; i++)
            {
                var click = m_ListStatistics[i];
                // One notice object is reused, with its value replaced before each Send, so
                // listeners must use the value during the call. The notice goes back to the pool
                // after the loop.
                notice.SetValue(click);
                notice.Send(Consts.NOTICE_GET_TALKING_DATA_BUTTON);
            }

            Pooling<CommonValueNotice<ClickDataInfo>>.To(notice);
        }

        private void OnDestroy()
        {
            Utils.Reclaim(ref m_ListStatistics, true, true);
        }
    }


}
