/*
 * Decides at startup how the player enters the app: auto login with a stored token, the forced
 * login page, guest mode, or straight to the main view. Commit first fetches the profile proxy and
 * local data, then registers notices, then branches on IsLogined and access_token. Auto login
 * fills the shared NetLogin component and hands it to the NetSystem. The reply comes back through
 * LoginCallBack, and the child-info result comes back through GetChildInfoCallBack, reached
 * directly or through Notify. A successful login dispatches the login-succeeded notice and calls
 * QueueNext. The other paths end in LoginNormal, which also calls QueueNext.
 */
using UnityEngine.Events;
using Jalnera.Applications;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// Login Check process, use for mainest startup with guest mode or login steam.
    /// </summary>
    public class LoginCheckProcess : MainProcessComponent, IObserver
    {
        #region Notice Callback Definition
        /// <summary>
        /// Both delegates are registered with IOCManager in ListenNotices and set to null again in
        /// QueueNext.
        /// </summary>
        public Jalnera.Framework.Managers.NoticeDelegate OnQuitLogin;
        public Jalnera.Framework.Managers.NoticeDelegate OnLoginSuccessed;
        #endregion

        private ProfileProxy mProfileProxy;
        private PlayerLocalData mPlayerLocalData;
        private NetLoginInfoComponent mNetLoginComponent;

        /// <summary>
        /// LoginNormal reads these flags. Force login wins over guest mode, and when neither is set
        /// the main view opens directly.
        /// </summary>
        public bool applyGuestMode = false;
        public bool applyPWDLogin = false;
        public bool applyForceLogin = false;


        #region IEntitasComponent Inheritance

        /// <summary>
        /// Called when the command is beginned.
        /// </summary>
        public LoginCheckProcess() :
            base()
        {
            this.gameObject.name = "AutoLoginProcess";
            // Looked up once per instance; AutoLogin writes its request fields into this shared
            // component.
            mNetLoginComponent = FinessECS.FindComponent<NetLoginInfoComponent>("NetLogin");
        }

        /// <summary>
        /// Do the commands.
        /// </summary>
        public override void Commit()
        {
            base.Commit();
            // Order matters: CheckLoginMode reads mPlayerLocalData, which EnsureNotEmpty supplies.
            EnsureNotEmpty();
            ListenNotices();
            CheckLoginMode();
        }

        #endregion
        /// <summary>
        /// The base invokes OnNextUnit first, and only then are both notice delegates dropped.
        /// </summary>
        public override void QueueNext()
        {
            base.QueueNext();

            OnQuitLogin = null;
            OnLoginSuccessed = null;
        }
        #region Auto Login Mode

        /// <summary>
        /// The proxy is fetched and this object registered as its observer only on the first call,
        /// so a repeated Commit does not register it twice. Once registered, the proxy's notices
        /// reach Notify.
        /// </summary>
        private void EnsureNotEmpty()
        {
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                mProfileProxy.Register(this);
            }
            if (mPlayerLocalData == null)
            {
                mPlayerLocalData = Singletons<PlayerLocalData>.Instance;
            }
        }

        private void ListenNotices()
        {
            IOCManager.AddNotices(this.OnLoginSuccessed);
            IOCManager.AddNotices(this.OnQuitLogin);
            Consts.NOTICE_NET_COMMON.AddNotice(LoginCallBack); // a plain listener, kept past the SMS code's answer until the login's
        }

        /// <summary>
        /// Only a logged-in player with a non-empty token auto logs in. For example, IsLogined true
        /// with an empty token goes to LoginNormal, and IsLogined false goes to LoginNormal
        /// whatever the token holds.
        /// </summary>
        private void CheckLoginMode()
        {
            var access_token = mPlayerLocalData.PlayerInfo.access_token;

            if (mPlayerLocalData.IsLogined)
            {
                if (access_token.IsNullOrEmpty())
                {
                    LoginNormal();
                }
                else
                {
                    AutoLogin();
                }
            }
            else
            {
                LoginNormal();
            }
        }

        /// <summary>
        /// Closes the loading widget, picks a branch, and then always calls QueueNext. The queue
        /// therefore moves on without waiting for a guest-data request sent by GuestMode.
        /// </summary>
        private void LoginNormal(){
            Singletons<Tester>.Instance.Log(-1, new string[] { "login channel : " + mPlayerLocalData.PlayerInfo.login_channel });

            var widget = FinessECS.GetUIAgent<Jalnera.Applications.UI.PartsUIAgent>("LoadingWidget", new string[] { "UISystem" });
            widget.IsClose = true;

            if(applyForceLogin){
                ForceLoginMode();
            }else if(applyGuestMode){
                GuestMode();
            }else{
                DirectShowMainestView();
            }
            this.QueueNext();
        }
        
        private void DirectShowMainestView(){
            IOCManager.Appoint<INotice>("ShowMainest", null, "GetStringNotice");
            SetNetAccessingVisible(false);
        }
        private void ForceLoginMode()
        {
            IOCManager.Appoint<INotice>("ShowStartPageLogin", null, "GetStringNotice");
            ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage");

            SetNetAccessingVisible(false);
        }
        private void GuestMode(){
            // A guest without an account id asks the server for guest data; a guest with one goes
            // straight to the main view.
            if (mProfileProxy.AccountId.IsNullOrEmpty())
            {
                IOCExtensions.Appoints<INotice>("GetGuestDataFromServer", "Notice");
            }else{
                DirectShowMainestView();
            }
        }

        /// <summary>
        /// Flags the mission proxy as auto login when it exists, then shows the net-accessing
        /// indicator.
        /// </summary>
        private void AutoLogin()
        {
            Singletons<Tester>.Instance.Log(-1, new string[] { "正在自动登录……" });
            var missionProxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            if (missionProxy != null)
            {
                missionProxy.AutoLogin = true;
            }

            SetNetAccessingVisible(true);
            // Drops the plain listener added in ListenNotices. LoginCallBack also carries a
            // RegisterNotification attribute for the same notice.
            IOCManager.RemoveNotices(Consts.NOTICE_NET_COMMON, LoginCallBack);

            mNetLoginComponent.accountID = mProfileProxy.AccountId;
            // NetChildInfoFailed reads this flag back to choose between refreshing the token and a
            // normal login.
            mNetLoginComponent.isCertAutoLogin = true;
            mNetLoginComponent.loginType = 2;
            mNetLoginComponent.Vaild = true;

            // Reporting the changed component to the NetSystem is what sends the login request.
            FinessECS.SystemChanged(mNetLoginComponent, new string[] { "NetSystem" });
        }
        private void SetNetAccessingVisible(bool value){
            IOCManager.Emit<bool>("ShowNetAccessing", value, "GetBoolNotice", "");
        }

        [RegisterNotification(Consts.NOTICE_NET_COMMON, true, 4)]
        private void LoginCallBack(ref INotice param)
        {
            var res = param as NetResultNotice;
            var netTaskID = res.NetTaskID;

            // Only task ids 2 and 4 are handled. A failure of either falls back to LoginNormal,
            // but only a success of task 2 continues the login; a success of task 4 does nothing
            // here.
            if (netTaskID == 2 || netTaskID == 4)
            {
                var userInfo = res.GetNetResult<UserDataInfo>();
                if (res.IsNetSuccess)
                {
                    if (res.NetTaskID == 2)
                    {
                        // Logged in: later replies with the same task id (v1/Course/getPreCourse) are not logins.
                        IOCManager.RemoveNotices(Consts.NOTICE_NET_COMMON, LoginCallBack);
                        Singletons<TesterApp>.Instance.IsChildrenInfoError(userInfo.client_user_id, 2);
                        // GetChildInfoCallBack is passed along, so the child-info answer comes
                        // back to this process.
                        mProfileProxy.UpdateAfterLogin(ref userInfo, GetChildInfoCallBack, true, true);
                    }
                }
                else
                {
                    LoginNormal();
                }
            }
        }

        private void GetChildInfoCallBack(ref INotice param)
        {
            var result = param as NetResultNotice;
            if (result.IsNetSuccess)
            {
                NetChildInfoSuccess(ref result);
            }
            else
            {
                NetChildInfoFailed();
            }
        }

        private void NetChildInfoSuccess(ref NetResultNotice result)
        {
            // A successful reply without ChildDataInfo counts as not logged in. The token is
            // cleared, IsLogined is reset, the notices are added again, and the normal login is
            // shown.
            if (result.GetNetResult<ChildDataInfo>() != null)
            {
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGIN_SUCCEED);
                mProfileProxy.IsLearnedDataFlush = true;
                QueueNext();
            }
            else
            {
                mPlayerLocalData.PlayerInfo.access_token = string.Empty;
                UnityEngine.Debug.Log("It is set logined to false (NetChildInfoSuccess)");
                mPlayerLocalData.IsLogined = false;
                IOCManager.AddNotices(this.OnLoginSuccessed);
                IOCManager.AddNotices(this.OnQuitLogin);
                LoginNormal();
            }
        }
        private void NetChildInfoFailed()
        {
            // Only a certificate auto login asks for a token refresh on failure; any other login
            // falls back to LoginNormal.
            if (mNetLoginComponent.isCertAutoLogin)
            {
                IOCManager.Appoint<IProfileNetNotice>("RefreshNetToken", null, "NetNotice");
            }
            else
            {
                LoginNormal();
            }
        }
        #endregion

        public void Notify(INotice body = null)
        {
            // A null body maps to int.MaxValue, which matches no case, so nothing happens. Any
            // other name is compared with the two proxy notice ids.
            switch (body == null ? int.MaxValue : body.Name)
            {
                case Consts.PROXY_NOTICE_GET_CHILDREN_INFO:
                    GetChildInfoCallBack(ref body);
                    break;
                case Consts.PROXY_NOTICE_GET_GUEST_INFO:
                    OnGetGuestData(ref body);
                    break;
                default:
                    break;
            }
        }

        private void OnGetGuestData(ref INotice param)
        {
            // The net indicator is hidden whatever the result. The main view opens only when the
            // guest fetch succeeded and the player is not logged in.
            SetNetAccessingVisible(false);
            var netResult = param as NetResultNotice;
            if (netResult.IsNetSuccess && !mPlayerLocalData.IsLogined)
            {
                IOCExtensions.Appoints<INotice>("ShowMainest", "GetStringNotice");
            }
        }
    }
}
