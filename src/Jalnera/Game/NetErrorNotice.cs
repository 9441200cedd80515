/*
 * Notice that reports a network error as an integer ErrorNoticeType.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    public class NetErrorNotice : Notice,INetErrorNotice
    {
        public int ErrorNoticeType { get; set; }
    }
}
