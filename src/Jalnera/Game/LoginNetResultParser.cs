/*
 * Turns a login reply into profile state: on success it builds a UserDataInfo from
 * "client_user_info", stores the access and refresh tokens with NetDistributer, fills in the two
 * ids and pushes the data into the profile with the logged-in notice. It returns a result only
 * when Profile is set and the call succeeded; a null return lets NetCommonCommand fall back to its
 * default parser for object replies.
 */
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class LoginNetResultParser : INetResultParser
    {
        public ProfileProxy Profile { get; set; }

        public GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            GameServerResult result = null;

            JSONObject user = res["user_info"];
            JSONObject client_user = res["client_user_info"];


            // These checks log only when a user object is present but lacks the field; an absent
            // "client_user_info" or "user_info" is not logged.
            Singletons<Tester>.Instance.Log(CheckingContents.Offline, client_user != null && !client_user.HasField("user_id"), "error: Server resullt do not contains 'user_id' filed.");
            Singletons<Tester>.Instance.Log(CheckingContents.Offline, client_user != null && !client_user.HasField("account_id"), "error: Server resullt do not contains 'account_id' filed.");

            Singletons<Tester>.Instance.Log(CheckingContents.Offline, user != null && !user.HasField("user_id"), "error: Server resullt do not contains 'user_id' filed.");

            ProfileProxy profile = Profile;
            if (profile != null)
            {
                UserDataInfo userInfo = GameServerResult.CreateFromObject<UserDataInfo>(client_user);

                if (isSuccess)
                {
                    string accessToken = res["access_token"].str;
                    string refreshToken = res["refresh_token"].str;

                    Singletons<NetDistributer>.Instance.SetToken(accessToken, refreshToken);

                    // The ids come from two different objects, each read as an int and kept as
                    // text, so an account_id of 57 becomes "57".
                    userInfo.account_id = client_user.GetIntValue("account_id").ToString();
                    userInfo.user_id = user.GetIntValue("user_id").ToString();
                    userInfo.UpdateData(ref profile, Consts.PROXY_NOTICE_LOGINED);

                    result = userInfo;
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
