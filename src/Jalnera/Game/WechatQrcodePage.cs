/*
 * Shows a WeChat login QR code obtained through the IWechatSDK from SDKManager, and moves to the
 * login page once authorization succeeds. Each request passes three callbacks. LoadQrcode shows
 * the code image, or the retry button when errcode is nonzero. ScannedCallback makes the mask and
 * state images visible. AuthFinshCallback opens LoginPage with the returned code, or offers a
 * retry. On each opening, mIsScanedCode decides whether to request a new code or only reset the
 * display around the current one.
 */
using System;
using Jalnera.Applications.SDK;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// UI页面：微信二维码页面
    /// </summary>
    public sealed class WechatQrcodePage : UIPage
    {
        [SerializeField] private Image  m_QrMask     = null;
        [SerializeField] private Image  m_Qrcode     = null;
        [SerializeField] private Image  m_State      = null;
        [SerializeField] private Text   m_Tip        = null;
        [SerializeField] private Button m_GetQrCode  = null;

        /// <summary>
        /// Fetched on the first opening and kept afterwards.
        /// </summary>
        private IWechatSDK mSdk;
        /// <summary>
        /// Starts true so the first open requests a code. After a scan or a failed request it is set
        /// true again, which makes the next open fetch a fresh code.
        /// </summary>
        private bool mIsScanedCode = true;

        protected override void Init()
        {
            base.Init();
            m_GetQrCode.onClick.AddListener(GetQrcode);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (mSdk == null)
            {
                mSdk = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
            }
            if (mIsScanedCode)
            {
                NormalLoadingWidget.Loading();
                // The flag is cleared right after sending, so reopening before any scan keeps the
                // current code and only resets the display.
                mSdk.SendQrcodeRequest(LoadQrcode, ScannedCallback, AuthFinshCallback);
                mIsScanedCode = false;
            }
            else
            {
                // Returns the view to the unscanned state: the retry button is hidden, and the
                // mask and state images are transparent.
                m_Tip.text = "请用微信扫描二维码登录";
                m_GetQrCode.gameObject.SetActive(false);
                m_GetQrCode.interactable = true;
                m_QrMask.color = new Color (1,1,1,0);
                m_State.color = new Color (1,1,1,0);
            }
        }

        private void GetQrcode()
        {
            NormalLoadingWidget.Loading();
            // Stays disabled until LoadQrcode re-enables it, so further taps send no extra
            // requests while one is pending.
            m_GetQrCode.interactable = false;
            mSdk.SendQrcodeRequest(LoadQrcode, ScannedCallback, AuthFinshCallback);
        }
        
        private void AuthFinshCallback(string arg0)
        {
            // errcode 0 means authorization succeeded: the page closes and LoginPage opens with
            // the "code" string as its parameter. Any other value shows a retry tip and the retry
            // button.
            var result = new JSONObject(arg0);
            if (result.GetIntValue("errcode") == 0)
            {
                Close();
                var arg = UIArg.CreateArg("LoginPage",Consts.GetUIABName("ui_login_page"))
                    .SetUIObjectParma(result.GetStringValue("code"));
                UIService<UIManager>.Instance.OpenUI(this, arg);
            }
            else
            {
                m_Tip.text = "您已取消授权,可重新获取";
                m_GetQrCode.Visible(true);
            }
        }

        private void ScannedCallback(string arg0)
        {
            // The mask and state images become opaque, replacing the transparent colours set when
            // the code loaded.
            m_QrMask.color = Color.white;
            m_State.color = Color.white;
            m_Tip.text = "二维码已扫描,请用手机授权";
            mIsScanedCode = true;
        }

        private void LoadQrcode(string arg0)
        {
            var result = JSONObject.Create(arg0);
            if (result.GetIntValue("errcode") == 0)
            {
                m_Tip.text = "请用微信扫描二维码登录";
                m_GetQrCode.gameObject.SetActive(false);
                m_GetQrCode.interactable = true;
                m_QrMask.color = new Color(1, 1, 1, 0);
                m_State.color = new Color(1, 1, 1, 0);
                // The image is read from the SDK after a successful result, and the loading widget
                // is closed only after that.
                m_Qrcode.sprite = mSdk.GetQRCodeData();
                CloseLoading();
            }
            else
            {
                m_GetQrCode.interactable = true;
                m_GetQrCode.Visible(true);
                mIsScanedCode = true;
                CloseLoading();
            }
        }

        private void CloseLoading()
        {
            var loadingWidget = UIService<UIManager>.Instance.GetView<NormalLoadingWidget>();
            // The cast to UnityEngine.Object uses Unity's overloaded null check, which also treats
            // a destroyed widget as null.
            if ((UnityEngine.Object)loadingWidget != null)
            {
                loadingWidget.Close();
            }
        }
    }
}
