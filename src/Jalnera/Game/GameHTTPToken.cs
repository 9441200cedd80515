/*
 * Wraps an HTTP request with per-call game state: an action, a notice id, a parameter cacher, and
 * success and failure callbacks that all return to defaults in Clear. SetResponser takes effect
 * only once per activation, and only Clear reopens it. A request flagged WillResend keeps its
 * cached parameters through Clear, and RefreshParams asks the cacher to write them back into the
 * request.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System;

namespace Jalnera.Game
{
    public class GameHTTPToken : HTTPRequest
    {
        public const string REQUEST_METHOD_GET = HTTP_REQUEST_GET;
        public const string REQUEST_METHOD_POST = HTTP_REQUEST_POST;

        private bool mIsActived = false;
        private int mReciveID;

        /// <summary>
        /// Order matters: WillResend is read before it is reset. The cacher is cleaned only when no
        /// resend is pending. Either way, the reference is dropped afterwards.
        /// </summary>
        protected override void Clear()
        {
            base.Clear();
            ResetTokenResponser();
            if(!WillResend)
                ParamsCacher?.Clean();
            TokenNoticeName = int.MaxValue;
            Action = string.Empty;
            mIsActived = false;
            WillResend = false;
            ParamsCacher = null;
        }
        private void ResetTokenResponser()
        {
            OnFailed = null;
            OnSuccessed = null;
        }
        public override void SetResponser(HTTPRequestSuccess success = null, Action<HTTPRequest, RequesetErrorInfo> netError = null)
        {
            // A second call is ignored until Clear sets mIsActived back to false, so the first
            // responders registered stay in place.
            if (mIsActived) return;
            mIsActived = true;
            base.SetResponser(success, netError);
        }
        public void SetReciveID(int id)
        {
            mReciveID = id;
        }
        protected override void SetHanderAfterParamsCreate()
        {
 
            SetHeader("Content-Type", "application/x-www-form-urlencoded");
        }

        public void RefreshParams()
        {
            // Does nothing when no cacher is attached.
            ParamsCacher?.RefreshParam(this);
        }

        #region properties
        public override int ReciveID { get => mReciveID;}
        public bool WillResend
        {
            get;
            set;
        }
        public Int32 TokenNoticeName
        {
            get;
            set;
        }

        public string Action
        {
            get;
            set;
        }

        public INetParamsCacher ParamsCacher
        {
            get;
            set;
        }
        public Action<JSONObject> OnFailed
        {
            get;
            set;
        }
        public Action<JSONObject> OnSuccessed
        {
            get;
            set;
        }
        #endregion
    }
}
