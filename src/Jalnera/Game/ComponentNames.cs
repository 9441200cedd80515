/*
 * Names under which the app and mission state machine components are registered.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 实体组件名
    /// </summary>
    public static class ComponentNames
    {
        public const string APP_FSM = "appFSM";
        public const string MISSION_FSM = "missionFSM";
    }
}
