/*
 * Requests and reports the client lock-down time by sending this notice to the network
 * controller's game-time command. Sub-command 0 is a query and sub-command 1 carries residueTime
 * to set.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.Tools;

    public class ClientLockDownTimeNotice : Notice
    {
        public float residueTime;
        private ProfileProxy mProfile;

        public void GetTimeForClientLock()
        {
            SetSubCommand(0);
            Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_TIME, this);
            // After the query command, broadcasts the lock-client notice on its own, with no
            // payload.
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_BOOL_LOCK_CLIENT);
        }

        public void SetTimeForClientLock(float time)
        {
            residueTime = time;
            SetSubCommand(1);
            Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_TIME, this);
        }
    }
}
