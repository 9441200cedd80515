using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// One day's card in the sign-in slider. Day is 1-based and is used as an index into the page
    /// data as Day - 1.
    /// </summary>
    public sealed class SignInData : ISlideData
    {
        /// <summary>
        /// 插图
        /// </summary>
        public Sprite Picture { get; set;}
        /// <summary>
        /// 第几天
        /// </summary>
        public int Day { get; set;}
        /// <summary>
        /// 是否为当前
        /// </summary>
        public bool IsCurrent { get; set;}
        /// <summary>
        /// 该天是否签到
        /// </summary>
        public bool IsSignedDay { get; set;}
        /// <summary>
        /// 是否送礼物
        /// </summary>
        public bool HasGift { get; set;}
        /// <summary>
        /// 该天获得的星级
        /// </summary>
        public int StarCount { get; set;}
        /// <summary>
        /// 每日励志语录
        /// </summary>
        public string Slogan { get; set;}
    }
}
