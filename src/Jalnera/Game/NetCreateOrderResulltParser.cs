/*
 * Parses the create-order reply. When the reply has content, the server's user_order_id becomes
 * the purchaser's order ID and a follow-up notice is sent. The six listed purchase activity types
 * get an attend-activity request; any other type gets a receive-activity request. CheckResult then
 * broadcasts NetPaySubmitOrder with the success flag, including for an empty reply.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
namespace Jalnera.Game
{
    public class NetCreateOrderResulltParser : NetPayResultParser
    {
        protected override PayDataInfo GetTaskResult(ref JSONObject res)
        {
            PayDataInfo result = base.GetTaskResult(ref res);
            if (res.Count>0)
            {
                CreateOrderWithServerResult(ref result);
            }
            return result;
        }

        private void CreateOrderWithServerResult(ref PayDataInfo result)
        { 
            Purchaser purchaser = result.GetPurchaser();
            // Must come before AttendActivity, which reads purchaser.OrderId for the follow-up
            // request.
            purchaser.SetOrderID(result.user_order_id);
            AttendActivity(ref purchaser);
        }

        /// <summary>
        /// 参加活动
        /// </summary>
        private void AttendActivity(ref Purchaser purchaser)
        {
            var noticeContainer = Pooling<NetPayNotice>.From();
            int mAID = purchaser.ActivityID;
            // For example, an ActivityID equal to BuyEntranceFarmYard sends AttendActivity with
            // the order ID and that number as a string. An ID that matches none of the six cases
            // records PurchaseWillReceiveGift and sends ReceiveActivity instead.
            switch (mAID)
            {
                case (int)PurchaseActivityType.AttendActivityOne:
                case (int)PurchaseActivityType.BuyEntranceCiity:
                case (int)PurchaseActivityType.BuyEntranceFarmYard:
                case (int)PurchaseActivityType.BuyEntranceLogisticsCenter:
                case (int)PurchaseActivityType.BuyEntrancePorcelain:
                case (int)PurchaseActivityType.BuyEntranceSuperMarket:
                    {
                        //正式下发订单 
                        purchaser.CollectOrderCreatedData(AppStatisticsEvents.PurchaseWillAttendActivity);
                        noticeContainer.AttendActivity(purchaser.OrderId, mAID.ToString());
                    }
                    break;
                default:
                    {
                        //邮箱领取购买 
                        purchaser.CollectOrderCreatedData(AppStatisticsEvents.PurchaseWillReceiveGift);
                        noticeContainer.ReceiveActivity(purchaser.OrderId);
                    }
                    break;
            }
            // The pooled notice goes back to the pool after either branch.
            Pooling<NetPayNotice>.To(noticeContainer);
        }

        public override GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            var result = base.CheckResult(ref res, isSuccess);
            var payDataInfo = result as PayDataInfo;
            payDataInfo.NotifyNetResultNotice(payDataInfo.ProxyApp, AppNetCommandNames.NetPaySubmitOrder, isSuccess);
            return result;
        }
    }
}
