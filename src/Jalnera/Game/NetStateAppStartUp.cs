/*
 * Handles lost connectivity during app start-up. A disconnect notice sets a retry flag and writes
 * a localized message into the app proxy's "DisconnectInAppStart" binder. TryFixNetError acts only
 * after such a disconnect: it shows a retry text, then checks reachability on a timer. Once
 * online, it shows success, clears the text on a later timer and commits one queued request,
 * falling back to the base behaviour when the queue was empty.
 */
namespace Jalnera.Game
{
    using System;

    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;

    public class NetStateAppStartUp : NetStateCustomized
    {
        private bool mShouldTriggerReconnect = false;

        protected override void DisconnectHandler(INetErrorNotice obj)
        {
            mShouldTriggerReconnect = true;

            UpdateDisconnectPrompt($"disconnect_in_app_start".ToLocalsLanguage());
        }

        private void UpdateDisconnectPrompt(string content)
        {
            ProxyApplicatoin proxy = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(Consts.PROXY_APP);
            // Without the app proxy, the prompt is not updated.
            if (proxy == null)
                return;

            ApplicationExtensions.ChangeDataByBinderName(proxy, "DisconnectInAppStart", content);
        }

        public override void TryFixNetError()
        {
            if (!mShouldTriggerReconnect)
                return;

            UpdateDisconnectPrompt("connect_retry".ToLocalsLanguage());

            new FramesTimer(.5f, 1).Start(Reconnecting);
        }

        void Reconnecting()
        {
            if (NetDistributer.Instance.IsNetConnected)
            {
                // The flag is cleared only once the network is reachable. If it is still down, the
                // disconnect text returns and a later TryFixNetError can retry.
                mShouldTriggerReconnect = false;
                new FramesTimer(.5f, 1).Start(Reconnected);
            }
            else
                UpdateDisconnectPrompt("disconnect_in_app_start".ToLocalsLanguage());
        }

        void Reconnected()
        {
            new FramesTimer(.3f, 1).Start(ClearPrompt);
            UpdateDisconnectPrompt("retry_success".ToLocalsLanguage());

            // Commit sends one queued request; the rest follow as their replies arrive, since each
            // handled reply commits the next.
            bool isHasRequest = NetDistributer.Instance.Commit();

            Singletons<Tester>.Instance.Log(ColorType.Error, isHasRequest, "log: Request is resend,");
            Singletons<Tester>.Instance.Log(ColorType.Error, !isHasRequest, "error: Request resend failed,");

            #region Retry Resend
            if (!isHasRequest)
                base.TryFixNetError();
            #endregion
        }

        void ClearPrompt()
        {
            UpdateDisconnectPrompt(String.Empty);
        }
    }
}
