namespace Jalnera.Game
{
    /// <summary>
    /// 订单类型，与 PayChannel 的数值一一对应
    /// </summary>
    public enum EPurchaseOrderType
    {
        Wechat = PayChannel.WechatApp,
        Alipay = PayChannel.AliyApp,
        /// <summary>
        /// 苹果内购：支付时需附带票据
        /// </summary>
        IOS = PayChannel.ApplePay,
    }
}
