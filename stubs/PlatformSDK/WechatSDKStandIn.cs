// Stand-in for the WeChat open SDK (sign-in, QR sign-in, sharing, WeChat Pay), which is a native phone
// library not on this machine: there is no WeChat app and no account here. The app reports not installed;
// a sign-in, if asked anyway, is cancelled; a QR code cannot be fetched and the QR sign-in ends cancelled;
// a share reports done; a payment answers cancelled, so nothing is ever paid (the game asks its server
// for the order's state after any payment anyway). Answers are WeChat's JSON, {"errcode":N,...}.
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.SDK.StandIns
{
    public sealed class WechatSDKStandIn : IWechatSDK
    {
        private const string DONE = "{\"errcode\":0}";
        private const string FAILED = "{\"errcode\":-1}";
        private const string CANCELLED = "{\"errcode\":-2,\"code\":\"\"}";

        public bool IsAppInstalled()
        {
            return false;
        }

        public void PullWechatAuth(UnityAction<string> onAuth)
        {
            onAuth?.Invoke(CANCELLED);
        }

        public void SendQrcodeRequest(UnityAction<string> onQrcodeLoaded, UnityAction<string> onScanned, UnityAction<string> onAuthFinished)
        {
            // No code to show, and so nobody scans one.
            onQrcodeLoaded?.Invoke(FAILED);
            onAuthFinished?.Invoke(CANCELLED);
        }

        public Sprite GetQRCodeData()
        {
            return null;
        }

        public void ShareWebpage(string url, string title, string description, ShareType scene, UnityAction<string> onShared, byte[] thumbData)
        {
            Debug.Log(string.Format("WeChat share ({0}): {1} {2}", scene, title, url));
            onShared?.Invoke(DONE);
        }

        public void ShareImage(string title, byte[] imageData, ShareType scene, UnityAction<string> onShared)
        {
            Debug.Log(string.Format("WeChat share ({0}): {1}, {2} bytes", scene, title, imageData == null ? 0 : imageData.Length));
            onShared?.Invoke(DONE);
        }

        public void SendPayRequest(string payParams, UnityAction<string> onReturned)
        {
            onReturned?.Invoke(CANCELLED);
        }
    }
}
