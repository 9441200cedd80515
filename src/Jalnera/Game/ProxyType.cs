/*
 * Integer aliases for the profile and English-missions proxy constants. ProxyEnMissions and
 * EnMissions are equal.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public static class ProxyType
    {
        public const int ProxyProfie = Consts.PROXY_PROFILE;
        public const int ProxyEnMissions = Consts.PROXY_EN_MISSIONS;
        public const int EnMissions = Consts.PROXY_EN_MISSIONS;
    }
}
