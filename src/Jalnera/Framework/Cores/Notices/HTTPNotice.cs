/*
 * Carries an HTTP request: method, URL and form data, plus success and error callbacks that
 * HTTPSuccessed and HTTPError invoke when they are set. The constructor uses notice name
 * int.MaxValue, the same value Purge restores, with subcommand 0, and defaults the method to GET.
 * IsDisposeInCommand is sealed to false. Dispose purges and then reverts, so every field is
 * cleared.
 */
using System;
using Jalnera.Framework.Tools;
using UnityEngine;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Notices
{
    public class HTTPNotice : Notice,IHTTPNotice
    {
        public string RequestMethod { get; private set; }

        public bool IsDisposeAfterSend;

        public string URL;

        public WWWForm FormData;
        Action<HTTPRequest, RequesetErrorInfo> mNetError;
        HTTPRequestSuccess mSuccessed;
        public HTTPNotice()
            : base(int.MaxValue, 0)
        {
            // Only the constructor sets GET. After Revert the method is empty, so a reused
            // instance needs Reinit.
            RequestMethod = "GET";
        }

        public void Reinit(string method, HTTPRequestSuccess successed, Action<HTTPRequest, RequesetErrorInfo> netError)
        {
            mNetError = netError;
            RequestMethod = method;
            mSuccessed = successed;
        }

        public override void Dispose()
        {
            base.Dispose();
            // base.Revert purges again and drops the cached notice manager. NoticeMgr refetches it
            // on the next send.
            this.Revert();
        }

        public override void Revert()
        {
            base.Revert();
            RequestMethod = string.Empty;
            URL = null;
            FormData = null;
            mSuccessed = null;
            mNetError = null;
        }

        public sealed override bool IsDisposeInCommand
        {
            get
            {
                return false;
            }
        }

        public virtual void HTTPError(HTTPRequest request, RequesetErrorInfo errorInfo)
        {
            // With no error callback set, the error is dropped.
            if (mNetError != null)
                mNetError(request, errorInfo);
        }

        public virtual void HTTPSuccessed(int reciveID, byte[] param)
        {
            if (mSuccessed != null)
                mSuccessed(reciveID, param);
        }
    }
}
