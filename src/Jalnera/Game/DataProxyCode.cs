/*
 * Proxy ids for the profile and English mission proxies, with the same values as the Consts
 * entries.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public enum DataProxyCode
    {
        PROFILE_PROXY = Consts.PROXY_PROFILE,
        EN_MISSIONS_PROXY = Consts.PROXY_EN_MISSIONS,
    }
}
