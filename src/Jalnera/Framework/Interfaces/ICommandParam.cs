/*
 * Notice that addresses a command: ControllerName and CommandName select the receiver, and each
 * has a setter.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 命令参数：携带接收的控制器名称与命令名称的通知。
    /// </summary>
    public interface ICommandParam : INotice
    {
        int ControllerName { get; }

        int CommandName { get; }

        void SetControllerName(int value);

        void SetCommandName(int value);
    }
}
