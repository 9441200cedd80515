using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 发给网络命令的通知
    /// </summary>
    public interface INetNotice : INotice
    {
    }
}
