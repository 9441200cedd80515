/*
 * Extends ProfileNetParam with the ProfileProxy itself and the player's local data.
 * CreateFromProfile fetches the profile proxy; Init fills the base ids and both references, and
 * Dispose clears them.
 */
using Jalnera.Framework.Tools;

namespace Jalnera.Game {
    public class ProfileLocalUserParam : ProfileNetParam {

        public ProfileProxy Profile { get; private set; }

        public PlayerLocalDataInfo PlayerLocalData
        {
            get;
            set;
        }

        /// <summary>
        /// Declared with new, so it hides the base method rather than overriding it. Calling
        /// CreateFromProfile through ProfileNetParam gives a plain ProfileNetParam.
        /// </summary>
        public static new ProfileLocalUserParam CreateFromProfile()
        {
            ProfileLocalUserParam param = new ProfileLocalUserParam();
            ProfileProxy proxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            param.Init(ref proxy);
            return param;
        }

        public override void Dispose()
        {
            base.Dispose();
            Profile = null;
            PlayerLocalData = null;
        }

        /// <summary>
        /// The base call comes first, so UserID and ChildID are set before the extra references.
        /// </summary>
        public override void Init(ref ProfileProxy proxy)
        {
            base.Init(ref proxy);
            Profile = proxy;
            // Takes the PlayerInfo that PlayerLocalData holds at this moment.
            PlayerLocalData = Singletons<PlayerLocalData>.Instance.PlayerInfo;
        }
    }
}
