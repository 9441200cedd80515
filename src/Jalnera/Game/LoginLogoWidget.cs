/*
 * Plays a looping Spine logo animation while this widget is open, and drives the "UISystem" parts
 * agent from two places. When the login-logo-end notice arrives, it flags the agent to close. When
 * the widget closes, it flags the agent for release. Each path sets its flag first and then marks
 * the agent valid through its IVaildabel interface.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Spine.Unity;
using UnityEngine;
using Jalnera.AppointerIOC.IOC;
namespace Jalnera.Game
{
    public class LoginLogoWidget:UIWidget
    {
        #region   U3D CTRLS and FIELDS
        [SerializeField]
        SkeletonGraphic m_Logo;
        #endregion
        private IUIAgent mUIAgent;
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Track 0, looping. "animation" must match an animation name in the skeleton data, or
            // nothing plays.
            m_Logo.AnimationState.SetAnimation(0, "animation", true);

            // Registers CloseLogo for the notice named in its RegisterNotification attribute.
            // Without this call, the logo never reacts to the end notice.
            IOCManager.AddNotices(CloseLogo);
        }

        [RegisterNotification(Consts.NOTICE_LOGINLOGO_END)]
        private void CloseLogo(ref INotice param)
        {
            mUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("UISystem");
            mUIAgent.IsClose = true;
            IVaildabel vaild = mUIAgent;
            vaild.Vaild = true;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Fetches the agent again instead of trusting mUIAgent, because mUIAgent is set only
            // if CloseLogo has already run.
            mUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("UISystem");
            mUIAgent.WillRelease = true;
            IVaildabel vaild = mUIAgent;
            vaild.Vaild = true;
        }

    }
}
