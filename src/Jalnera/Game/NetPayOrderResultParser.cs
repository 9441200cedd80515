/*
 * Parses the pay-order reply and keeps a non-empty reply as raw JSON in jsonResult. On success,
 * CheckResult passes that JSON to the application's purchaser for DoPayment, and then broadcasts
 * NetPayDoPayment with the success flag.
 */
using Jalnera.Applications;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class NetPayOrderResultParser : NetPayResultParser
    {
        protected override PayDataInfo GetTaskResult(ref JSONObject res)
        {
            PayDataInfo result = base.GetTaskResult(ref res);
            if (res.Count > 0)
            {
                result.jsonResult = res.ToString();
            }
            return result;
        }

        public override GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            var result = base.CheckResult(ref res, isSuccess);
            var payDataInfo = result as PayDataInfo;
            // A missing PayDataInfo is replaced by an empty one and treated as a failure. The
            // notification still goes out, but no payment starts.
            if (payDataInfo == null)
            {
                payDataInfo = new PayDataInfo();
                isSuccess = false;
            }
            if (isSuccess)
            {
                DebugUtils.Log(string.Format("PayOrder jsonResult message is {0}", payDataInfo.jsonResult));
                DebugUtils.Log(string.Format("PayOrder message is {0}", payDataInfo.ret_msg));
                ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(ApplicationProxys.ApplicatoinData).Purchaser.DoPayment(payDataInfo.jsonResult);
            }
            ///CAUTION 放到前面发送通知 会导致领助学金黑屏后还弹出购买提示窗口 因为这个时候 purchaser的id未初始化
            //发送网络返回结果通知
            payDataInfo.NotifyNetResultNotice(payDataInfo.ProxyApp, AppNetCommandNames.NetPayDoPayment, isSuccess);
            return payDataInfo;
        }
    }
}
