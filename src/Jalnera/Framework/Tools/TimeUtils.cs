/*
 * Converts Unity's frame times from seconds to whole milliseconds and reads the hour and minute of
 * the local clock.
 */
namespace Jalnera.Framework.Tools
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 时间工具，帧间隔以毫秒计。
    /// </summary>
    public static class TimeUtils
    {
        /// <summary>
        /// 本帧间隔，毫秒
        /// </summary>
        public static int FrameDeltaTime()
        {
            // The cast truncates toward zero; for example, 0.0166 s becomes 16 ms.
            return (int)(Time.deltaTime * CoreConsts.ONE_SECOEND);
        }

        /// <summary>
        /// 物理帧间隔，毫秒
        /// </summary>
        public static int FixedDeltaTime()
        {
            return (int)(Time.fixedDeltaTime * CoreConsts.ONE_SECOEND);
        }

        public static int CurrentSystemTimeInHour
        {
            // The hour is local time, from 0 to 23.
            get { return DateTime.Now.Hour; }
        }

        public static int CurrentSystemTimeInMinute
        {
            get { return DateTime.Now.Minute; }
        }
    }
}
