/*
 * Base widget that, in Init, caches the profile data proxy and the PlayerLocalData singleton in
 * protected fields, which subclasses can use once base.Init has run.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    public class GameUIWidget : UIWidget
    {
        protected ProfileProxy mProfileProxy;
        protected PlayerLocalData mLocalData;
        protected override void Init()
        {
            base.Init();
            mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            mLocalData = Singletons<PlayerLocalData>.Instance;
        }
    }
}
