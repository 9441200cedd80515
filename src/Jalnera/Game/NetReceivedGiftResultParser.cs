/*
 * Parses the receive-gift reply. A non-empty result string marks the purchaser as a first payer,
 * PayOrder then runs in every case, and CheckResult broadcasts NetPayReceiveGift with the success
 * flag.
 */
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class NetReceivedGiftResultParser : NetPayResultParser
    {
        protected override PayDataInfo GetTaskResult(ref JSONObject res)
        {
            var result = base.GetTaskResult(ref res);
            if (res.Count>0)
            {
                result.result = res.GetStringValue("result");
            }else {
                // An empty reply sets result to empty, so no first-pay mark is made.
                result.result = string.Empty;
            }
            var payDataInfo = result;
            CheckReceivedGift(ref payDataInfo);
            return payDataInfo;
        }

        private void CheckReceivedGift(ref PayDataInfo payDataInfo)
        {
            Purchaser purchaser = payDataInfo.GetPurchaser();
            if (!string.IsNullOrEmpty(payDataInfo.result))
            {
                //标记该玩家已经是首充用户
                purchaser.SetToFirstPay();
            }
            // Runs whether or not the first-pay mark was set.
            purchaser.PayOrder();
        }

        public override GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            var result = base.CheckResult(ref res, isSuccess);
            var payDataInfo = result as PayDataInfo;
            payDataInfo.NotifyNetResultNotice(payDataInfo.ProxyApp, AppNetCommandNames.NetPayReceiveGift, isSuccess);
            return result;
        }
    }
}
