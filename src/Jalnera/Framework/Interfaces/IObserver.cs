/*
 * Receiver contract whose Notify takes an optional notice, null by default.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 观察者：登记到ISubject后接收它的通知。
    /// </summary>
    public interface IObserver
    {
        void Notify(INotice body = null);
    }
}
