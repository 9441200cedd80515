/*
 * Holds the state of one purchase while it passes between the server and a payment SDK. Init
 * resets the item, the order id and the channel. The page then sets the item, the channel and the
 * order id. PayOrder asks the server to pay, DoPayment hands the returned parameters to the chosen
 * SDK, and every SDK return leads to an order lookup. The lookup results come back through the two
 * completion callbacks.
 */
using System.Collections.Generic;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 购买流程：确认页设置商品与支付渠道 → 创建订单（服务器返回订单号）→ 参加活动或领取奖励 →
    /// 支付订单（服务器返回支付参数）→ 交给微信或支付宝 SDK → SDK 返回后向服务器查询订单，
    /// 由服务器的查询结果决定是否已支付，并以通知 426（微信）或 427（支付宝）告知应用代理的观察者。
    /// 本类自己从不认定支付成功。
    /// </summary>
    public class Purchaser
    {
        /// <summary>
        /// Replaced by Init and SetStoreInfo. Num, ActivityID and the analytics event all read from
        /// it.
        /// </summary>
        private StoreItem mStore;
        private PayChannel mOrderType = PayChannel.WechatApp;
        private string mOrderId = string.Empty;
        /// <summary>
        /// Only SetToFirstPay changes this flag, and Init does not reset it, so it stays true for
        /// later purchases made with the same object.
        /// </summary>
        private bool mIsFirstPay;

        /// <summary>
        /// 所购课时数
        /// </summary>
        public int Num { get { return mStore.Num; } }

        /// <summary>
        /// 所购商品参加的活动类型
        /// </summary>
        public int ActivityID { get { return mStore.ActivityId; } }

        /// <summary>
        /// 服务器订单号
        /// </summary>
        public string OrderId { get { return mOrderId; } }

        /// <summary>
        /// 支付渠道
        /// </summary>
        public PayChannel OrderType { get { return mOrderType; } }

        /// <summary>
        /// 服务器已确认该玩家为首充用户
        /// </summary>
        public bool IsFirstPay { get { return mIsFirstPay; } }

        /// <summary>
        /// 开始一次新的购买：清除上一次的商品与订单，渠道回到第一个可用的渠道
        /// </summary>
        public void Init()
        {
            mStore = new StoreItem();
            mOrderId = string.Empty;
            // WeChat is chosen when it is usable or when Alipay is not; Alipay is chosen only when
            // it alone is usable. Example: Android without the WeChat app but with the native SDK
            // gives AliyApp, and an editor with neither gives WechatApp.
            mOrderType = IsWechatPayValid() || !IsAliyPayValid() ? PayChannel.WechatApp : PayChannel.AliyApp;
        }

        public bool IsWechatPayValid()
        {
            // Desktop and editor platforms never report WeChat as usable, and no SDK is queried on
            // them.
            if (!IsMobilePlatform())
            {
                return false;
            }
            var sdk = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
            return sdk != null && sdk.IsAppInstalled();
        }

        public bool IsAliyPayValid()
        {
            // Alipay is offered only on Android, and only when the native SDK is registered.
            return Application.platform == RuntimePlatform.Android && Singletons<SDKManager>.Instance.GetSDK<INativeSDK>() != null;
        }

        public bool IsApplePayValid()
        {
            // This depends only on the platform; no SDK is checked.
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        /// <summary>
        /// 有可选的支付渠道时才显示支付方式信息
        /// </summary>
        public bool IsVisiblePayInfo()
        {
            return IsWechatPayValid() || IsAliyPayValid();
        }

        public void SetOrderType(PayChannel channel)
        {
            mOrderType = channel;
        }

        public void SetStoreInfo(ref StoreItem store)
        {
            mStore = store;
        }

        public void SetOrderID(string orderId)
        {
            // A null id becomes empty, so the later pay and lookup calls always get a non-null id.
            mOrderId = orderId ?? string.Empty;
        }

        public void SetToFirstPay()
        {
            mIsFirstPay = true;
        }

        /// <summary>
        /// 记录订单创建的统计事件
        /// </summary>
        public void CollectOrderCreatedData(string eventId)
        {
            var sdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
            // Without the analytics SDK the event is dropped without any error.
            if (sdk == null)
            {
                return;
            }
            var param = new Dictionary<string, object>();
            param.Add("store_id", mStore.StoreId);
            param.Add("activity_type", mStore.ActivityId);
            param.Add("num", mStore.Num);
            param.Add("pay_channel", (int)mOrderType);
            sdk.OnEvent(eventId, param);
        }

        /// <summary>
        /// 向服务器支付当前订单；服务器返回的支付参数由 DoPayment 交给支付 SDK
        /// </summary>
        public void PayOrder()
        {
            // The pooled notice is used only for this send and returned at once. The payment
            // parameters arrive later and must be passed to DoPayment.
            var notice = Pooling<NetPayNotice>.From();
            notice.PayStoreOrder(mOrderId, mOrderType);
            Pooling<NetPayNotice>.To(notice);
        }

        /// <summary>
        /// 把服务器返回的支付参数交给所选渠道的 SDK；SDK 返回后向服务器查询订单
        /// </summary>
        public void DoPayment(string payParams)
        {
            // A channel whose SDK is missing, or any other channel value, falls through to the
            // direct lookup below.
            switch (mOrderType)
            {
                case PayChannel.WechatApp:
                    var wechat = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
                    if (wechat != null)
                    {
                        // The return skips the direct lookup, so the order is looked up only once,
                        // when the SDK calls back.
                        wechat.SendPayRequest(payParams, OnPayReturned);
                        return;
                    }
                    break;
                case PayChannel.AliyApp:
                    var native = Singletons<SDKManager>.Instance.GetSDK<INativeSDK>();
                    if (native != null)
                    {
                        native.SendAlipayRequest(payParams, OnPayReturned);
                        return;
                    }
                    break;
            }
            // Without an SDK nothing was paid, but the order is still looked up so the page gets
            // the server's answer.
            OnPayReturned(string.Empty);
        }

        /// <summary>
        /// The SDK's own answer is only logged; the paid state is what the server reports.
        /// </summary>
        private void OnPayReturned(string sdkResult)
        {
            // The lookup uses mOrderId and mOrderType as they are when the SDK returns, so they
            // must not change while a payment is pending.
            Debug.Log(string.Format("Payment returned from the SDK: {0}", sdkResult));
            var notice = Pooling<NetPayNotice>.From();
            notice.LookupStoreOrder(mOrderId, mOrderType);
            Pooling<NetPayNotice>.To(notice);
        }

        /// <summary>
        /// 服务器查询到的微信订单结果（含 errcode）
        /// </summary>
        public void OnWechatCompletionCallback(string result)
        {
            NotifyPayResult(Consts.PROXY_NOTICE_PAYED_WECHAT, result);
        }

        /// <summary>
        /// 服务器查询到的支付宝订单结果（含 resultStatus）
        /// </summary>
        public void OnAlipayCompletionCallback(string result)
        {
            NotifyPayResult(Consts.PROXY_NOTICE_PAYED_ALIY, result);
        }

        private void NotifyPayResult(int noticeName, string result)
        {
            // Both channels share this path and differ only in the notice name. A null result is
            // sent as empty, and the notice goes back to the pool after Notify.
            var notice = Pooling<CommonValueNotice<string>>.From();
            notice.SetNoticeName(noticeName);
            notice.SetValue(result ?? string.Empty);
            ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(ApplicationProxys.ApplicatoinData).Notify(notice);
            Pooling<CommonValueNotice<string>>.To(notice);
        }

        private static bool IsMobilePlatform()
        {
            return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
}
