using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 一条签到记录（服务器签到记录列表的一项）
    /// </summary>
    [Serializable]
    public struct SignItem
    {
        public int ChildSignId;
        public int UserId;
        public int ChildId;
        public int WordId;
        /// <summary>
        /// 累计签到次数
        /// </summary>
        public int SignCount;
        /// <summary>
        /// 学习时长
        /// </summary>
        public int TimeLength;
        /// <summary>
        /// 是否当天的记录
        /// </summary>
        public int IsCurrent;
        /// <summary>
        /// 签到时间（秒级时间戳）
        /// </summary>
        public int AddTime;
        /// <summary>
        /// 格言 ID
        /// </summary>
        public int MottoId;
        /// <summary>
        /// 大于 0 时带有奖励
        /// </summary>
        public int IsReward;
        public int ImgId;
        /// <summary>
        /// 超过的用户百分比
        /// </summary>
        public int PerCount;
        /// <summary>
        /// 本次奖励（IsReward 大于 0 时才有）
        /// </summary>
        public Reward Reward;
    }
}
