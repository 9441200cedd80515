/*
 * Forwards a generic GET or POST described by an INetSendNotice to the NetDistributer. It passes
 * through the notice's action, parameters, callbacks and IsSend flag.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Applications;

namespace Jalnera.Game
{
    /// <summary>
    /// 对外提供的网络post/get请求
    /// </summary>
    public class NetSendCommand : Command
    {
        public const int SUB_SEND_GET = 0x00;
        public const int SUB_SEND_POST = 0x01;

        private NetDistributer mNetDistribute;
        protected override void Purge()
        {
            base.Purge();
            mNetDistribute = null;
        }
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            INetSendNotice netSendNotice = param as INetSendNotice;
            // Notices of another type, or notices without an Action, are dropped silently.
            if (netSendNotice == null ||
                string.IsNullOrEmpty(netSendNotice.Action))
            {
                return;
            }
            if (mNetDistribute == null)
            {
                // Cached lazily. Purge clears it, so the next Execute fetches the singleton again.
                mNetDistribute = Singletons<NetDistributer>.Instance;
            }
            // Other sub codes send nothing.
            switch(param.SubCommand)
            {
                case SUB_SEND_GET:
                    // Copied to a local because a property cannot be passed as a ref argument; the
                    // same holds for the POST form below.
                    KeyValueList<string, string> getParam = netSendNotice.GETParam;
                    mNetDistribute.SendGET(netSendNotice.Action, ref getParam, netSendNotice.OnSuccess, netSendNotice.OnFailed,netSendNotice.IsSend);
                    break;
                case SUB_SEND_POST:
                    UnityEngine.WWWForm postParam = netSendNotice.POSTParam;
                    mNetDistribute.SendPOST(netSendNotice.Action, ref postParam, netSendNotice.OnSuccess, netSendNotice.OnFailed, netSendNotice.IsSend);
                    break;
            }
        }
        public override int Name
        {
            get
            {
                return AppNetCommandNames.NetSend;
            }
        }
    }
}
