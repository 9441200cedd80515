namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 主题分发给所有观察者的多播委托。
    /// </summary>
    public delegate void ObserverNotify(INotice body);
}
