/*
 * Names the profile, English missions and application data proxies with their ids from Consts.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public static class ApplicationProxys
    {
        public const int Profile = Consts.PROXY_PROFILE;
        public const int EnMissions = Consts.PROXY_EN_MISSIONS;
        public const int ApplicatoinData = Consts.PROXY_APP;
    }
}
