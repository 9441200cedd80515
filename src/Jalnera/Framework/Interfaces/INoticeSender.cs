namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 通知发送者的标记，接收方用INotice.CheckSender按引用比较。
    /// </summary>
    public interface INoticeSender
    {
    }
}
