/*
 * Names two negative integer ids for Tester log calls about checks.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 检查项的Tester日志id：离线处理与服务器停机的检查。
    /// </summary>
    public static class CheckingContents
    {
        public const int Offline = -100;
        public const int StopServer = -101;
    }
}
