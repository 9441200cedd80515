using Jalnera.Framework.Managers;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 可以收发通知和发送命令的对象。
    /// </summary>
    public interface ICommandSender
    {
        void SendCommand(int controllerName, int commandName, ICommandParam param = null);

        void AddNotice(int name, NoticeDelegate handler);

        void RemoveNotice(int name, NoticeDelegate handler);

        void SendNotice(INotice param);

        void SendNotice(int name);
    }
}
