/*
 * Parses the order-query reply and keeps a non-empty reply as a raw JSON string in result.
 * CheckResult hands that string to the purchaser's WeChat callback when the order type is 0, and
 * to the Alipay callback otherwise.
 */
using Jalnera.Framework.ObjectPool;
namespace Jalnera.Game
{
    public class NetLookupOrderResultParser : NetPayResultParser
    {
        protected override PayDataInfo GetTaskResult(ref JSONObject res)
        {
            PayDataInfo result = base.GetTaskResult(ref res);
            if (res.Count > 0)
            {
                result.result = res.ToString();
            }
            return result;
        }

        public override GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            var result =base.CheckResult(ref res, isSuccess);
            var payDataInfo = result as PayDataInfo;
            var purchaser = payDataInfo.GetPurchaser();
            if (payDataInfo.GetPurchasingOrderType() == 0) {
                purchaser.OnWechatCompletionCallback(payDataInfo.result);
            }else {
                purchaser.OnAlipayCompletionCallback(payDataInfo.result);
            }
            return result;
        }
    }
}
