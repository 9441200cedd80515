namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 数据代理：以Name保存在DataManager中，数据变化时通知观察者。
    /// </summary>
    public interface IProxy : ISubject
    {
    }
}
