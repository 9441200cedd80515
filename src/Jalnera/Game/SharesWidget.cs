/*
 * Popup that shares a web page through the WeChat SDK, to either the session or the timeline
 * scene. OnOpen takes link, title, text, thumbnail and callback from a ShareWidghtArg. Otherwise
 * it builds an invite link from the "h5_url" client config plus the profile's account and user
 * ids, with a bundled thumbnail. A share result, or a missing SDK, leads to ShareSuccess, which
 * closes the widget, runs the callback and schedules a prompt. The widget also closes itself when
 * it hears that a "MessageBox" UI closed.
 */
using Jalnera.Applications.UI;
using Jalnera.Applications.View;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

using UnityEngine.Events;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class SharesWidget : UIWidget
    {
        [SerializeField]
        UIEffectComponent m_ViewEffect;

        [SerializeField]
        ButtonsView m_ButtonsView = new ButtonsView();

        private ProfileProxy mProxy;
        private string mShareURL;
        // e.g. ?account={0}&userid={1}
        private string mParamName;
        private string mTitle;
        private string mContent;
        public System.Action mCallBack;
        protected override void Init()
        {
            base.Init();
            m_ButtonsView.Init();
            mShareURL = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetStringValue("h5_url");
            // Subscribed once per Init. The handler unsubscribes on the first closed notice it
            // receives, before checking the name.
            Consts.NOTICE_UI_CLOSED.AddNotice(OnUIClosed);
        }

        void OnUIClosed(ref INotice param)
        {
            Consts.NOTICE_UI_CLOSED.RemoveNotice(OnUIClosed);
            var panelArg = param as IValueHolder<string>;
            if (panelArg != null && panelArg.GetValue() == "MessageBox")
            {
                Close();
            }
        }

        protected override void Purge()
        {
            base.Purge();
            m_ButtonsView.Reclaim();
            // Removes the subscription again in case the handler never fired.
            Consts.NOTICE_UI_CLOSED.RemoveNotice(OnUIClosed);
        }
        private byte[] mThumbData;
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if(arg is ShareWidghtArg)
            {
                var shareWidghtArg = arg as ShareWidghtArg;
                if(shareWidghtArg != null)
                {
                    SetShareInfo(shareWidghtArg);
                }
                else
                {
                    Singletons<Tester>.Instance.Log("error: SharesWidget: shareWidghtArg is null !!!!!");
                }
            }
            else
            {
                // The link is re-read on every open because += appends the query. Without this
                // re-read, account parameters would pile up across opens.
                mShareURL = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetStringValue("h5_url");
                mProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>();
                mParamName = string.Format("?account={0}&userid={1}", mProxy.ClientAccountID, mProxy.UserId);
                mShareURL += mParamName;
                mTitle = "invite_you_togeter_study".ToLocalsLanguage();
                mContent = "Let's have fun!";
                mCallBack = null;
                // Loads the texture from Resources and encodes it to PNG bytes on every default
                // open.
                mThumbData = UnityEngine.Resources.Load<Texture2D>("UI/bg_cashback").EncodeToPNG();
            }

            if(m_ViewEffect != null)
            {
                m_ViewEffect.StartEffect();
            }
            if(arg != null)
            {
                // The arg is cleaned only after SetShareInfo has copied its values, so nothing
                // here reads it afterwards.
                arg.Clean();

            }
        }

        private void SetShareInfo(ShareWidghtArg arg)
        {
            mShareURL = arg.ShareURL;
            mTitle = arg.Title;
            mContent = arg.Content;
            mCallBack = arg.ShareCallBack;
            mThumbData = arg.ThumbData;
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            // Asks the UI manager to destroy this view by type and name instead of keeping it for
            // reuse.
            UIService<UIManager>.Instance.DestroyView<SharesWidget>("SharesWidget");

        }

        public void ShareToWechatFriend()
        {
           var wechatSDK= Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
            // When no WeChat SDK is registered, the share is treated as successful with an empty
            // result string.
            if (wechatSDK != null)
            { 
                // Uses ShareType.SceneTimeline, whereas ShareToWechat uses SceneSession; all other
                // arguments are the same.
                wechatSDK.ShareWebpage(mShareURL, mTitle, mContent, ShareType.SceneTimeline, ShareSuccess, mThumbData);
            }
            else
                ShareSuccess(string.Empty);
        }

        public void ShareToWechat()
        {
            var wechatSDK = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();

            if (wechatSDK != null)
            {
                wechatSDK.ShareWebpage(mShareURL, mTitle, mContent, ShareType.SceneSession, ShareSuccess, mThumbData);
            }
            else
                ShareSuccess(string.Empty);
        }

        public virtual void ShareSuccess(string param)
        {
            // The widget closes before the callback runs. The prompt is deferred through
            // CallLater, whose int argument PromptShareSuccess ignores.
            Close();
            mCallBack?.Invoke();
            Singletons<GameUpdater>.Instance.CallLater(PromptShareSuccess);
        }

        private void PromptShareSuccess(int obj)
        {
            string success = "share_widget_shared_success".ToLocalsLanguage();
            string cancel = "share_widget_shared_cancel".ToLocalsLanguage();
            var promptStr = IsSharedSuccess() ? success : cancel;
            // Records a TalkingData event each time a share prompt is shown.
            Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("课时不足时分享");
            this.ShowTip(promptStr, 1f, 0.7f);
        }

        public void CloseHandler()
        {
            Close();
        }

        private bool IsSharedSuccess()
        {
            return true;
        }

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        public override UIMaskMode MaskLucenyType => UIMaskMode.Translucence;
    }
}
