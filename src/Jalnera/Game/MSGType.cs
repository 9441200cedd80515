namespace Jalnera.Game
{
    /// <summary>
    /// 短信验证码的用途；其名字原样作为 code_type 发给服务器
    /// </summary>
    public enum MSGType
    {
        /// <summary>
        /// 登录/注册
        /// </summary>
        LOGIN_REGISTER,
    }
}
