using Jalnera.Framework.Managers;

namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// Carries a listener to the notice container; Commit adds it when IsRegister is set and
    /// removes it otherwise.
    /// </summary>
    public interface INoticeDelegateHolder
    {
        NoticeDelegate NoticeMethod { get; set; }

        int NoticeName { get; set; }

        bool IsRegister { get; set; }

        void Commit();
    }
}
