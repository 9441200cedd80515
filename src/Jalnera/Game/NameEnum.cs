/*
 * Gives the app and mission state-machine component names local aliases taken from ComponentNames.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 实体组件名（取 ComponentNames 中同义的名字）
    /// </summary>
    public static class NameEnum
    {
        public const string APP_FSM = ComponentNames.APP_FSM;
        public const string MISSION_FSM = ComponentNames.MISSION_FSM;
    }
}
