namespace Jalnera.Game
{
    /// <summary>
    /// 支付渠道；以数字形式发给服务器（pay_channel）
    /// </summary>
    public enum PayChannel
    {
        /// <summary>
        /// 微信 App 支付
        /// </summary>
        WechatApp = 0,
        /// <summary>
        /// 支付宝 App 支付
        /// </summary>
        AliyApp = 1,
        /// <summary>
        /// 苹果内购
        /// </summary>
        ApplePay = 2,
    }
}
