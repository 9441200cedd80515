/*
 * Notice that carries invitee requests to the net controller. Each method stores its payload on
 * the notice first, then Call dispatches it with the matching sub-command.
 */
using Jalnera.Framework.Cores.Notices;
using System;

namespace Jalnera.Game
{
    public class CashBackProcessNotice : Notice
    {
        public int courseNum;
        public Action<JSONObject> action;

        public void GetInviteeInfo(Action<JSONObject> _action)
        {
            action = _action;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_GET_INVITEE_INFO);
        }

        public void SeedInviteeCourseProcess(int _courseNum)
        {
            courseNum = _courseNum;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_INVITEE_COURSE_PROCESS);
        }
    }
}
