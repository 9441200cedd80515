/*
 * Sends mail requests for a MailListNotice and routes their replies. Execute stores the notice's
 * callback and sends either the mail-list GET for the user or the claim-reward GET for one message
 * ID. ParseNetResut reads the request code back from the sender. A mail-list reply goes to the
 * stored callback, and a claim reply is only logged. The returned result is always null.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;

namespace Jalnera.Game {
    /// <summary>
    /// 邮件消息命令 
    /// ApplicationCommand
    /// </summary>
    public class NetMailMessageCommand : NetCommand
    {
        /// <summary>
        /// 获取消息
        /// </summary>
        public const int SUB_GET_MAIl_LIST = 0;
        /// <summary>
        /// 领取收件
        /// </summary>
        public const int SUB_GET_RECEIVE_MAIL = 1;
        /// <summary>
        /// Holds only one callback. Each Execute replaces it with the notice's Completion,
        /// including for a claim request.
        /// </summary>
        private Action<JSONObject> GetResultCompletion = null;
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            // Nothing is sent while no sender is set.
            if (mNetCommandSender == null)
            {
                return;
            }
            var profileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(ApplicationProxys.Profile);
            MailListNotice notice = param as MailListNotice;
            mCurrentSub = param.SubCommand;
            GetResultCompletion = notice.Completion;
            switch (mCurrentSub)
            {
                case SUB_GET_MAIl_LIST:
                    mNetCommandSender.AddFieldGET("user_id", profileProxy.UserId);
                    mNetCommandSender.Action = "v1/parents/getUserMessage";
                    break;
                case SUB_GET_RECEIVE_MAIL:
                    mNetCommandSender.AddFieldGET("en_message_id", notice.MessageID);
                    mNetCommandSender.Action = "v1/parents/acceptMessageReWard";
                    break;
            }
            mNetCommandSender.CheckAndSendRequest(mCurrentSub, null);
        }
        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            GameServerResult result = null;
            // On failure the callback is neither called nor cleared, so it stays until the next
            // Execute.
            if (isOk)
            {
                int requestCode = mNetCommandSender.GetNetTaskFromServerResult(ref res);
                switch (requestCode)
                {
                    case SUB_GET_MAIl_LIST:
                        if (GetResultCompletion != null)
                        {
                            GetResultCompletion(res);
                        }
                        // Cleared after one use, so a later mail-list reply without a new Execute
                        // calls nothing.
                        GetResultCompletion = null;
                        break;
                    case SUB_GET_RECEIVE_MAIL:
                        Debug.Log("领取邮件奖励");
                        break;
                }
            }
            return result;

        }

        public override int Name
        {
            get
            {
                return AppNetCommandNames.NetMessage;
            }
        }
        protected override int ResultName
        {
            get
            {
                return AppNetCommandNames.NetMessage;
            }
        }
    }
}
