using Jalnera.Framework.Tools;
using Jalnera.Applications.SDK;

namespace Jalnera.Game
{
    /// <summary>
    /// Tags analytics as an anonymous guest and loads the guest data into the profile.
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

            return result;
        }

        public ProfileProxy Profile { get; set; }

        public void Dispose()
        {

        }
    }
}
