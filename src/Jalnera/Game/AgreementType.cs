namespace Jalnera.Game
{
    /// <summary>
    /// Agreementt类型
    /// “User” 服务协议, “Privacy” 隐私协议, “Service” 用户授权服务协议
    /// </summary>
    public enum AgreementType
    {
        /// <summary>
        /// Service agreement.
        /// </summary>
        User,
        /// <summary>
        /// Privacy agreement.
        /// </summary>
        Privacy,
        /// <summary>
        /// User-authorised service agreement.
        /// </summary>
        Service,
    }
}
