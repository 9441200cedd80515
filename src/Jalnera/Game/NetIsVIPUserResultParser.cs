/*
 * Parses the is-payer reply without calling the base parser. A boolean reply sets the profile's
 * VIP flag, notifies SubscriptionStateChanged and yields null. Any other reply yields an empty
 * PayDataInfo.
 */
using Jalnera.Applications;

namespace Jalnera.Game
{
    public class NetIsVIPUserResultParser : NetPayResultParser
    {
        protected override PayDataInfo GetTaskResult(ref JSONObject res)
        {
            PayDataInfo result = null;
            if (res.IsBool)
            {
                var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(ApplicationProxys.Profile);
                profile.IsVipPlayer = res.b;
                profile.Notify((int)ApplicationNotices.SubscriptionStateChanged);
            }
            else
            {
                result = new PayDataInfo();
            }
            return result;
        }
    }
}
