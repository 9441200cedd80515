/*
 * Maps network command ids and pay-related notice ids from Consts to names used by the app. Each
 * value is a const copy of its Consts constant, so callers need only this class.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 网络命令名与支付结果的代理通知名
    /// </summary>
    public static class AppNetCommandNames
    {
        public const int NetSend = Consts.COMMAND_NET_SEND;
        public const int NetTime = Consts.COMMAND_NET_GAME_TIME;
        public const int NetPay = Consts.COMMAND_NET_PAY;
        /// <summary>
        /// 家长中心：学习报告
        /// </summary>
        public const int NetLessons = Consts.COMMAND_NET_PARENT_COMMAND;
        /// <summary>
        /// 上传分享的录音
        /// </summary>
        public const int NetShareVoice = Consts.COMMAND_NET_UPLOAD_COMMAND;
        /// <summary>
        /// 邮箱消息
        /// </summary>
        public const int NetMessage = Consts.COMMAND_NET_MAIL_LIST_COMMAND;

        /// <summary>
        /// 支付命令的结果通知
        /// </summary>
        public const int NetPayResult = Consts.NOTICE_NET_PAY;
        /// <summary>
        /// These four pay notice ids are taken one to one from the PROXY_NOTICE_PAY_ constants in
        /// Consts.
        /// </summary>
        public const int NetPaySubmitOrder = Consts.PROXY_NOTICE_PAY_CREATE_ORDER;
        public const int NetPayAttendActivity = Consts.PROXY_NOTICE_PAY_ATTEND_ACTIVITY;
        public const int NetPayReceiveGift = Consts.PROXY_NOTICE_PAY_GIFT_RECEIVED;
        public const int NetPayDoPayment = Consts.PROXY_NOTICE_PAY_ORDER_CHECKED;
    }
}
