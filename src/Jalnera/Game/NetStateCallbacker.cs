/*
 * Default listener for network error notices. Notify stores the notice name as NetStatu and calls
 * OnDisconnect for 501; for any other name it resets NetStatu to 0. The constructor subscribes the
 * virtual DisconnectHandler, so subclasses change the reaction by overriding it, without
 * re-subscribing.
 */
namespace Jalnera.Game
{
    using System;

    using Jalnera.Framework;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.UI;

    using UnityEngine;
    using UnityEngine.Events;

    public class NetStateCallbacker : INetStateCallbacker
    {
        public NetStateCallbacker()
        {
            OnDisconnect += DisconnectHandler;
        }

        protected virtual void DisconnectHandler(INetErrorNotice obj)
        {
            string key = "PromptNetDisconnect";
            // Confirm and cancel handlers are read from variables stored under the notice key and
            // then released, so each stored pair serves one message box.
            UnityAction confirm = key.GetVar<UnityAction>();
            UnityAction cancel = key.GetVar<UnityAction>();
            key.ReleaseVars();

            string content = Singletons<Jalnera.Framework.Managers.LocalsManager>.Instance.Language("disconnect_please_check");

            UIUtils.OpenMessageBox(this, content, confirm, cancel);
        }

        public int NetStatu { get; private set; }

        public Action<INetErrorNotice> OnDisconnect { get; set; }

        public void Notify(INotice body = null)
        {
            INetErrorNotice netNotice = body as INetErrorNotice;
            if (netNotice != null)
            {
                int netNoticeName = netNotice.Name;
                NetStatu = netNoticeName;

                // Name 501 is the only disconnect case, so NetStatu stays 501 after a disconnect
                // and 0 after any other notice.
                if (netNoticeName == 501)
                    OnDisconnect?.Invoke(netNotice);
                else
                    NetStatu = 0;
            }
        }

        public virtual void Dispose()
        {
            OnDisconnect = null;
        }

        public virtual void TryFixNetError()
        {
            NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_COMMON_ASSETS_LOAD_CONTINUE, false);
        }
    }
}
