using Jalnera.AppointerIOC.Attributes;

namespace Jalnera.Game
{
    /// <summary>
    /// RegisterNotification 的触发时机（opportunity）：接收方收到通知本身
    /// </summary>
    public static class Include_Target_Type_For_Receiver
    {
        /// <summary>
        /// 通知发送之后触发
        /// </summary>
        public const int INCLUDE_NOTICE = NoticeTriggleMode.NOTICE_TRIGGLE_ONCE;
    }
}
