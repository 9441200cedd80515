/*
 * Holds a payment server reply and reads the current purchase through the application proxy, which
 * is looked up again on every access, so order details come from the proxy's Purchaser rather than
 * from fields on this object.
 */
using System;

namespace Jalnera.Game
{
    /// <summary>
    /// 支付相关请求的服务器返回；当前购买由应用代理上的 Purchaser 持有
    /// </summary>
    [Serializable]
    public class PayDataInfo : GameServerResult
    {
        /// <summary>
        /// 服务器订单号（创建订单时返回）
        /// </summary>
        public string user_order_id;

        /// <summary>
        /// 支付参数原文（支付订单时返回，交给支付 SDK）
        /// </summary>
        [NonSerialized]
        public string jsonResult;

        /// <summary>
        /// 应用代理：支付结果通知发给它的观察者
        /// </summary>
        public ProxyApplicatoin ProxyApp
        {
            get { return ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(ApplicationProxys.ApplicatoinData); }
        }

        public Purchaser GetPurchaser()
        {
            return ProxyApp.Purchaser;
        }

        /// <summary>
        /// Reads the id from the same Purchaser that GetPurchaser returns, not from user_order_id
        /// on this reply.
        /// </summary>
        public string GetPurchasingOrderId()
        {
            return GetPurchaser().OrderId;
        }

        /// <summary>
        /// 当前订单的类型（PayChannel 的数值，0 为微信）
        /// </summary>
        public int GetPurchasingOrderType()
        {
            return (int)GetPurchaser().OrderType;
        }
    }
}
