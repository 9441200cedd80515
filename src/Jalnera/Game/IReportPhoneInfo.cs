using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 评估报告数据音素级别的信息
    /// 因为英文单词在儿歌和评估的时候，一个单词对应多个phone，读到的时候也需要知道是否mismatch,故有这个类。
    /// </summary>
    public interface IReportPhoneInfo : IPoolItem, IDispose
    {
        /// <summary>
        /// 每个音素
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// 每个音素的准确度
        /// </summary>
        float PronAccuracy { get; set; }

        /// <summary>
        /// 音素级别的mismatch标记。
        /// </summary>
        bool Mismatch { get; set; }

        /// <summary>
        /// 回归初始化基本状态
        /// </summary>
        void Init();
    }
}
