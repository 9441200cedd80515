using System.Collections.Generic;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 评估报告单词(字)级别数据
    /// </summary>
    public interface IReportWord : IPoolItem, IDispose
    {
        /// <summary>
        /// 评测的单词标记。
        /// <para>0：完全错误(相当于吞音),准确度小于20分</para>
        /// <para>1：有发音或部分正确,准确度在20-40之间</para>
        /// <para>2：发音正确,准确度在60-80之间</para>
        /// <para>3: 发音标准,准确度大于或等于80></para>
        /// </summary>
        int MatchTag { get; set; }


        /// <summary>
        /// 声学准确度(分数)
        /// </summary>
        float PronAccuracy { get; set; }

        /// <summary>
        /// 流利度
        /// </summary>
        float PronFluency { get; set; }

        /// <summary>
        /// 包含的字符
        /// </summary>
        string Content { get; set; }

        /// <summary>
        /// 包含的音素的信息
        /// </summary>
        List<ReportPhoneInfo> PhoneInfos { get; set; }

        /// <summary>
        /// 单词(字)级别的mismatch
        /// </summary>
        bool Mismatch { get; set; }

        /// <summary>
        /// 回归初始化基本状态
        /// </summary>
        void Init();
    }
}
