using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 语音解析器：把口语评测结果解析进评测报告（单词模式或句子模式）
    /// </summary>
    public interface IVoiceParseUnit : IDispose
    {
        /// <summary>
        /// 待解析的评测结果
        /// </summary>
        IOralServerResult NeedParseVoice { get; set; }

        void Init();

        /// <summary>
        /// 按 wordData（当前单词或句子）解析，返回是否解析成功
        /// </summary>
        bool ParseVoice(ref IAssessmentReport assessmentReport, ref string wordData);

        void Reset();

        /// <summary>
        /// 全部记为不匹配
        /// </summary>
        void SetAutoAllMismatch();

        /// <summary>
        /// 无评测结果时自动填入报告
        /// </summary>
        void SetAutoData(ref IAssessmentReport assessmentReport);
    }
}
