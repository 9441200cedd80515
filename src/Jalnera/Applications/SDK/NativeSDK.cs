using System.Text;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The operating system as a desktop has it: no runtime permissions to ask for (every one is
    /// granted), the system clipboard, and no store rating page or Alipay.
    /// </summary>
    public sealed class NativeSDK : INativeSDK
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
            // No Alipay here: nothing is paid, and the caller asks the server for the order's
            // state as after any payment.
            if (onReturned != null)
            {
                onReturned(string.Empty);
            }
        }
    }
}
