/*
 * A pop-up page that shares a web link through the WeChat SDK, either to a chat (SceneSession) or
 * to the timeline (SceneTimeline). Init wires the four buttons and caches the SDK, a PNG
 * thumbnail, the base link from the client config and the profile proxy. OnOpen adds a query
 * string with the account and user ids and returns the argument to its pool. Both working shares
 * send the base link plus that query string with the same title, text and thumbnail, and report
 * through ShareOver.
 */
using Jalnera.Applications.SDK;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class AppSharePage : UIPage
    {
        [SerializeField]
        private Button m_BtnQQ;
        [SerializeField]
        private Button m_BtnWechat;
        [SerializeField]
        private Button m_BtnFriend;
        [SerializeField]
        private Button m_BtnWeibo;

        public override UIShowMode PanelShowMode { get { return UIShowMode.PopUp; } }

        private byte[] mThumbData;
        private IWechatSDK mWechat;
        private string mH5Url;
        private string mParamName;
        private ProfileProxy mProxy;

        protected override void Init()
        {
            base.Init();
            m_BtnQQ.onClick.AddListener(QQShare);
            m_BtnWechat.onClick.AddListener(WechatShare);
            m_BtnFriend.onClick.AddListener(FriendShare);
            m_BtnWeibo.onClick.AddListener(WeiboShare);
            mWechat = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
            // Encoded once at init so that every share reuses the same PNG bytes.
            mThumbData = Resources.Load<Texture2D>("UI/bg_share").EncodeToPNG();
            mH5Url = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetStringValue("h5_url");
            mProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
        }

        protected override void OnOpen(object sender, IUIEventArg arg)
        {
            base.OnOpen(sender, arg);
            var param = arg as AppShareArg;

            // Rebuilt on every open so that the link carries the current account and user ids. For
            // example, account 5 and user 9 give "?account=5&userid=9".
            mParamName = string.Format("?account={0}&userid={1}", mProxy.ClientAccountID, mProxy.UserId);
            // Returns the argument to the pool, so it must not be read after this line.
            param.Clean();
        }

        private void WeiboShare()
        {
        }

        private void FriendShare()
        {
            mWechat.ShareWebpage(mH5Url + mParamName, "和我家宝宝一起学英文吧，外教全英文教学。", "注册即得1节价值20元的免费课时", ShareType.SceneTimeline, ShareOver, mThumbData);
        }

        private void WechatShare()
        {
            mWechat.ShareWebpage(mH5Url + mParamName, "和我家宝宝一起学英文吧，外教全英文教学。", "注册即得1节价值20元的免费课时", ShareType.SceneSession, ShareOver, mThumbData);
        }

        private void QQShare()
        {

        }

        /// <summary>
        /// Logs an analytics event and shows a success tip; the SDK's string argument is ignored.
        /// </summary>
        private void ShareOver(string arg)
        {
            Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("邀请好友分享");
            UIUtils.ShowTip("分享成功");
        }
    }

}
