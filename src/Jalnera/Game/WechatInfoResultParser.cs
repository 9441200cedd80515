/*
 * Parses WeChat info as UserDataInfo; when a successful reply carries a cellphone, it stores it in
 * the profile and starts an automatic login through the shared NetLoginInfo. The WeChat-info
 * notice is sent for failed replies too.
 */
using Jalnera.Framework.Cores;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine.Events;
using UnityEngine;

namespace Jalnera.Game
{
    public class WechatInfoResultParser : INetResultParser
    {
        public ProfileProxy Profile { get; set; }

        public NetLoginInfo LoginInfo { get; set; }

        public GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            GameServerResult result = GameServerResult.CreateFromObject<UserDataInfo>(res);
            if (isSuccess)
            {
                string cellPhone = (result as UserDataInfo).cellphone;

                // LoginInfo holds the WeChat and message codes only if Execute was asked to log in
                // afterwards; otherwise it keeps earlier contents.
                if (!string.IsNullOrEmpty(cellPhone))
                {
                    Profile.CellPhone = cellPhone;
                    if (LoginInfo != null)
                    {
                        // The phone is copied into both login fields and auto-login is flagged
                        // before the login request is sent.
                        LoginInfo.isAutoLogin = true;
                        LoginInfo.cellPhone = cellPhone;
                        LoginInfo.cellPhoneForAutoLogin = cellPhone;
                        "LoginByComponentInfo".Var(LoginInfo).VarEnd<INotice>("Notice", null, false);
                    }
                }
            }

            result.NotifyNetResultNotice(Profile, Consts.PROXY_NOTICE_WECHAT_INFO_GET, isSuccess);

            return result;
        }

        public void Dispose()
        {
            Profile = null;
            LoginInfo = null;
        }


    }
}
