using System;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 白天/夜晚的时间段（资源文件）：本地时间在 [dayStartHour, nightStartHour) 内为白天
    /// </summary>
    public class DayNightConfig : ScriptableObject
    {
        [Range(0, 23)]
        public int dayStartHour = 7;
        [Range(0, 23)]
        public int nightStartHour = 20;

        /// <summary>
        /// 当前时段：1 为白天，0 为夜晚
        /// </summary>
        public int GetHourTimeState()
        {
            int hour = DateTime.Now.Hour;
            return hour >= dayStartHour && hour < nightStartHour ? 1 : 0;
        }
    }
}
