/*
 * Subject keyed by int Name: Register and UnRegister keep its observers, and Notify passes a
 * notice on.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 主题：保存观察者并把通知分发给它们。
    /// </summary>
    public interface ISubject : IDispose
    {
        int Name { get; }

        void Notify(INotice body);

        void Register(IObserver observer);

        void UnRegister(IObserver observer);
    }
}
