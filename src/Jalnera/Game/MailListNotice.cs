/*
 * Notice that asks the NetMessage command for the mail list or to claim one mail's reward. The
 * command reads Completion and MessageID from this notice, so each send sets its field before the
 * Call.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Applications;
using System;
using Jalnera.Game;

namespace Jalnera.Game
{
    public class MailListNotice : Notice
    {
        public Action<JSONObject> Completion = null;
        public string MessageID;
        public void SendGetMailList(Action<JSONObject> completion)
        {
            this.Completion = completion;
            //对接服务器访问邮箱
            Call(AppCommands.NetSend, AppNetCommandNames.NetMessage, NetMailMessageCommand.SUB_GET_MAIl_LIST);
        }
        public void SendReceiveMail(string id)
        {
            this.MessageID = id;
            Call(AppCommands.NetSend, AppNetCommandNames.NetMessage, NetMailMessageCommand.SUB_GET_RECEIVE_MAIL);
        }
    }
}
