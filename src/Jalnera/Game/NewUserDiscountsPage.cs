/*
 * Popup that offers a shop link and shows a QR code for the share URL from the "LocalSystem"
 * client config. It hides topics while open and shows them again before it closes.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class NewUserDiscountsPage : UIPage
    {

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        [SerializeField] private Button m_ShopBtn;
        [SerializeField] private Image m_QrCodeImage;
        private string mShareUrl;

        protected override void Init()
        {
            base.Init();
            // The URL is read before GetShareQrCode runs, because that method encodes mShareUrl.
            mShareUrl = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetStringValue("share_url");
            m_ShopBtn.onClick.AddListener(ShowShopPage);
            GetShareQrCode();
            "SetTopicsVisible".Var(false).End();
        }

        protected override void BeforePageClose()
        {
            base.BeforePageClose();
            "SetTopicsVisible".Var(true).End();
        }

        /// <summary>
        /// 打开商城购买页面
        /// </summary>
        private void ShowShopPage()
        {
            ViewLoader.CheckUpdateAndOpenView("ui_shop_page", "ShopPage",null,true,this);
            Close();
        }

        private void GetShareQrCode()
        {
            // Draws the QR code into a 256x256 ARGB32 texture without mipmaps, then wraps the
            // whole texture in a sprite pivoted at its bottom-left corner.
            var qrTexture = new Texture2D(256, 256, TextureFormat.ARGB32, false);
            m_QrCodeImage.sprite = Sprite.Create(QRcodeUtil.CreateQRcode(qrTexture, mShareUrl),
                new Rect(Vector2.zero, Vector2.one*256),Vector2.zero);
        }
    }
}
