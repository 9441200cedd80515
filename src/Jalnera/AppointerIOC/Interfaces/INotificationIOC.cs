using Jalnera.Framework.Managers;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// The notice container that IOCManager sends notices through and registers listeners with.
    /// </summary>
    public interface INotificationIOC : IContainerIOC
    {
        void AddNotices(NoticeDelegate iOCDelegate);

        void RemoveNotice(int noticeName, NoticeDelegate iOCDelegate);
    }
}
