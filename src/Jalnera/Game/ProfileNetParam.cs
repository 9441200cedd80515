/*
 * Captures the current user and child ids from the profile proxy so they can be passed as an
 * IProfileNetParam. Init copies the ids at call time, so later changes to the profile don't reach
 * an existing instance.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game {
    public class ProfileNetParam : IProfileNetParam {

        public string UserID { get; set; }
        public string ChildID { get; set; }

        public static ProfileNetParam CreateFromProfile()
        {
            ProfileNetParam param = new ProfileNetParam();
            ProfileProxy proxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            param.Init(ref proxy);
            return param;
        }

        /// <summary>
        /// Empty here; ProfileLocalUserParam overrides it to clear its own references.
        /// </summary>
        public virtual void Dispose()
        {
            //Do nothing
        }

        /// <summary>
        /// proxy is taken by ref but never reassigned; a null proxy throws on the first property
        /// read.
        /// </summary>
        public virtual void Init(ref ProfileProxy proxy)
        {
            UserID = proxy.UserId;
            ChildID = proxy.ChildID;
        }
    }
}
