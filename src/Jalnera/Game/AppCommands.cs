/*
 * Gives the app network controller id and the resource-version command from Consts shorter names.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 应用命令：NetSend 为收发网络请求的网络控制器，DoneNewResVersions 为其上的资源版本命令
    /// </summary>
    public static class AppCommands
    {
        public const int NetSend = ControllerType.App;
        public const int DoneNewResVersions = Consts.COMMAND_RES_VERSION;
    }
}
