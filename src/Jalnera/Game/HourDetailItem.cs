using System;

namespace Jalnera.Game
{
    /// <summary>
    /// One record of an hour reward. Type 3 marks points; GetHourTime is a string as received.
    /// </summary>
    [Serializable]
    public struct HourDetailItem
    {
        /// <summary>
        /// 领取时间
        /// </summary>
        public string GetHourTime;

        /// <summary>
        /// 奖励数量
        /// </summary>
        public int Num;

        /// <summary>
        /// 类型: 3为积分
        /// </summary>
        public int Type;

        /// <summary>
        /// 课程名称
        /// </summary>
        public string CourseInfo;
    }
}
