using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到设置（签到设置表的一行）
    /// </summary>
    [Serializable]
    public struct SignInConfig
    {
        /// <summary>
        /// 二维码地址
        /// </summary>
        public string QrcodeUrl;
        /// <summary>
        /// 签到总天数
        /// </summary>
        public int TotalDay;
        /// <summary>
        /// 签到明细起始 ID
        /// </summary>
        public int StartId;
        /// <summary>
        /// 签到明细结束 ID
        /// </summary>
        public int EndId;
        /// <summary>
        /// 对话内容起始 ID
        /// </summary>
        public int ContentStartId;
        /// <summary>
        /// 对话内容结束 ID
        /// </summary>
        public int ContentEndId;
        /// <summary>
        /// 对话内容总数
        /// </summary>
        public int TotalContentCount;
    }
}
