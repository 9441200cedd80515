/*
 * All four recording names hold the same string, so the name alone never separates start, stop or
 * the abnormal cases.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 录音消息的别名（与发出录音消息的 VarEnd&lt;INotice&gt;("Notice") 一致）
    /// </summary>
    public static class ApplicationCSharpMsgConst
    {
        public const string M_RECORDING_START = "Notice";
        public const string M_RECORDING_START_ABNORMAL = "Notice";
        public const string M_RECORDING_STOP = "Notice";
        public const string M_RECORDING_STOP_ABNORMAL = "Notice";
    }
}
