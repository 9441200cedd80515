/*
 * Application-level proxy registered under Consts.PROXY_APP; it exposes one binder name and owns a
 * single Purchaser created with the proxy.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Observer.Datas;
namespace Jalnera.Game
{
    /// <summary>
    /// 代理
    /// 应用程序层
    /// 存放网络等多层数据使用
    /// </summary>
    public class ProxyApplicatoin : Proxy, IBinderNames
    {
        public string[] BinderNames { get; } = new string[]
        {
            "DisconnectInAppStart",
        };

        public Purchaser Purchaser { get; } = new Purchaser();

        public ProxyApplicatoin() : base(Consts.PROXY_APP)
        {
            
        }
    }
}
