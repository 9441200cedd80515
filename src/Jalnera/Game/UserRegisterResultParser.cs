/*
 * After a successful registration, notifies the profile and sends "LoginByComponentInfo" with the
 * shared NetLoginInfo that Execute filled with the phone and message code.
 */
using Jalnera.Applications;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class UserRegisterResultParser : INetResultParser
    {
        public ProfileProxy Profile { get; set; }

        public NetLoginInfo LoginInfo { get; set; }

        public GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            if (isSuccess)
            {
                ProfileProxy profile = Profile;
                if (profile != null)
                {
                    profile.Notify(Consts.PROXY_NOTICE_USER_REGISTERED);
                }

                "LoginByComponentInfo".Var(LoginInfo).VarEnd<INotice>("Notice", null, false);
            }

            // Always returns null, so NetCommonCommand hands object replies on to its default
            // parser.
            return null;
        }

        public void Dispose()
        {
            Profile = null;
            LoginInfo = null;
        }
    }
}
