using Jalnera.Framework.Tools;
using Jalnera.Applications.SDK;

namespace Jalnera.Game
{
    /// <summary>
    /// Tags analytics as an anonymous guest, loads the guest data into the profile and tells the
    /// profile's observers (notice 421).
    /// </summary>
    public class GuestUserResultParser : INetResultParser
    {

        public GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            GameServerResult result = GameServerResult.CreateFromObject<GuestDataInfo>(res);
            GuestDataInfo guestInfo = result as GuestDataInfo;
            if (guestInfo != null)
            {
                ITalkingDataSDK tdSDK = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
                tdSDK.SetAccount("guest");
                tdSDK.SetAccountName("游客");
                tdSDK.SetAccountType(AcountType.Anonymous);

                ProfileProxy proxy = Profile;
                guestInfo.UpdateData(ref proxy, int.MaxValue);
            }

            // 421: the profile's observers (LoginCheckProcess, NetIOC) read the guest data from it.
            result.NotifyNetResultNotice(Profile, Consts.PROXY_NOTICE_GET_GUEST_INFO, isSuccess);
            return result;
        }

        public ProfileProxy Profile { get; set; }

        public void Dispose()
        {

        }
    }
}
