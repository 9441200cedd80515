namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 通知：以int名称分发给NoticeManager中登记的处理方法。
    /// </summary>
    public interface INotice
    {
        /// <summary>
        /// 通知名称，int.MaxValue表示未命名
        /// </summary>
        int Name { get; }

        /// <summary>
        /// 子命令，-1表示无
        /// </summary>
        int SubCommand { get; }

        void SetNoticeName(int value);

        INotice SetSubCommand(int value);

        /// <summary>
        /// 发送者
        /// </summary>
        INoticeSender NoticeSender { get; set; }

        /// <summary>
        /// 是否已经接受到通知，在订阅者分发通知的时候内部使用
        /// </summary>
        bool IsRecivedNotice { get; set; }
    }
}
