// Stand-in for the phone's native layer behind INativeSDK (the app's Android/iOS plug-in: runtime permissions, the
// clipboard, the store's rating page, Alipay), which is not on this machine. As a desktop has it: there are no runtime
// permissions to ask for, so every one is granted; the clipboard is the system's (Unity's copy buffer); there is no
// rating page (a warning is logged); there is no Alipay, so a payment answers an empty result at once and nothing is
// paid (the game asks its server for the order's state after any payment anyway).
using System.Text;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.SDK.StandIns
{
    public sealed class NativeSDKStandIn : INativeSDK
    {
        private const string PERMISSION_PREFIX = "android.permission.";

        public bool HasPermisison(PermissionRequestCode code)
        {
            return true;
        }

        public void RequestPermission(UnityAction<string> onResult, params PermissionRequestCode[] codes)
        {
            if (onResult == null)
            {
                return;
            }
            StringBuilder json = new StringBuilder("{\"tag\":\"permission_result\",\"grant_result\":{");
            int count = codes == null ? 0 : codes.Length;
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    json.Append(',');
                }
                json.Append('"').Append(PERMISSION_PREFIX).Append(codes[i].ToString()).Append("\":0");
            }
            json.Append("}}");
            onResult(json.ToString());
        }

        public void CopyContentToClipboard(string content)
        {
            GUIUtility.systemCopyBuffer = content;
        }

        public void ShowAppStoreScore()
        {
            Singletons<Tester>.Instance.Log(-1, "warning: no app store rating page on this platform");
        }

        public void SendAlipayRequest(string payParams, UnityAction<string> onReturned)
        {
            if (onReturned != null)
            {
                onReturned(string.Empty);
            }
        }
    }
}
