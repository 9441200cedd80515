/*
 * Names the log ids that all testers share. Tester.Output compares an id with Trace, Warn and
 * Error to add a stack trace or a prefix.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// Tester的通用日志id，所有测试者共用；Error与Warn的消息以error:/warning:输出，Trace附带调用栈。
    /// </summary>
    public static class ColorType
    {
        public const int Log = -1;
        public const int Dubug = -2;
        public const int Trace = -3;
        public const int Warn = -4;
        public const int Error = -5;
    }
}
