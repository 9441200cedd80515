using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 个人中心网络参数
    /// </summary>
    public interface IProfileNetParam : IUserIDValue, IChildIDValue, IDispose
    {
        /// <summary>
        /// 初始化参数:此方法会把最初的数据源整理为 POST 结构，并计算签名等操作
        /// </summary>
        void Init(ref ProfileProxy proxy);
    }

}
