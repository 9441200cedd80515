/*
 * Integer aliases for the profile, module-data and English-missions proxy constants. EN_MISSIONS
 * and EnMissions hold the same value.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public static class ProxyNames
    {
        public const int PROFILE_PROXY = Consts.PROXY_PROFILE;
        public const int MODULES_PROXY = Consts.PROXY_MODULES_DATA;
        public const int EN_MISSIONS = Consts.PROXY_EN_MISSIONS;
        public const int EnMissions = Consts.PROXY_EN_MISSIONS;
    }
}
