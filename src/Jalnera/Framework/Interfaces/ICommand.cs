/*
 * Declares a command identified by an int Name. InitCommand hands it a controller and Execute
 * takes an ICommandParam; through IUpdate and IDispose it is also updated and released.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 命令：登记在控制器下，按名称接收SendCommand。
    /// </summary>
    public interface ICommand : IUpdate, IDispose
    {
        int Name { get; }

        /// <summary>
        /// 为真时控制器保留它但不登记到ControllerManager
        /// </summary>
        bool IsIgnoreInController { get; }

        void InitCommand(IController controller);

        void DeinitCommand();

        IController GetController();

        void Execute(ICommandParam param);
    }
}
