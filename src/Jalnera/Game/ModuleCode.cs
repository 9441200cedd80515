/*
 * Gives shorter aliases for the profile and missions data proxy names.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public static class ModuleCode
    {
        public const int Profile = Consts.PROXY_PROFILE;
        public const int Missions = Consts.PROXY_EN_MISSIONS;
    }
}
