/*
 * Checks the app version against the server and handles forced updates. A check request registers
 * OnGetNewToken and sends a GET whose parameters are rebuilt from the current services whenever
 * the request's parameter cache refreshes. The response stores the download link and the server
 * version. A forced update opens a message whose callback opens the link; otherwise the stored
 * completion runs, unless a missing token is to be fetched first. Server and local version codes
 * are compared as integers to decide examine mode.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using System;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// 网络版本变化器
    /// </summary>
    public class NetAppVersionCommand : Command
    {
        #region ************ 子命令 ************
        /// <summary>
        /// 检测版本
        /// </summary>
        public const int SUB_CHECK_APP_VERSION = 0;
        /// <summary>
        /// 更新应用
        /// </summary>
        public const int SUB_UPDATE_APP = 1;
        #endregion
        /// <summary>是否在检测到空token时自动获取token</summary>
        [SerializeField, Tooltip("是否在检测到空token时自动获取token")]
        private bool m_GetNewTokenAfterTokenEmpty;
        /// <summary>最新安装包的链接</summary>
        private string mNewerAppURL = string.Empty;
        /// <summary>检测成功后的回调</summary>
        private Action mCompletion;

        /// <summary>
        /// True only when a server version is known and the local code is higher as an integer, for
        /// example local "105" against server "104"; int.Parse throws if either string is not an
        /// integer.
        /// </summary>
        public static bool IsExamining()
        {
            return !string.IsNullOrEmpty(ServerAppVersion) && int.Parse(Singletons<Services>.Instance.AppVersion) > int.Parse(ServerAppVersion);
        }

        public static string ServerAppVersion { private set; get; }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            var current = param as IResVersionNetNotice;
            SendNetRequest(param.SubCommand, current.Completion);
        }

        private void SendNetRequest(int subCommand, Action completion)
        {
            string action = string.Empty;
            var services = Singletons<Services>.Instance;
            KeyValueList<string, string> param = new KeyValueList<string, string>();

            switch (subCommand)
            {
                default:
                    break;
                case SUB_CHECK_APP_VERSION:
                    IOCExtensions.AddNotices(OnGetNewToken);
                    action = "v1/Version/getAppVersionIsUpdate";
                    param.Put("app_type", services.DeviceOS.ToString());
                    param.Put("version_code", services.AppVersion);
                    param.Put("channel", services.Channel);
                    param.Put("subject", services.CurrentGameID.ToString());
                    break;
                case SUB_UPDATE_APP:
                    UpdateApplication();
                    break;
            }

            // The completion is kept until the response arrives, and OnGetSuccess clears it the
            // first time it gets past the forced-update check.
            mCompletion = completion;
            var request = Singletons<NetDistributer>.Instance.SendGET(action, ref param, OnGetSuccess);

            // Replacing the cacher and hooking OnRefresh lets the GET parameters be refilled from
            // the live services each time the cacher refreshes them.
            request.ParamsCacher = new NetParamsCacher(request);
            var cacher = request.ParamsCacher;
            cacher.OnRefresh += RefreshNetAppVersionParams;
        }

        private void RefreshNetAppVersionParams(GameHTTPToken request)
        {
            var param = request.GETParam;
            var services = Singletons<Services>.Instance;
            param.Put("app_type", services.DeviceOS.ToString());
            param.Put("version_code", services.AppVersion);
            param.Put("channel", services.Channel);
            param.Put("subject", services.CurrentGameID.ToString());
            Debug.Log(request.Action + " refresh params");
        }

        private void UpdateApplication()
        {
            Application.OpenURL(mNewerAppURL);
            // The updating message is opened in a later update through CallLater, after the URL
            // has been handed to the system.
            Singletons<GameUpdater>.Instance.CallLater(AfterNewAppGet);
        }

        private void AfterNewAppGet(int time)
        {
            NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_APP_UPDATING, false);
            var currentMsgArg = MessageArg.CreateMessage("应用正在更新，我们将给您带来更多精彩内容", " ");
            UIService<UIManager>.Instance.OpenUI(this, currentMsgArg);
        }

        private void OnGetSuccess(JSONObject obj)
        {
            var result = JsonUtility.FromJson<GetAppVersionUpdate>(obj.ToString());
            mNewerAppURL = result.resource_url;
            // An empty version code leaves the previously stored server version in place.
            if (string.IsNullOrEmpty(result.version_code) == false)
            {
                ServerAppVersion = result.version_code;
            }
            if (HasNewestApp(ref result))
            {
                //强制显示页面
                NoticeManagerExtensions.Dispatch(CoreConsts.FNOTICE_APP_NEED_UPDATE, false);

                //提示有新应用发布，是否现在更新
                var currentMsgArg = MessageArg.CreateMessage(Singletons<LocalsManager>.Instance.Language("update_new_version_app"), " ",
                                                             UpdateApplication);
                UIService<UIManager>.Instance.OpenUI(this, currentMsgArg);
                // A forced update returns early, so the completion is neither run nor cleared.
                return;
            }

            if (mCompletion != null)
            {
                SetAppRunMode(ref result);
                // When a token is about to be fetched, the completion is skipped but still
                // cleared, so it never runs for this response.
                if (WillUptateToken() == false)
                {
                    mCompletion();
                }

                mCompletion = null;

            }
        }

        private bool WillUptateToken()
        {
            var userToken = Singletons<PlayerLocalData>.Instance.PlayerInfo.access_token;
            // All three must hold: the option is on, the saved access token is empty, and the
            // distributer has no token.
            bool willUpdateToken = m_GetNewTokenAfterTokenEmpty && string.IsNullOrEmpty(userToken) &&
                                        !Singletons<NetDistributer>.Instance.HasToken;
            if (willUpdateToken)
            {
                "SetNetResult".Var(0).Var(false).VarEmpty<GameServerResult>().VarEnd<INetResultNotice>("NetResultNotice", null);
            }
            return willUpdateToken;
        }

        private void SetAppRunMode(ref GetAppVersionUpdate result)
        {
            if (result.version_code != null)
            {
                // Uses the same rule as IsExamining: local 105 against server 104 turns examine
                // mode on, and an equal or lower local code turns it off.
                var appServerVerson = int.Parse(result.version_code);
                var appVerson = int.Parse(Singletons<Services>.Instance.AppVersion);
                Singletons<LocalsManager>.Instance.IsExamine = appVerson > appServerVerson ? true : false;
            }
        }

        private bool HasNewestApp(ref GetAppVersionUpdate result)
        {
            // This is a string comparison with Application.version rather than the integer
            // AppVersion used elsewhere, so any textual difference counts.
            return (result.is_update && result.force_upgrade == "1" && result.version_code != Application.version);
        }

        [RegisterNotification(Consts.NOTICE_WILL_GET_NET_TOKEN, true, 4)]
        private void OnGetNewToken(ref INotice param)
        {
            // Acts only when the expired request was the version check itself.
            if (Singletons<NetDistributer>.Instance.TokenExpireAction ==
                "v1/Version/getAppVersionIsUpdate")
            {
                var UserInfo = Singletons<PlayerLocalData>.Instance;
                var gProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                if (gProxy != null)
                {
                    // When a profile proxy exists, its clear method is the callback; otherwise
                    // clearing waits for the game-data-inited notice, when the proxy is fetched.
                    UserInfo?.CleanUserInfos(gProxy.OnClearDataInfo);
                }
                else
                {
                    UserInfo?.CleanUserInfos(WillClearUserData);
                }
            }
        }

        private void WillClearUserData()
        {
            IOCExtensions.AddNotices(OnGameDataInited);
        }

        [RegisterNotification(Consts.NOTICE_GAME_DATA_INITED, true, 4)]
        private void OnGameDataInited(ref INotice param)
        {
            ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).OnClearDataInfo();
        }

        public override int Name => Consts.COMMAND_NET_VERSION;
    }
}
