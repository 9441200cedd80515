using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 语音解析器：把口语评测结果解析进评测报告（单词模式或句子模式）
    /// </summary>
    public interface IVoiceParseUnit : IDispose
    {
    }
}
