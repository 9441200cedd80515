/*
 * Aliases ColorType.Error, so Tester adds the error prefix to these messages.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 按级别输出的Tester日志id，与ColorType的同名级别一致。
    /// </summary>
    public static class TestLogType
    {
        public const int Error = ColorType.Error;
    }
}
