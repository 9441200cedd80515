/*
 * Routes the game's HTTP traffic through one singleton. It takes pooled GameHTTPToken requests,
 * points them at Host plus an action, adds the access token, and either sends them or parks them
 * in a wait queue. Each request gets a rising receive ID and stays in mReadyForSendRequests until
 * RecivedResult parses its bytes. Distributes then hands the "result" field to OnSuccessed or the
 * raw JSON to OnFailed, and Commit sends the next queued request. A transport error clears the
 * token and rebuilds the request through WillResend. Token values are mirrored into the profile
 * proxy, deferred until it exists, and into player local data.
 */
#define G_LOG

namespace Jalnera.Game
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using Jalnera.Framework;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;

    public class NetDistributer : Singletons<NetDistributer>
    {
        public const int TOKEN_REFRESH_MAX = 1;

        /// <summary>
        /// HTTP-style status codes read from the parsed server reply. Only 200, 400 and 540 get
        /// their own handling in this class; any other code takes the failure path in Distributes.
        /// </summary>
        public const int RESULT_STATU_SUCCESS = 200;
        public const int RESULT_STATU_PARAM_ERROR = 400;
        public const int RESULT_STATU_MODULE_NOEXIST = 401;
        public const int RESULT_STATU_CALL_NOEXIST = 402;
        public const int RESULT_STATU_CALL_FORBIDDEN = 403;
        public const int RESULT_STATU_OBJECT_NOT_FOUND = 404;
        public const int RESULT_STATU_RES_NOT_FOUND = 410;
        public const int RESULT_STATU_SYSTEM_ERROR = 500;
        public const int RESULT_STATU_SERVER_DATA_ERROR = 540;

        /// <summary>
        /// KEY_RESULT is the field unwrapped from a successful reply; KEY_RESULT_CODE is read from
        /// an error reply to append the server's code to the 400 message.
        /// </summary>
        public const string KEY_RESULT = "result";
        public const string KEY_RESULT_CODE = "ret_code";

        /// <summary>
        /// When more than 300 entries remain in mReadyForSendRequests after a removal, TrimExcess
        /// is called to release spare capacity.
        /// </summary>
        private const int TRIM_REQUEST_MAX = 300;
        private const string PORT_SPLITER = ":";

        /// <summary>
        /// Set by NetActionNotFound and consumed by the next NetError, which then fails that
        /// request with JSONObject.nullJO instead of resending it.
        /// </summary>
        private bool mIsNetActionNotFound = false;
        /// <summary>
        /// True while Commit is sending a dequeued request, so SendWhenTokenNormal sends it
        /// directly instead of calling Commit again and chaining through the queue.
        /// </summary>
        private bool mIsSendFromQueue = false;
        /// <summary>
        /// Set when SetToken runs before the profile proxy exists; TryInitProfileAndLocalDataRef
        /// copies the tokens over once the proxy is found.
        /// </summary>
        private bool mIsNeedSyncProfileCert = false;
        /// <summary>
        /// True from the moment a token fetch is scheduled until SetToken receives a non-empty
        /// token. While it is set, no second fetch is scheduled and new requests are queued.
        /// </summary>
        private bool mIsGetingNewToken = false;

        /// <summary>
        /// Copied into each new request's ConnectFrequency; changed together with TimeOut by
        /// SetTimeOut.
        /// </summary>
        private float mConnectFrequecy = 3;
        private StringBuilder mSbd = null;

        public float TimeOut { get; private set; } = 5f;

        /// <summary>
        /// The alias used to resolve and store the IResultData that parses reply bytes, and the
        /// name of the method invoked to parse them.
        /// </summary>
        private string mResultDataAliasName = "ResultData";
        private string mParseServerResultMethod = "ParseServerResult";

        /// <summary>
        /// Holds the error reply only while ResultError and OnFailed run in Distributes, so
        /// ResultError can read ret_msg and ret_code.
        /// </summary>
        private JSONObject mErrorResult = null;

        private KeyValueList<int, GameHTTPToken> mReadyForSendRequests = null;
        /// <summary>
        /// A two-way map between a receive ID and its unwrapped result. It is filled just before
        /// OnSuccessed and emptied right after, so the lookups only find entries from inside a
        /// success callback.
        /// </summary>
        private KeyValueList<int, JSONObject> mRecivedResultMap = null;
        private KeyValueList<JSONObject, int> mResultRecivedIDMap = null;

        /// <summary>
        /// Holds requests parked while offline or waiting for a token. Only actions listed in
        /// ExpirelessActions are kept, and Commit sends them one at a time.
        /// </summary>
        private Queue<GameHTTPToken> mWaiteToSendRequests = null;

        /// <summary>
        /// Looked up lazily, because the profile proxy may not be registered yet when tokens are
        /// first set.
        /// </summary>
        private ProfileProxy mProfile = null;
        private PlayerLocalData mPlayerLocals = null;
        private LocalsManager mLocalsManager = null;

        /// <summary>
        /// Return true if net is not connect.
        /// </summary>
        public static bool CheckAndPromptDisconnect()
        {
            // Returns true and raises the disconnect prompt when Unity reports no reachable
            // network. It reflects device reachability only, not whether the server answers.
            bool isDisconnect = !NetDistributer.Instance.IsNetConnected;
            bool isCanPrompt = isDisconnect;
            if (isCanPrompt)
            {
                if (isDisconnect)
                    "PromptNetDisconnect".Appoints<INotice>("", null);
            }
            return isDisconnect;
        }

        public bool isShowNetError = true;

        public bool HasToken
        {
            // Not a pure read: when Token is empty, it is first filled from the profile proxy's
            // AccessToken.
            get
            {
                SetTokenFromProfile();
                return !Token.IsNullOrEmpty();
            }
        }

        public string Host { get; private set; } = string.Empty;

        public string Token
        {
            get; set;
        } = string.Empty;

        public string TokenExpireAction { get; set; }

        public string AccessRefreshToken { get; private set; } = string.Empty;

        public int GetTokenCount { get; private set; }
        public int RequestSendCount { get; private set; }
        public int TokenRefreshCount { get; private set; }

        /// <summary>
        /// One-shot flag. The next request that does not need a token fetch is sent at once without
        /// flushing the queue, and the flag is cleared.
        /// </summary>
        public bool IsForceSend { get; set; }
        /// <summary>
        /// Makes new requests wait, and makes the scheduled fetch ask for a refresh instead of a
        /// new token. SetToken clears it once a non-empty token arrives.
        /// </summary>
        public bool IsNeedRefreshToken { get; set; }

        public bool IsNetConnected
        {
            get
            {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }

        public string Gateway { get; private set; }

        public string Port { get; private set; }

        public bool IsLoginSend { get; set; }
        /// <summary>
        /// Lists the actions whose requests may wait in the queue. Requests for any other action
        /// are disposed when they cannot be sent.
        /// </summary>
        public List<string> ExpirelessActions { get; set; }

        public NetDistributer()
        {
            RequestSendCount = 0;
            mLocalsManager = Singletons<LocalsManager>.Instance;
            mIsNeedSyncProfileCert = false;
            mSbd = new StringBuilder();
            mReadyForSendRequests = new KeyValueList<int, GameHTTPToken>();
            mWaiteToSendRequests = new Queue<GameHTTPToken>();

            mRecivedResultMap = new KeyValueList<int, JSONObject>();
            mResultRecivedIDMap = new KeyValueList<JSONObject, int>();
        }

        public void SetServer(string gateway, string port, bool isInitRestartCallback = true)
        {
            Port = port;
            Gateway = gateway;
            Host = port.IsNullOrEmpty() ? gateway.Append(ref mSbd, "/") : gateway.Append(ref mSbd, PORT_SPLITER, port, "/");

            // Registers OnRestart, so an application restart drops all pending requests and the
            // token.
            if (isInitRestartCallback)
                "AddApplicationRestart".Emit<Action>(new Action(OnRestart), "GetActionNotice");
        }

        private void OnRestart()
        {
            Utils.Reclaim(ref mReadyForSendRequests, false, true);
            Utils.Reclaim(ref mWaiteToSendRequests, false, true);
            Utils.Reclaim(ref mRecivedResultMap, false, false);
            Utils.Reclaim(ref mResultRecivedIDMap, false, false);

            // Resetting RequestSendCount restarts receive IDs at 0, which stays consistent only
            // because the ready map was emptied above.
            mErrorResult = null;
            RequestSendCount = 0;
            ResetToken();
        }

        public void ResetToken()
        {
            SetToken(string.Empty, null);
        }

        /// <summary>
        /// Takes a request from the pool, points it at Host + action, and gives it the current
        /// RequestSendCount as its receive ID. For example, the first request after start or
        /// restart gets ID 0 and the counter moves to 1. The request is registered under that ID so
        /// Distributes can find it when the reply arrives.
        /// </summary>
        public GameHTTPToken GetGameHTTPRequest(ref string action, string requestMethod)
        {
            GameHTTPToken request = Pooling<GameHTTPToken>.From();
            request.ConnectFrequency = mConnectFrequecy;

            request.Reinit(Host + action, requestMethod);
            request.Action = action;
            request.SetReciveID(RequestSendCount);

            mReadyForSendRequests[RequestSendCount] = request;

            RequestSendCount++;

            return request;
        }

        public void SetTimeOut(float timeOut, float frequency)
        {
            TimeOut = timeOut;
            mConnectFrequecy = frequency;
        }

        private void TryInitProfileAndLocalDataRef()
        {
            if (mPlayerLocals == null)
                mPlayerLocals = Singletons<PlayerLocalData>.Instance;

            if (mProfile == null)
            {
                // The first time the proxy is found, if SetToken ran earlier, the tokens held here
                // are pushed into it.
                mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);

                if (mProfile != null && mIsNeedSyncProfileCert)
                {
                    mIsNeedSyncProfileCert = false;
                    mProfile.AccessToken = Token;
                    mProfile.RefreshToken = AccessRefreshToken;

                    Singletons<TesterApp>.Instance.TestAlwalsExpire();
                }
            }
        }

        private void SetTokenFromProfile(bool isCheckTokenEmpty = true)
        {
            TryInitProfileAndLocalDataRef();

            // With isCheckTokenEmpty set, a token already held here wins; otherwise the profile's
            // value replaces it.
            if (isCheckTokenEmpty && !string.IsNullOrEmpty(Token))
                return;

            Token = mProfile != null ? mProfile.AccessToken : string.Empty;
        }

        private void SetTokenFromLocalData(bool isCheckTokenEmpty = true)
        {
            TryInitProfileAndLocalDataRef();

            if (isCheckTokenEmpty && !string.IsNullOrEmpty(Token))
                return;

            // Falls back to the access token kept in player local data and mirrors it into the
            // profile, so both agree.
            Token = mPlayerLocals.PlayerInfo.access_token ?? string.Empty;

            if (mProfile != null)
                mProfile.AccessToken = Token;
        }

        private void CheckTokenParam(ref KeyValueList<string, string> formFields)
        {
            // The token is looked up in local data, then the profile via HasToken, and added as
            // access_token only when one exists. Without a token, a connected request is queued by
            // CheckTokenExpireOrSend instead of sent.
            SetTokenFromLocalData();

            if (HasToken)
                formFields.Put("access_token", Token);
        }

        private void CheckTokenParam(ref WWWForm formFields)
        {
            SetTokenFromLocalData();

            if (HasToken)
                formFields.AddField("access_token", Token);
        }

        private void CheckSendOrEnqueue(ref GameHTTPToken request, bool isSend)
        {
            // Starts as "wait" when offline, when isSend is false, or when a refresh is pending.
            // When the network is reachable, CheckTokenExpireOrSend overwrites this value from the
            // token state. Offline, the disconnect notice is raised and RequestWaiting queues or
            // drops the request.
            bool isWaiteToSend = !IsNetConnected || !isSend || IsNeedRefreshToken;

            if (IsNetConnected)
                CheckTokenExpireOrSend(ref request, ref isWaiteToSend);
            else
                "PromptNetDisconnect".VarEnd<INotice>("Notice");
            
            if (isWaiteToSend)
                RequestWaiting(ref request);
        }

        private void CheckTokenExpireOrSend(ref GameHTTPToken request, ref bool isWaiteToSendRef)
        {
            // There are three outcomes. With no usable token and no fetch running, the request
            // waits and a fetch is scheduled. With IsForceSend, the request is sent once without
            // flushing the queue. Otherwise the request waits only if a fetch is already running.
            isWaiteToSendRef = WillGetToken();

            if (WillGetToken())
            {
                mIsGetingNewToken = true;
                // The flag is set before the deferred call, so requests arriving in the meantime
                // are queued rather than starting more fetches.
                Singletons<GameUpdater>.Instance.CallLater(GetTokenLater);
            }
            else if (IsForceSend)
            {
                IsForceSend = false;
                request.Send(RecivedResult, NetError);
            }
            else
            {
                SendWhenTokenNormal(ref request);

                // SendWhenTokenNormal sends nothing while a fetch runs, so the request must be
                // queued in that case or it would be lost.
                isWaiteToSendRef = mIsGetingNewToken;
            }
        }

        private void SendWhenTokenNormal(ref GameHTTPToken request)
        {
            if (!mIsGetingNewToken)
            {
                // A request dequeued by Commit is sent as is; calling Commit here would pull the
                // next queued request and chain through the whole queue.
                if (mIsSendFromQueue)
                {
                    mIsSendFromQueue = false;
                    request.Send(RecivedResult, NetError);
                }
                else
                {
                    // Queued requests go first: Commit sends one queued request, and this request
                    // is sent directly after it.
                    Commit();
                    request.Send(RecivedResult, NetError);
                }
            }
        }

        private void GetTokenLater(int time)
        {
            // Deferred through GameUpdater.CallLater; the time argument is unused. Which notice
            // goes out depends on IsNeedRefreshToken when the call runs, not when it was
            // scheduled.
            if (IsNeedRefreshToken)
                "RefreshNetToken".VarEnd<IProfileNetNotice>("NetNotice");
            else
                "CreateNetToken".VarEnd<IProfileNetNotice>("NetNotice");
        }

        private bool WillGetToken()
        {
            // Example: an empty Token, no pending refresh and no running fetch gives true. The
            // same state with mIsGetingNewToken set gives false, so only one fetch is started at a
            // time.
            return ((!HasToken) || IsNeedRefreshToken) && !mIsGetingNewToken;
        }

        private void RequestWaiting(ref GameHTTPToken request)
        {
            // Only requests whose action is in ExpirelessActions are kept for a later Commit; the
            // rest are disposed instead of waiting.
            if (ExpirelessActions.Contains(request.Action))
                mWaiteToSendRequests.Enqueue(request);
            else
                request.Dispose();
        }

        // expire..
        public void WillRefreshToken(string expireAction = "")
        {
            // Records which action ran into the expiry and counts the attempt; SetToken later
            // clears both TokenExpireAction and TokenRefreshCount.
            TokenExpireAction = expireAction;

            NoticeManagerExtensions.Dispatch(Consts.NOTICE_WILL_GET_NET_TOKEN, true);

            IsLoginSend = false;

            AccessRefreshToken = string.Empty;
            IsNeedRefreshToken = !AccessRefreshToken.IsNullOrEmpty();

            TokenRefreshCount++;
        }

        private void AddTokenCallback(ref GameHTTPToken request, ref Action<JSONObject> successed, ref Action<JSONObject> failed)
        {
            // Callbacks are added to the request's delegates, so they run alongside any already
            // attached. This matters for existing requests passed to the ref overloads.
            if (failed != null)
                request.OnFailed += failed;

            if (successed != null)
                request.OnSuccessed += successed;
        }

        public GameHTTPToken SendPOST(string action, ref WWWForm POSTParams, Action<JSONObject> successed = null, Action<JSONObject> failed = null, bool isSend = true)
        {
            // Order matters: the receive ID is taken first, the token is added to the form before
            // the form is attached, and callbacks are in place before CheckSendOrEnqueue may send.
            GameHTTPToken request = GetGameHTTPRequest(ref action, GameHTTPToken.REQUEST_METHOD_POST);

            CheckTokenParam(ref POSTParams);

            request.FormData = POSTParams;

            AddTokenCallback(ref request, ref successed, ref failed);

            CheckSendOrEnqueue(ref request, isSend);

            return request;
        }

        /// <summary>
        /// For a request already made by GetGameHTTPRequest. It keeps its receive ID and ready-map
        /// entry; only the form, callbacks and send decision are set here.
        /// </summary>
        public void SendPOST(ref GameHTTPToken request, ref WWWForm POSTParams, Action<JSONObject> successed = null, Action<JSONObject> failed = null, bool isSend = true)
        {
            CheckTokenParam(ref POSTParams);

            request.FormData = POSTParams;

            AddTokenCallback(ref request, ref successed, ref failed);

            CheckSendOrEnqueue(ref request, isSend);
        }

        public GameHTTPToken SendGET(string action, ref KeyValueList<string, string> formFields, Action<JSONObject> successed = null, Action<JSONObject> failed = null, bool isSend = true)
        {
            GameHTTPToken request = GetGameHTTPRequest(ref action, GameHTTPToken.REQUEST_METHOD_GET);

            CheckTokenParam(ref formFields);

            request.GETParam = formFields;

            AddTokenCallback(ref request, ref successed, ref failed);

            CheckSendOrEnqueue(ref request, isSend);

            return request;
        }

        public void SendGET(ref GameHTTPToken request, ref KeyValueList<string, string> formFields, Action<JSONObject> successed = null, Action<JSONObject> failed = null, bool isSend = true)
        {
            CheckTokenParam(ref formFields);
            
            request.GETParam = formFields;

            AddTokenCallback(ref request, ref successed, ref failed);

            CheckSendOrEnqueue(ref request, isSend);
        }

        private void NetError(HTTPRequest request, RequesetErrorInfo errorInfo)
        {
            Singletons<Tester>.Instance.Log(ColorType.Warn, errorInfo.errorDecs);
            Singletons<Tester>.Instance.Log(ColorType.Error, errorInfo.errorContent);

            // Error callbacks receive the base HTTPRequest, but requests made here are
            // GameHTTPToken, which carries Action and the callbacks.
            GameHTTPToken honorRequest = request as GameHTTPToken;

            "CheckNetRequestActionCode".Var(honorRequest.Action).Var(errorInfo).VarEnd<INotice>("Notice");

            // Unless a refresh is pending, a transport error discards the token in memory and
            // local data and marks the device logged out. The resent copy is then queued until a
            // new token arrives, or dropped if its action is not expireless.
            if (!IsNeedRefreshToken)
                ClearToken();

            // The not-found flag covers a single error: this request fails with nullJO, the flag
            // is reset, and later errors resend as usual.
            if (mIsNetActionNotFound)
            {
                honorRequest.OnFailed?.Invoke(JSONObject.nullJO);
                mIsNetActionNotFound = false;
            }
            else
                WillResend(honorRequest);
        }

        private void ClearToken()
        {
            // The profile proxy is not cleared here; SetTokenFromLocalData writes the now-empty
            // local token into it on the next request.
            Token = string.Empty;
            AccessRefreshToken = string.Empty;

            var playerInfo = mPlayerLocals.PlayerInfo;
            playerInfo.access_token = Token;
            playerInfo.refresh_token = AccessRefreshToken;
            mPlayerLocals.DeviceInfo.is_login = false;
        }

        public void SetToken(string newToken, string refreshToken = null)
        {
            // Logs only when the token actually changes.
            Singletons<Tester>.Instance.Log(ColorType.Log, newToken != Token, "log: Token is changed.");

            Token = newToken;
            AccessRefreshToken = refreshToken;
            TokenExpireAction = string.Empty;

            TokenRefreshCount = 0;

            TryInitProfileAndLocalDataRef();
            CheckNeedSyncProfileCert();
            CheckPlayerLocalInfoTokens();
            // The fetch and refresh flags are cleared only for a non-empty token, so ResetToken's
            // empty token leaves a running fetch marked as running.
            ResetTokenGetingFlag();

            // Counts every SetToken call, including resets to empty.
            GetTokenCount++;
        }

        private void ResetTokenGetingFlag()
        {
            if (mIsGetingNewToken && !Token.IsNullOrEmpty())
                mIsGetingNewToken = false;

            if (IsNeedRefreshToken && !Token.IsNullOrEmpty())
                IsNeedRefreshToken = false;
        }

        private void CheckNeedSyncProfileCert()
        {
            if (mProfile != null)
            {
                mProfile.AccessToken = Token;
                mProfile.RefreshToken = AccessRefreshToken;
            }
            else
                mIsNeedSyncProfileCert = true;
        }

        private void CheckPlayerLocalInfoTokens()
        {
            var playerInfo = mPlayerLocals.PlayerInfo;

            // Only empty slots in local data are filled; an existing stored token is left
            // unchanged.
            if (playerInfo.access_token.IsNullOrEmpty())
                playerInfo.access_token = Token;

            if (playerInfo.refresh_token.IsNullOrEmpty())
                playerInfo.refresh_token = AccessRefreshToken;
        }

        private void CheckSuccess(ref GameHTTPToken request, ref JSONObject tokenJSON)
        {
            if (request.OnSuccessed != null)
                request.OnSuccessed(tokenJSON);
        }

        private GameHTTPToken RemoveRequestAfterRecived(int reciveID)
        {
            // Returns null for an unknown ID, such as a request already removed by WillResend.
            // Trimming happens only while more than TRIM_REQUEST_MAX entries remain.
            GameHTTPToken getResult = mReadyForSendRequests.Remove(reciveID);
            int dicSize = mReadyForSendRequests.Size;

            if (dicSize > TRIM_REQUEST_MAX)
                mReadyForSendRequests.TrimExcess();

            return getResult;
        }

        public JSONObject GetRecivedResultByID(int recivedID)
        {
            // Holds an entry only while OnSuccessed for that ID is running.
            return mRecivedResultMap[recivedID];
        }

        public int GetReciveIDByResult(ref JSONObject result)
        {
            // Returns int.MaxValue rather than throwing when the result is not mapped, which is
            // always the case outside a success callback.
            return mResultRecivedIDMap.IsContainsKey(result) ? mResultRecivedIDMap[result] : int.MaxValue;
        }

        private void Distributes(int retCode, int reciveID, ref JSONObject requestResultJSON)
        {
            // A reply whose ID is no longer in the ready map runs no callbacks.
            GameHTTPToken request = RemoveRequestAfterRecived(reciveID);

            if (request != null)
            {
                if (retCode == RESULT_STATU_SUCCESS)
                {
                    // On success, the callback receives only the "result" field, and the caller's
                    // JSON reference is replaced with it.
                    requestResultJSON = requestResultJSON[KEY_RESULT];
                    // Both maps are filled before the callback, so it can look up its own receive
                    // ID or result.
                    mRecivedResultMap[reciveID] = requestResultJSON;
                    mResultRecivedIDMap[requestResultJSON] = reciveID;

                    CheckSuccess(ref request, ref requestResultJSON);

                    // These logs report entries that vanished during the callback; the entries are
                    // removed afterwards either way.
                    Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, ColorType.Error, !this.mRecivedResultMap.IsContainsKey(reciveID), "error: Net recive id is missing..");
                    Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, ColorType.Error, !mResultRecivedIDMap.IsContainsKey(requestResultJSON), "error: Net result map value is missing..");

                    mRecivedResultMap.Remove(reciveID);
                    mResultRecivedIDMap.Remove(requestResultJSON);
                }
                else
                {
                    // Held so that ResultError and OnFailed both see the full error reply,
                    // including ret_msg and ret_code.
                    mErrorResult = requestResultJSON;
                    
                    ResultError(retCode);
                    request.OnFailed?.Invoke(requestResultJSON);
                    mErrorResult = null;
                }
            }

            // The request returns to the pool after its callbacks, so a callback that keeps a
            // reference to it may later see it reused.
            Pooling<GameHTTPToken>.To(request);
        }

        private void RecivedResult(int reciveID, byte[] param)
        {
            // server data return
            IResultData resultDatwLoadFromPool = mResultDataAliasName.Resolve<IResultData>();
            // With no parser available, the reply is ignored and the request stays in the ready
            // map.
            if (resultDatwLoadFromPool == null)
            {
                return;
            }
            resultDatwLoadFromPool.Bytes = param;
            // The parser fills retCode and ResultJSON from the bytes; both are read before the
            // parser is stored back under its alias.
            mParseServerResultMethod.Appoints<IResultData>("ResultData", resultDatwLoadFromPool);

            int retCode = resultDatwLoadFromPool.retCode;
            JSONObject resultJSON = resultDatwLoadFromPool.ResultJSON;

            mResultDataAliasName.Store(resultDatwLoadFromPool);

            // A 540 reply is only reported. The request is not distributed, so it keeps its
            // ready-map entry, no callback runs, and Commit is not called.
            if (retCode == RESULT_STATU_SERVER_DATA_ERROR)
            {
                ResultError(retCode);
            }
            else
            {
                Distributes(retCode, reciveID, ref resultJSON);

                // Each handled reply lets one queued request go out, so a backlog drains one
                // request per reply.
                Commit();
            }
        }

        private void ResultError(int retCode)
        {
            Singletons<Tester>.Instance.Log(ColorType.Dubug, retCode.ToString());

            // Tips come from ret_msg of the held error reply. They are empty for a 540 from
            // RecivedResult, where no reply is held.
            string tips = mErrorResult && mErrorResult.HasField("ret_msg") ? mErrorResult["ret_msg"].str : "";
            string result = "";
            switch (retCode)
            {
                // A 400 whose message contains SQLSTATE is logged raw; otherwise a localized
                // parameter-error text is built and the server's code appended.
                case RESULT_STATU_PARAM_ERROR:
                    if (tips.Contains("SQLSTATE"))
                        Singletons<Tester>.Instance.Log(Singletons<TesterApp>.Instance, ColorType.Error, $"error: {tips}");
                    else
                    {
                        result = string.Format(mLocalsManager.Language("game_parameter_error2"));
                        Singletons<TesterApp>.Instance.GetServerRetMsgByAppend(ref result, mErrorResult[KEY_RESULT_CODE].str);
                    }
                    break;

                case RESULT_STATU_SERVER_DATA_ERROR:
                    Singletons<Tester>.Instance.Log(ColorType.Trace);
                    result = string.Format(mLocalsManager.Language("server_result_error"), retCode);
                    break;
            }

            // Any path that leaves result empty (other codes, or a 400 with SQLSTATE) passes false
            // as the log condition.
            Singletons<Tester>.Instance.Log(ColorType.Error, !result.IsNullOrEmpty(), $"error: Net error --- {result}, ret code is {retCode}");
        }

        public void NetActionNotFound()
        {
            mIsNetActionNotFound = true;
        }

        private void WillResend(GameHTTPToken request)
        {
            if (request == null)
                return;

            // The old request is flagged here and its entry removed at the end. The copy is a new
            // request with a new receive ID.
            request.WillResend = true;

            GameHTTPToken newRequest = null;
            if (request.RequestMethod == GameHTTPToken.REQUEST_METHOD_GET)
            {
                // its own fields: the old request's are cleared when it goes back to its pool
                KeyValueList<string, string> param = null;
                request.GETParam.Clone(ref param);
                newRequest = SendGET(request.Action,
                                     ref param,
                                     request.OnSuccessed,
                                     request.OnFailed, false);
            }
            else if (request.RequestMethod == GameHTTPToken.REQUEST_METHOD_POST)
            {
                WWWForm param = request.FormData;
                newRequest = SendPOST(request.Action,
                                      ref param,
                                      request.OnSuccessed,
                                      request.OnFailed, false);
            }

            // ParamsCacher is carried over, so the copy keeps whatever was cached on the original.
            if (newRequest != null)
                newRequest.ParamsCacher = request.ParamsCacher;

            RemoveRequestAfterRecived(request.ReciveID);
        }

        public bool Commit()
        {
            // Sends at most one queued request per call and returns whether the queue had one.
            // NetStateAppStartUp uses this to decide on its fallback.
            bool isWaitToSendQueueHasRequest = mWaiteToSendRequests.Count > 0;
            
            mIsSendFromQueue = isWaitToSendQueueHasRequest;
            if (isWaitToSendQueueHasRequest)
            {
                GameHTTPToken requestFromQueue = mWaiteToSendRequests.Dequeue();

                // will get one request from in wait
                RefreshRequestParams(ref requestFromQueue);

                // Passed as isSend. The dequeued request still returns to the queue if offline or
                // a fetch is pending, and mIsSendFromQueue stops SendWhenTokenNormal from calling
                // Commit again.
                bool isWaiteToSend = true;
                CheckSendOrEnqueue(ref requestFromQueue, isWaiteToSend);
            }

            return isWaitToSendQueueHasRequest;
        }

        private void RefreshRequestParams(ref GameHTTPToken request)
        {
            // The token may have changed while the request waited, so its parameters are refreshed
            // and the current token is added again before resending.
            request.RefreshParams();

            // Any method other than GET is treated as a POST form.
            if (request.RequestMethod == GameHTTPToken.REQUEST_METHOD_GET)
            {
                var getFormFields = request.GETParam;
                CheckTokenParam(ref getFormFields);
            }
            else
            {
                var postFormFields = request.FormData;
                CheckTokenParam(ref postFormFields);
            }
        }
    }
}
