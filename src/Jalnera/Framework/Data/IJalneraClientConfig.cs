namespace Jalnera.Framework.Data
{
    /// <summary>
    /// 客户端配置。
    /// </summary>
    public interface IJalneraClientConfig
    {
    }
}
