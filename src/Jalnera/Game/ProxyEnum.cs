/*
 * Enum values copy the profile and English-missions proxy constants from Consts.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public enum ProxyEnum
    {
        kProfile = Consts.PROXY_PROFILE,
        kMissionsEn = Consts.PROXY_EN_MISSIONS,
    }
}
