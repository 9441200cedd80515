/*
 * Maps the SDK's word and sentence evaluation modes to int constants, so a report's EvalType can
 * be compared with them directly.
 */
using Jalnera.Applications.SDK;

namespace Jalnera.Game
{
    /// <summary>
    /// 口语评测报告的类型（IAssessmentReport.EvalType）
    /// </summary>
    public static class AssessmentType
    {
        public const int EVALTYPE_WORD = (int)EvalMode.Word;
        public const int EVALTYPE_SENTENCE = (int)EvalMode.Sentence;
    }
}
