using UnityEngine.Events;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// What the app asks of the operating system: runtime permissions, the clipboard, the
    /// store's rating page and Alipay.
    /// </summary>
    public interface INativeSDK
    {
        bool HasPermisison(PermissionRequestCode code);

        /// <summary>
        /// onResult gets {"tag":"permission_result","grant_result":{"android.permission.X":0 (granted) or -1}}.
        /// </summary>
        void RequestPermission(UnityAction<string> onResult, params PermissionRequestCode[] codes);

        void CopyContentToClipboard(string content);

        void ShowAppStoreScore();

        /// <summary>
        /// Pays an order through Alipay with the pay parameters the server gave; onReturned gets
        /// Alipay's answer.
        /// </summary>
        void SendAlipayRequest(string payParams, UnityAction<string> onReturned);
    }
}
