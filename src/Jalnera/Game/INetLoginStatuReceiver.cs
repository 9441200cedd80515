/*
 * Objects that receive login status through the settable LoginedStatuReceiver flag.
 */
namespace Jalnera.Game
{
    public interface INetLoginStatuReceiver
    {
        /// <summary>
        /// 登陆状态设置
        /// </summary>
        bool LoginedStatuReceiver { get; set; }
    }
}
