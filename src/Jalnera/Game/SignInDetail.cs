using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 一天的签到内容（签到明细表的一行）
    /// </summary>
    [Serializable]
    public struct SignInDetail
    {
        /// <summary>
        /// 第几天
        /// </summary>
        public int Day;
        /// <summary>
        /// 奖励星星数
        /// </summary>
        public int StarCount;
        /// <summary>
        /// 卡片名称
        /// </summary>
        public string CardName;
        /// <summary>
        /// 中文标语
        /// </summary>
        public string SloganChinese;
        /// <summary>
        /// 英文标语
        /// </summary>
        public string SloganEnglish;
    }
}
