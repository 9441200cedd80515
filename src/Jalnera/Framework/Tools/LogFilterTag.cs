/*
 * Names one negative integer id for Tester log calls.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 便于过滤的Tester日志id。
    /// </summary>
    public static class LogFilterTag
    {
        public const int OtherLog = -200;
    }
}
