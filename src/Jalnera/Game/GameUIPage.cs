/*
 * Base page for game screens. Init fetches the profile data proxy and the PlayerLocalData
 * singleton for subclasses, and Purge clears both again and resets IsOpen to false. OpenMessageBox
 * shows plain text through UIUtils, with this page as owner and no callbacks.
 */
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class GameUIPage : UIPage
    {
        public bool IsOpen { get; protected set; }

        protected ProfileProxy mProfileProxy;
        protected PlayerLocalData mLocalData;

        protected override void Init()
        {
            base.Init();
            mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            mLocalData = Singletons<PlayerLocalData>.Instance;
        }
		
        protected override void Purge()
        {
            base.Purge();
            mProfileProxy = null;
            mLocalData = null;
            IsOpen = false;
        }

		/// <summary>
        /// 打开消息窗
        /// </summary>
        protected void OpenMessageBox(string content)
        {
			UIUtils.OpenMessageBox(this, content, null, null, false);
        }
    }
}
