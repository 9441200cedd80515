/*
 * Sends one HTTP request through UnityWebRequest, either GET with a query string built from
 * GETParam or POST with a raw body from FormData, and reports the outcome through a success
 * delegate or an error action. Each Send rebuilds the requester, attaches upload and download
 * handlers, then starts a per-frame timer on GameUpdater. A completion before CONNECT_TIME_OUT
 * stops the timer and routes the answer by status code. A timeout aborts the request and resends
 * it until the attempt limit is reached. Debug data, when applied, skips the network and answers
 * success directly. Clear drops callbacks, parameters and the method, so Reinit must supply a
 * method before the object is reused.
 */
namespace Jalnera.Framework.Tools{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Jalnera.Framework.Loaders;
    using UnityEngine;
    using UnityEngine.Networking;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.ObjectPool;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    public class HTTPRequest : GLoader{
        public const string HTTP_REQUEST_GET = "GET";
        public const string HTTP_REQUEST_POST = "POST";
        private const string PARAMS_SIGN_START = "?";
        private const string PARAMS_SIGN_PAIR = "=";
        private const string PARAMS_SIGN_CONNECTER = "&";
        public string debugData;
        public bool applyDebugData = false;
        public string RequestMethod {get; private set;} = HTTP_REQUEST_POST;
        
        private int mAutoConnectTimes;
        /// <summary>
        /// Maximum number of send attempts, compared with mAutoConnectTimes after each timeout.
        /// </summary>
        private float mConnectFrequency = 3;
        private float mTimeCounter;
        private KeyValueList<string, string> mGETParam;
        private HTTPNotice mHTTPNotice;
        private HTTPRequestSuccess mSuccess;
        private Action<HTTPRequest, RequesetErrorInfo> mNetError;
        /// <summary>
        /// Seconds allowed per attempt before an abort; it is static, so a change affects every
        /// request.
        /// </summary>
        public static float CONNECT_TIME_OUT = 20f;
        /// <summary>
        /// Appends the pairs as a query string in key order. For example, url "base" with a=1 and
        /// b=2 becomes "base?a=1&amp;b=2", and with no pairs it becomes "base?".
        /// </summary>
        public static void CreateHTTPGETParams(ref string url, ref KeyValueList<string, string> GETParams){
            string key;
            int size = GETParams.Size;
            var keys = GETParams.Keys;
            var sbd = new StringBuilder(PARAMS_SIGN_START);
            for(int i=0; i < size; i++){
                key = keys[i];
                sbd.Append(key);
                sbd.Append(PARAMS_SIGN_PAIR);
                sbd.Append(GETParams[key]);
                if(i < (size - 1)){
                    sbd.Append(PARAMS_SIGN_CONNECTER);
                }
            }
            sbd.Insert(0, url);
            url = sbd.ToString();
            sbd.Remove(0, sbd.Length);
        }
        
        protected override void InitRequester(){
            this.mRequester = new UnityWebRequest(this.mUrl, this.RequestMethod);
        }

        public virtual void Reinit(string url, string method){
            this.RequestMethod = method;
            base.Reinit(url);
        }
        
        /// <summary>
        /// ClearHTTPNotice must run before mHTTPNotice is nulled, since it needs the notice to pool
        /// or dispose it.
        /// </summary>
        protected override void Clear(){
            base.Clear();
            this.ResetResponser();
            this.ClearHTTPNotice();
            Utils.Reclaim(ref this.mGETParam, true, false);
            this.FormData = null;
            this.mHTTPNotice = null;
            this.RequestMethod = string.Empty;
            this.debugData = string.Empty;
            this.applyDebugData = false;
            this.mAutoConnectTimes = 0;
        }
        
        private void RequestSuccess(){
            if(this.mSuccess != null){
                mSuccess(ReciveID, this.mResultData);
            }
        }
        
        private void RequestNetError(ref RequesetErrorInfo msg){
            if(this.mNetError != null){
                this.mNetError(this, msg);
            }
        }
        
        private bool HasDebugData(){
            return applyDebugData && !string.IsNullOrEmpty(debugData);
        }

        /// <summary>
        /// Fills mResultData whenever debugData has text, but HasDebugData also requires
        /// applyDebugData before the network is skipped.
        /// </summary>
        protected virtual void CreateDebugData(){
            if(!debugData.IsNullOrEmpty()){
                mResultData = Encoding.ASCII.GetBytes(debugData);
            }
        }

        public void Send(HTTPRequestSuccess success = null, Action<HTTPRequest, RequesetErrorInfo> netError = null, string url = ""){
            // Does nothing unless both mCoroutine and mRequester are non-null.
            if(this.mCoroutine == null || this.mRequester == null){ 
                return;
            }
            this.SetURLAndCreateParams(url);
            this.SetResponser(success, netError);
            
            this.CheckDebugDataAndSend();
        }

        public void Send(HTTPNotice notice){
            if(this.mCoroutine == null || this.mRequester == null){ 
                return;
            }
            // Kept so Clear can return it to its pool, or dispose it, when IsDisposeAfterSend is
            // set.
            this.mHTTPNotice = notice;
            this.SetURLAndCreateParams(notice.URL);
            this.SetResponser(new HTTPRequestSuccess(notice.HTTPSuccessed), new Action<HTTPRequest, RequesetErrorInfo>(notice.HTTPError));
            
            this.CheckDebugDataAndSend();
        }
        
        private void CheckDebugDataAndSend(){
            this.CreateDebugData();
            // Debug answers go straight to the success action, with no network call or timer.
            if(this.HasDebugData()){
                this.RequestSuccess();
            }else{
                this.SendToServer();
            }
        }
        
        private void SendToServer(){
            if(this.mRequester != null){
                Singletons<Tester>.Instance.Log(Singletons<TesterNet>.Instance, TesterNet.Flags.NetSend, this.mRequester.url);
                // Counts this attempt and starts the timeout timer before the request goes out.
                this.ResendTimeStarted();
                this.mRequester.SendWebRequest().completed += this.OnSendComplete;
            }
        }
        
        private void OnSendComplete(AsyncOperation oper){
            // Each attempt subscribes anew, so the handler detaches itself here.
            oper.completed -= this.OnSendComplete;
            // A request aborted on timeout completes too; only the current request's answer counts.
            if((oper as UnityWebRequestAsyncOperation).webRequest != this.mRequester){
                return;
            }
            this.StopConnectTimer();
            this.RequestComplete();
        }
        
        private void ClearHTTPNotice(){
            if(this.mHTTPNotice != null && this.mHTTPNotice.IsDisposeAfterSend){
                
                // When CheckAndRevert returns false, the notice is disposed instead.
                if(!Pooling<HTTPNotice>.CheckAndRevert(this.mHTTPNotice)){
                    this.mHTTPNotice.Dispose();
                }
            }
        }
        
        private void NormalStatuResponsed(){
            mResultData = this.mRequester.downloadHandler.data;
            this.RequestSuccess();
        }

        private void ErrorStatusResponsed(string errorMsg, string requestErrorContent){
            Singletons<Tester>.Instance.Log(Singletons<TesterNet>.Instance, TesterNet.Flags.NetErrorType, this.mRequester.error, this.mRequester.url, this.mRequester.responseCode.ToString());
            Singletons<Tester>.Instance.Log(Singletons<TesterNet>.Instance, TesterNet.Flags.NetErrorMsg, this.mRequester.error);
            Singletons<Tester>.Instance.Log(Singletons<TesterNet>.Instance, TesterNet.Flags.NetErrorURL, this.mRequester.url);
            Singletons<Tester>.Instance.Log(Singletons<TesterNet>.Instance, TesterNet.Flags.NetErrorCode, this.mRequester.responseCode.ToString());
            RequesetErrorInfo errInfo = new RequesetErrorInfo(){
                errorDecs = errorMsg,
                errorContent = requestErrorContent
            };
            this.RequestNetError(ref errInfo);
        }
        
        private void RequestComplete(){
            if(this.mRequester != null && this.mRequester.downloadHandler != null){
                long responseCode = this.mRequester.responseCode;
                // Only status 200 counts as success. Every other code, including other 2xx codes,
                // goes to the error path with the response body decoded as text.
                if(responseCode == 200){
                    NormalStatuResponsed();
                }else{
                    var requestErrorContent = UTF8Encoding.Default.GetString(this.mRequester.downloadHandler.data);
                    ErrorStatusResponsed(this.mRequester.error, requestErrorContent);
                }
            }
            // Runs whether or not a response was handled.
            this.Revert();
        }
        
        private void ResendTimeStarted(){
            this.mAutoConnectTimes++;
            Singletons<GameUpdater>.Instance.Add(this.StartConnectTimer, string.Empty);
        }
        
        public void StartConnectTimer(int t){
            this.mTimeCounter += Time.deltaTime;
            this.CheckRequestTimeout();
        }
        
        private void CheckRequestTimeout(){
            if(this.mTimeCounter >= CONNECT_TIME_OUT && this.mRequester != null){
                Singletons<GameUpdater>.Instance.Remove(this.StartConnectTimer, string.Empty);
                this.mTimeCounter = 0f;
                this.mRequester.Abort();
                // With the default limit of 3, the first send makes the count 1, timeouts at
                // counts 1 and 2 trigger resends, and the timeout at count 3 reports failure, so
                // about 60 s pass before the error.
                if(this.mAutoConnectTimes < this.mConnectFrequency){
                    // A fresh requester is needed because a UnityWebRequest cannot be sent a
                    // second time.
                    this.RebuildForResend();
                    this.SendToServer();
                }else{
                    this.TerminatedByTimeout();
                }
            }
        }

        private void TerminatedByTimeout(){
            // errorDecs stays null here, and only errorContent carries the timeout text.
            RequesetErrorInfo errorInfo = new RequesetErrorInfo(){
                errorContent = "Http connect is time out..."
            };
            this.RequestNetError(ref errorInfo);
            this.Revert();
        }
        
        private void StopConnectTimer(){
            this.mTimeCounter = 0f;
            Singletons<GameUpdater>.Instance.Remove(this.StartConnectTimer, string.Empty);
        }
        
        public virtual void SetResponser(HTTPRequestSuccess success = null, Action<HTTPRequest, RequesetErrorInfo> netError = null){
            this.mNetError = netError;
            this.mSuccess = success;
        }
        
        public void ResetResponser(){
            this.mNetError = null;
            this.mSuccess = null;
        }

        protected virtual void SetHanderAfterParamsCreate(){}

        /// <summary>
        /// When FormData is set, only its Content-Type header is copied, and keyField and value are
        /// not used.
        /// </summary>
        public void SetHeader(string keyField, string value){
            if(this.FormData != null){
                var headers = this.FormData.headers;
                this.mRequester.SetRequestHeader("Content-Type", headers["Content-Type"]);
            }else{
                this.mRequester.SetRequestHeader(keyField, value);
            }
        }
        
        /// <summary>
        /// An empty url keeps the previous one, so Send() with no url reuses the address given to
        /// Reinit.
        /// </summary>
        protected override void SetURL(string url = ""){
            if(!string.IsNullOrEmpty(url)){
                base.SetURL(url);
            }
        }
        
        private void RebuildRequester(){
            if(this.mRequester != null){
                this.mRequester.Dispose();
            }
            this.mRequester = new UnityWebRequest(this.mUrl, this.RequestMethod);
        }

        private void RebuildForResend(){
            this.RebuildRequester();
            // GET parameters are not added again, because InitGETRequest already wrote the query
            // string into mUrl, which the rebuilt requester uses.
            if(this.RequestMethod == HTTP_REQUEST_POST){
                this.InitPOSTRequest();
            }
            // The two-argument UnityWebRequest constructor leaves the download handler empty, and
            // RequestComplete skips both callbacks when it is null.
            this.mRequester.downloadHandler = new DownloadHandlerBuffer();
            this.SetHanderAfterParamsCreate();
        }

        private void InitPOSTRequest(){
            if(this.FormData != null){
                Singletons<TesterNet>.Instance.LogRequestParams(this);
                this.mRequester.uploadHandler = new UploadHandlerRaw(this.FormData.data);
            }
        }
        
        private void InitGETRequest(){
            if(this.mGETParam != null && this.mGETParam.Size > 0){
                // Rewrites mUrl itself with the query appended, then points the requester at it.
                CreateHTTPGETParams(ref this.mUrl, ref this.mGETParam);
                this.mRequester.url = this.mUrl;
            }
        }
        
        /// <summary>
        /// The requester is rebuilt after the url is set, so it is created with the current url and
        /// method.
        /// </summary>
        private void SetURLAndCreateParams(string url = ""){
            this.SetURL(url);
            this.RebuildRequester();
            if(this.RequestMethod == HTTP_REQUEST_POST){
                this.InitPOSTRequest();
            }else{
                this.InitGETRequest();
            }
            this.mRequester.downloadHandler = new DownloadHandlerBuffer();
            this.SetHanderAfterParamsCreate();
        }
        
        public virtual KeyValueList<string, string> GETParam{
            get{
                return this.mGETParam;
            }
            set{
                this.mGETParam = value;
            }
        }
        
        /// <summary>
        /// Write-only; sets the attempt limit used in CheckRequestTimeout.
        /// </summary>
        public float ConnectFrequency{
            set{
                this.mConnectFrequency = value;
            }
        }
        
        /// <summary>
        /// Getter-only with no initializer, so it stays 0 unless a subclass overrides it; it is
        /// passed as the first argument of the success delegate.
        /// </summary>
        public virtual int ReciveID{
            get;
        }
        public WWWForm FormData {get;set;}
    }
}

namespace Jalnera.Framework.Tools
{
    public delegate void HTTPRequestSuccess(int reciveID, byte[] data);
    public delegate void HTTPResultError(HTTPRequest request, string error);
}
