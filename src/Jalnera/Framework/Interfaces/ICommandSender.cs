
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 可以收发通知和发送命令的对象。
    /// </summary>
    public interface ICommandSender
    {
    }
}
