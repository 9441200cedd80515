/*
 * Carries the sign-in count from a server result and passes it on as a notice whose value is this
 * object itself, read through ISignInCountValue.
 */
using System;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到天数（来自用户概况的 join_days）
    /// </summary>
    [Serializable]
    public class SignInDetailInfo : GameServerResult, ISignInCountValue
    {
        public int sign_count;

        public int SignInCount { get { return sign_count; } }

        /// <summary>
        /// 以带本信息（ISignInCountValue）的通知 notifyNoticeName 告知代理的观察者
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            // The int.MaxValue default means no notice name was given, so nothing is sent unless
            // the caller names one.
            if (proxy == null || notifyNoticeName == int.MaxValue)
            {
                return;
            }
            // The notice comes from Pooling.From and is passed to Pooling.To right after Notify
            // returns, so observers should read SignInCount inside their handler rather than keep
            // the notice.
            CommonValueNotice<ISignInCountValue> notice = Pooling<CommonValueNotice<ISignInCountValue>>.From();
            notice.SetNoticeName(notifyNoticeName);
            notice.SetValue(this);
            proxy.Notify(notice);
            Pooling<CommonValueNotice<ISignInCountValue>>.To(notice);
        }
    }
}
