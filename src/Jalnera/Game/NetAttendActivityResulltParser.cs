/*
 * Parses the server reply to the create-activity request sent under SUB_ATTEND_ACTIVITY. A
 * non-empty reply sends a receive-activity notice for the purchasing order ID. The purchaser's
 * PayOrder runs either way, and CheckResult then broadcasts NetPayAttendActivity with the success
 * flag.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class NetAttendActivityResulltParser : NetPayResultParser
    {
        protected override PayDataInfo GetTaskResult(ref JSONObject res)
        {
            PayDataInfo result = base.GetTaskResult(ref res); 
            if (res.Count>0)
            {
                WillReceiveActivityGift(ref result);
            }
            // Runs even for an empty reply, after any receive-activity notice has been sent.
            result.GetPurchaser().PayOrder();
            return result;
        }

        private void WillReceiveActivityGift(ref PayDataInfo  result)
        {
            var notice = Pooling<NetPayNotice>.From();
            string orderID = result.GetPurchasingOrderId();
            notice.ReceiveActivity(orderID);
            Pooling<NetPayNotice>.To(notice);
        }

        public override GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            var result = base.CheckResult(ref res, isSuccess);
            var payDataInfo = result as PayDataInfo;
            payDataInfo.NotifyNetResultNotice(payDataInfo.ProxyApp, AppNetCommandNames.NetPayAttendActivity, isSuccess);
            return result;
        }
    }

}
