/*
 * Gives login modes as enum members whose values equal NetLoginInfoComponent's login-type
 * constants, so casting a member gives the loginType value.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 网络登录的方式（NetLoginInfoComponent.loginType）
    /// </summary>
    public enum LoginInfoType
    {
        LIT_NORMAL = NetLoginInfoComponent.LOGIN_TYPE_NORMAL,
        LIT_ACCESSTOKEN = NetLoginInfoComponent.LOGIN_TYPE_ACCESS_TOKEN,
        /// <summary>
        /// 以令牌自动登录，直接取孩子信息
        /// </summary>
        LIT_USERINFO = NetLoginInfoComponent.LOGIN_TYPE_AUTO_BY_ACCESS_TOKEN,
    }
}
