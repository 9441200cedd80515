/*
 * Gives lowercase aliases equal to ColorType ids, so either name gets the same Tester handling.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 按级别输出的Tester日志id，与ColorType的同名级别一致。
    /// </summary>
    public static class EDebugColor
    {
        public const int log = ColorType.Log;
        public const int warning = ColorType.Warn;
        public const int error = ColorType.Error;
    }
}
