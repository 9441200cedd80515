/*
 * Holds the credentials gathered for a login request, which NetLoginInfoComponent.LoginByNormal
 * copies from; Clean resets the flags and every text field except password.
 */
namespace Jalnera.Game
{
    public class NetLoginInfo
    {
        // 自动登录&合法性验证 - 用户手机号 
        public bool isAutoLogin = false;
        public bool isWechatLogin = false;
        /// <summary>
        /// Used in place of cellPhone when isAutoLogin is set.
        /// </summary>
        public string cellPhoneForAutoLogin;
        public string cellPhone;
        public string password = "YOUR_DEFAULT_PASSWORD";
        public string msgCode;
        public string wechatCode;
        public void Clean()
        {
            isAutoLogin = false;
            isWechatLogin = false;
            cellPhoneForAutoLogin = string.Empty;
            cellPhone = string.Empty;
            msgCode = string.Empty;
            wechatCode = string.Empty;
        }
    }
}
