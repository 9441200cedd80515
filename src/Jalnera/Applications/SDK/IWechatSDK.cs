using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The WeChat SDK: sign-in (by the app or by a QR code), sharing to a chat or the
    /// timeline, and WeChat Pay. Each callback gets the SDK's answer as a string.
    /// </summary>
    public interface IWechatSDK
    {
        bool IsAppInstalled();

        void PullWechatAuth(UnityAction<string> onAuth);

        void SendQrcodeRequest(UnityAction<string> onQrcodeLoaded, UnityAction<string> onScanned, UnityAction<string> onAuthFinished);

        Sprite GetQRCodeData();

        void ShareWebpage(string url, string title, string description, ShareType scene, UnityAction<string> onShared, byte[] thumbData);

        void ShareImage(string title, byte[] imageData, ShareType scene, UnityAction<string> onShared);

        /// <summary>
        /// Pays an order with the pay parameters the server gave; onReturned gets the SDK's answer.
        /// </summary>
        void SendPayRequest(string payParams, UnityAction<string> onReturned);
    }
}
