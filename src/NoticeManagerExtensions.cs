/*
 * Extension methods that send, register and unregister notices and commands through one
 * NoticeManager instance, which the static field captures when the class is first used.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;


public static class NoticeManagerExtensions
{
    static NoticeManager noticeManager = Singletons<NoticeManager>.Instance;
    public static void Dispatch(this int noticeName, bool isAppoint = false)
    {
        // isAppoint routes the notice through IOCManager via SendByAppoint instead of the cached
        // manager.
        if (isAppoint)
        {
            noticeName.SendByAppoint();
        }
        else
        {
            noticeManager.SendNotice(noticeName);
        }
    }

    public static void AddNotice(this int noticeName, NoticeDelegate handler)
    {
        noticeManager.Register(noticeName, handler);
    }

    public static void RemoveNotice(this int noticeName, NoticeDelegate handler)
    {
        noticeManager.Unregister(noticeName, handler);
    }
    /// <summary>
    /// 发送默认通知
    /// </summary>
    public static void Send(this INotice target, int noticeName = int.MaxValue, bool isAppoint = false)
    {
        // The default int.MaxValue keeps the notice's current name, and any other value renames it
        // only when the names differ. For example, Send(5) on a notice named 3 renames it to 5
        // before sending.
        if (noticeName != int.MaxValue && target.Name != noticeName)
        {
            target.SetNoticeName(noticeName);
        }
        if (isAppoint)
        {
            noticeManager.SendNoticeIOC(ref target);
        }
        else
        {
            noticeManager.SendNotice(target);
        }
    }

    /// <summary>
    ///  发送默认命令
    /// </summary>
    public static void SendCommand(this ICommandParam target, int controller, int command, int subCommand = int.MaxValue)
    {
        // int.MaxValue leaves any sub-command already set on target unchanged.
        if (subCommand != int.MaxValue)
        {
            target.SetSubCommand(subCommand);
        }

        noticeManager.SendCommand(controller, command, target);
    }
}
