/*
 * Base for server-request commands. Each subclass fills the shared NetGameCommandSender in
 * Execute; the sender calls OnSuccess or OnFailed, which both go through SendResult: the
 * subclass's ParseNetResut builds a result, the task id is read from the reply (falling back to
 * mCurrentSub), a NetResultNotice is published under the notice id from
 * WillSendNoticesWhenRecived, and the sender's cache entry for that reply is removed.
 */
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public abstract class NetCommand : Command
    {
        /// <summary>
        /// 网络控制器上的命令：游戏数据（NetGameCommand）与孩子信息（NetChildCommand）
        /// </summary>
        public const int NET_COMMAND_SERVER_ADD_PROTOCOL_HANDLER = Consts.COMMAND_NET_GAME_DATA;
        public const int NET_COMMAND_HTTP_REQUEST = Consts.COMMAND_NET_CHILD;

        protected NetGameCommandSender mNetCommandSender;

        /// <summary>
        /// int.MaxValue means no sub-command; Execute resets it so a value left from the previous
        /// request is not used as the fallback task id.
        /// </summary>
        protected int mCurrentSub = int.MaxValue;

        private KeyValueList<int, int> mListeningNotices;

        protected abstract GameServerResult ParseNetResut(bool isOk, JSONObject res);

        protected abstract int ResultName { get; }

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);

            // The sender is created once and kept across repeated InitCommand calls; after Purge
            // sets it to null, the next InitCommand makes a new one.
            if (mNetCommandSender == null)
            {
                mListeningNotices = new KeyValueList<int, int>();
                mNetCommandSender = new NetGameCommandSender(OnSuccess, OnFailed);
            }
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            mCurrentSub = int.MaxValue;
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mListeningNotices, true, false);
            if (mNetCommandSender != null)
            {
                mNetCommandSender.Clean();
            }
            mNetCommandSender = null;
        }

        protected void OnSuccess(JSONObject obj)
        {
            SendResult(true, obj);
        }

        protected void OnFailed(JSONObject obj)
        {
            SendResult(false, obj);
        }

        /// <summary>
        /// Subclasses can override this to pick a notice per task id; by default every reply goes
        /// out under ResultName.
        /// </summary>
        protected virtual int WillSendNoticesWhenRecived(int netTaskID)
        {
            return ResultName;
        }

        private void SendResult(bool isOk, JSONObject obj)
        {
            // Replies carrying tokens are logged only as a short message, not in full.
            bool hasToken = obj.HasField("access_token") || obj.HasField("refresh_token");
            Singletons<Tester>.Instance.Log(CheckingContents.StopServer, hasToken ? "server result with token received" : obj.ToString());

            GameServerResult result = ParseNetResut(isOk, obj);

            int netTaskID = mNetCommandSender.GetNetTaskFromServerResult(ref obj);
            // -1 and int.MaxValue count as no task id in the reply.
            if (netTaskID == -1 || netTaskID == int.MaxValue)
            {
                Singletons<Tester>.Instance.Log(CheckingContents.Offline, "error: net task id is invalid");
                netTaskID = mCurrentSub;
            }


            "SetNetResult".Var(netTaskID).Var(isOk).Var(result).Var(WillSendNoticesWhenRecived(netTaskID)).VarEnd<INetResultNotice>("NetResultNotice", null, false);
            // The cache entry (keyed by the request's receive id) is removed only after the result notice is dispatched.
            mNetCommandSender.RemoveNetTaskCache(Singletons<NetDistributer>.Instance.GetReciveIDByResult(ref obj));
        }
    }
}
