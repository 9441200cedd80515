/*
 * Sits in every NetResultParserMapper under task id int.MaxValue; it parses the reply as a plain
 * GameServerResult and, for a failed reply with one of three ret codes, notifies the profile with
 * the login-failed notice.
 */
using UnityEngine;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using DG.Tweening;
using Jalnera.Applications.SDK;
using Jalnera.Applications;
using Jalnera.Framework.Cores;
using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class NetErrorParser : INetResultParser
    {
        public const int RETCODE_NO_REGISTER_USER = 4009;
        public const int RETCODE_MSG_CODE_NOT_MATCH = 4011;
        public const int RETCODE_QRCODE_NOT_MATCH = 4022;


        public ProfileProxy Profile { get; set; }

        public NetErrorParser()
        {
            // The profile is fetched once, at construction.
            Profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
        }

        public GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            GameServerResult result = GameServerResult.CreateFromObject<GameServerResult>(res);

            if (!isSuccess && result != null)
            {
                // ret_code is cast to int; any other code, and every successful reply, returns the
                // result without a notice.
                switch ((int)result.ret_code)
                {
                    case RETCODE_NO_REGISTER_USER:
                    case RETCODE_MSG_CODE_NOT_MATCH: //验证码错误   
                    case RETCODE_QRCODE_NOT_MATCH:
                        result.NotifyNetResultNotice(Profile, Consts.PROXY_NOTICE_LOGIN_FAIOLED, false);
                        break;
                    default:
                        break;
                }

            }

            return result;
        }


        public void Dispose()
        {
            Profile = null;
        }
    }

}
