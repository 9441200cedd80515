/*
 * Controller contract keyed by int Name. Active takes a parameter, Deactive takes none, and
 * RegisterCommand attaches commands with an optional ignore flag.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 控制器：以Name登记到ControllerManager，激活时才执行其命令。
    /// </summary>
    public interface IController : IUpdate, IDispose, INoticeSender
    {
        int Name { get; }

        bool IsActived { get; }

        void Active(object param);

        void Deactive();

        bool CheckCommandForActive(int commandName);

        void RegisterCommand(ICommand command, bool isIgnore = false);
    }
}
