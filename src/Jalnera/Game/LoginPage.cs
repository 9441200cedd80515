/*
 * Drives a phone-number and WeChat login screen. Init wires the buttons and loads test numbers
 * from client config, and OnOpen resets the fields, sorts out where the page was opened from, and
 * plays the open tween. Phone login takes two steps: GetMsgCode asks for a code and runs a
 * countdown through GameUpdater, then LoginConfirm checks the input and sends a
 * LoginByComponentInfo notice. WeChat login fetches user info with a code from the SDK or the QR
 * page. Server replies come back through Notify, which either closes the page or starts
 * registration.
 */
using System;
using System.Text.RegularExpressions;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using Jalnera.Applications;
using ZXing;
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// Holds the countdown state for the get-code button and the open-tween values. The struct is
    /// kept by value in LoginPage and changed in place through that field.
    /// </summary>
    [Serializable]
    public struct LoginPageUISetting
    {
        /// <summary>
        /// isMsgCodeTimerStart and time form the running countdown: time starts at codeWaitTime and
        /// counts down toward zero while the flag is set.
        /// </summary>
        public bool isMsgCodeTimerStart;
        public float time;

        [SerializeField]
        [Tooltip("Set 30 if empty")]
        [Range(1, 30)]
        public float codeWaitTime;
        [Tooltip("Set 0.7 if empty")]
        public float transformScaleInOpen;
        [Tooltip("Set 0.2 if empty")]
        public float transformScaleToInOpen;
        [Tooltip("Set 0.2 if empty")]
        public float transformFadeToInOpen;
        [Tooltip("Set 1 if empty")]
        public float transformFadeFromInOpen;
        [Tooltip("Set 4 if empty")]
        public float activeLoginConfirmUITime;

        /// <summary>
        /// Resets the start flag and the tween and timer values to the defaults named in the
        /// tooltips. codeWaitTime and time are left unchanged.
        /// </summary>
        public void Init()
        {
            isMsgCodeTimerStart = false;
            transformScaleInOpen = 0.7f;
            transformScaleToInOpen = 0.2f;
            transformFadeToInOpen = 0.2f;
            transformFadeFromInOpen = 1f;
            activeLoginConfirmUITime = 4f;
        }

        /// <summary>
        /// Starts the countdown from codeWaitTime. With codeWaitTime 30, time becomes 30 and the
        /// first tick shows "29s" once deltaTime has been taken off.
        /// </summary>
        public void StartCodeWaitTime()
        {
            Debug.Log("codeWaitTime = " + codeWaitTime);
            isMsgCodeTimerStart = true;
            time = codeWaitTime;
        }

        /// <summary>
        /// Called once per update while the countdown is registered. statu is 0 while counting and
        /// 1 when the countdown has finished, which tells the caller to unregister and re-enable
        /// the button.
        /// </summary>
        public void UpdateMsgCodeTimerDisplayUI(ref Text timerDisplayer, out int statu)
        {
            statu = 0;

            if (timerDisplayer == null)
            {
                statu = 1;
            }

            if (isMsgCodeTimerStart)
            {
                // The display truncates rather than rounds: 12.9 seconds left shows "12s".
                time -= Time.deltaTime;
                timerDisplayer.text = ((int)time).ToString() + "s";

                // On reaching zero the flag is cleared, so later calls leave time untouched, and
                // the label goes back to the button caption.
                if (time <= 0)
                {
                    isMsgCodeTimerStart = false;
                    statu = 1;
                    timerDisplayer.enabled = true;
                    timerDisplayer.text = "获取验证码";
                }
            }
        }
    }

    /// <summary>
    /// Login page UI. It observes ProfileProxy between OnOpen and OnClose, and reacts to register,
    /// login, WeChat-info, child-info and login-failure notices in Notify.
    /// </summary>
    public class LoginPage : GameUIPage, IObserver
    {
        /// <summary>
        /// Opening this page hides the other pages.
        /// </summary>
        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.HideOther;
            }
        }

        public override UIMaskMode MaskLucenyType
        {
            get
            {
                return UIMaskMode.ImPenetrable;
            }
        }

        /// <summary>
        /// Loads the profile proxy on first access and caches it in mProfileProxy. OnClose and the
        /// WeChat handlers read the field directly, so they depend on this getter having run, which
        /// OnOpen does.
        /// </summary>
        private ProfileProxy ProfileProxy
        {
            get
            {
                if (mProfileProxy == null)
                {
                    mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                }

                return mProfileProxy;
            }
        }

        /// <summary>
        /// These origin flags record which page opened the login page. They are set in CheckSender
        /// or restored in SetOldSender, and read on close to decide whether the top navigation is
        /// shown.
        /// </summary>
        public bool IsFromEvaluating { get; set; }
        public bool IsShowTopicWhenClose { get; set; }
        public bool IsFromStoreCell { get; set; }
        public bool IsFromLessonsContainer { get; set; }
        public bool IsFromCashBackPage { get; private set; }
        public bool IsFromWeChatPage { get; private set; }
        public bool IsFromEvaluatingResult { get; private set; }

        [SerializeField]
        private Image m_WechatHeader;
        [SerializeField]
        private InputField m_CellphoneNumber;
        [SerializeField]
        private InputField m_MessageCode;
        [SerializeField]
        private Button m_GetMessageCode;
        [SerializeField]
        private Button m_Confirm;
        [SerializeField]
        private Button m_WechatLogin;
        [SerializeField]
        private Button m_QRcodeLogin;
        [SerializeField]
        private Text m_TimerDisplay;
        [SerializeField]
        private Material m_MsgCodeGrayMat;
        [SerializeField]
        private Toggle m_AgreementTog;
        [SerializeField]
        private Button m_UserAgreement;
        [SerializeField]
        private Button m_Privacy;

        [SerializeField]
        private GameObject m_WechatLoginState;
        [SerializeField]
        private GameObject m_WechatHeaderObj;

        [SerializeField]
        private LoginPageUISetting m_UISetting;

        /// <summary>
        /// mIsLoginSend blocks a second login request while one is pending. ActiveLoginConfirmUI
        /// sets it, and the timer callback or ResetLoginCanfirmUITimer clears it.
        /// </summary>
        bool mIsLoginSend;
        /// <summary>
        /// mIsPageClose makes SetTopics run only once per opening. OnOpen clears it again.
        /// </summary>
        bool mIsPageClose;
        bool mIsAutoLogin;
        bool mIsAllow = true;

        /// <summary>
        /// mTmpPhoneNumber holds the phone number bound to a WeChat account. It is sent as
        /// cellPhoneForAutoLogin.
        /// </summary>
        string mTmpPhoneNumber;
        /// <summary>
        /// mCurrentCodeForPhoneNumber is the number the last verification code was requested for.
        /// It stays empty until GetMsgCode succeeds in sending a request.
        /// </summary>
        string mCurrentCodeForPhoneNumber = string.Empty;
        /// <summary>
        /// mWechatCode holds the WeChat code of the current attempt. It is cleared on open and
        /// included in the login info.
        /// </summary>
        string mWechatCode;

        /// <summary>
        /// mUsedForTestPhoneNumbers lists numbers that skip the phone format check. Init always
        /// assigns it, at least as an empty array.
        /// </summary>
        string[] mUsedForTestPhoneNumbers;

        UITimer mTimer;
        MaskableGraphic[] mGraphics;

        //验证手机号规则
        private const string patten = @"^(13[0-9]|14[579]|15[0-3,5-9]|16[68]|17[0135678]|18[0-9]|19[89])\d{8}$";

        /// <summary>
        /// Runs once, before any opening. The button listeners added here are removed in Purge.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            m_GetMessageCode.onClick.AddListener(GetMsgCode);
            m_Confirm.onClick.AddListener(LoginConfirm);
            m_WechatLogin.onClick.AddListener(GetWechatCode);
            m_QRcodeLogin.onClick.AddListener(QRcodeLogin);
            m_UserAgreement.onClick.AddListener(() => OpenAgreement(AgreementType.User));
            m_Privacy.onClick.AddListener(() => OpenAgreement(AgreementType.Privacy));

            // Collects the child graphics once, so that OnOpen can fade them together.
            mGraphics = GetComponentsInChildren<MaskableGraphic>();
            InitWechatUI();

            var testPhoneNumbers = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetField("test_phonenumber");

            // Config entries are read by index as num_1 to num_N. With a count of 2, the keys read
            // are num_1 and num_2. A missing or empty field gives an empty array.
            if (testPhoneNumbers != null)
            {
                var count = testPhoneNumbers.Count;
                if (count > 0)
                {
                    mUsedForTestPhoneNumbers = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        mUsedForTestPhoneNumbers[i] = testPhoneNumbers.GetStringValue("num_" + (i + 1).ToString());
                    }
                }
                else
                {
                    mUsedForTestPhoneNumbers = new string[] { };
                }
            }
            else
            {
                mUsedForTestPhoneNumbers = new string[] { };
            }
        }

        /// <summary>
        /// Also unregisters UpdateTime from GameUpdater, so the countdown stops ticking once the
        /// page is purged.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();

            Singletons<GameUpdater>.Instance.Remove(UpdateTime);

            m_GetMessageCode.onClick.RemoveAllListeners();
            m_Confirm.onClick.RemoveAllListeners();
            m_WechatLogin.onClick.RemoveAllListeners();
            m_QRcodeLogin.onClick.RemoveAllListeners();
            m_UserAgreement.onClick.RemoveAllListeners();
            m_Privacy.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// When the Android config disallows WeChat login, its section is hidden here.
        /// UpdateWechatUIVisible then leaves it hidden, because it only toggles when mIsAllow is
        /// true.
        /// </summary>
        private void InitWechatUI()
        {
            var config = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetField("platform_android");
            mIsAllow = config.GetBoolValue("is_allow_wechat_login");
            if (!mIsAllow)
            {
                m_WechatLoginState.SetActive(false);
            }
        }

        private void OpenAgreement(AgreementType type)
        {
            ViewLoader.CheckUpdateAndOpenView(AgreementArg.Create(type), "ui_agreement_page", "AgreementPage");            
        }

        /// <summary>
        /// The order matters: the navigation is hidden first, the open state is reset, the page is
        /// shrunk and made transparent, and the proxy is registered. Next come the origin flags,
        /// the form, and the WeChat path. The tween back to full size and opacity runs last,
        /// followed by a forced close if the player is already logged in.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            "SetTopicsVisible".Var<bool>(false).VarEnd<INotice>("Notice");

            mIsPageClose = false;
            mIsAutoLogin = false;

            transform.localScale = Vector3.one * m_UISetting.transformScaleInOpen;
            // The zero-valued fade hides every collected graphic at once, so the later fade starts
            // from fully transparent.
            TweenUtils.FadeTo(mGraphics, 0f, 0f, EaseType.Linear);

            base.OnOpen(sender, arg);
            // The proxy is accessed through the property here, which loads it on first use.
            this.ProfileProxy.Register(this);

            CheckSender(ref sender);
            CheckNormalUI();
            CheckWechatUI(true, ref sender, ref arg);

            TweenUtils.ScaleTo(transform, Vector3.one, m_UISetting.transformScaleToInOpen, EaseType.EaseOutExpo);
            TweenUtils.FadeTo(mGraphics, m_UISetting.transformFadeFromInOpen, m_UISetting.transformFadeToInOpen, EaseType.EaseOutExpo);

            CheckAndForceClose();
        }

        /// <summary>
        /// If the player is already logged in, the page removes itself. It marks its UI agent for
        /// release, or destroys the view directly when no agent exists.
        /// </summary>
        private void CheckAndForceClose()
        {
            if (Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                var agent = FinessECS.GetUIAgent<Applications.UI.PartsUIAgent>("LoginPage", "UISystem");

                if (agent != null)
                {
                    agent.WillRelease = true;
                    agent.Vaild = true;
                }
                else
                {
                    UIService<UIManager>.Instance.DestroyView<LoginPage>("LoginPage");
                }
            }
        }

        /// <summary>
        /// Empties both input fields. CheckWechatUI may then refill the phone field from the saved
        /// profile.
        /// </summary>
        private void CheckNormalUI()
        {
            m_CellphoneNumber.text = string.Empty;
            m_MessageCode.text = string.Empty;
        }

        /// <summary>
        /// If the sender is the QR page, the arg carries a string token, which is sent straight
        /// away as the WeChat code. That return path skips the phone prefill and leaves
        /// mIsLoginSend as it was. Otherwise the send guard is cleared and the last saved phone
        /// number is filled in.
        /// </summary>
        private void CheckWechatUI(bool isLoginVisible, ref object sender, ref IUIEventArg arg)
        {            
            mWechatCode = string.Empty;
            UpdateWechatUIVisible(isLoginVisible);

            // Runs after CheckSender, so any flags read back from the queue replace the ones
            // CheckSender just set.
            SetOldSender();

            if (sender is WechatQrcodePage)
            {
                IsFromWeChatPage = sender is WechatQrcodePage;
                var token = (arg as UIArg).GetObjectParma<string>();
                SendGetWechatInfoRequest(token);
                return;
            }
            else
            {
                mIsLoginSend = false;
                var phoneNumberForAuto = this.ProfileProxy.CellPhone;

                if (!phoneNumberForAuto.IsNullOrEmpty())
                {
                    m_CellphoneNumber.text = phoneNumberForAuto;
                }
            }
        }

        /// <summary>
        /// isLoginVisible true shows the WeChat login button and hides the avatar header; false
        /// shows the header instead.
        /// </summary>
        private void UpdateWechatUIVisible(bool isLoginVisible)
        {
            if (mIsAllow)
            {
                m_WechatHeaderObj.SetActive(!isLoginVisible);
                m_WechatLoginState.SetActive(isLoginVisible);
            }
        }

        /// <summary>
        /// Unregisters from the proxy before the navigation is updated and the base close runs. The
        /// mask alpha is reset after the page has closed.
        /// </summary>
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            mProfileProxy.UnRegister(this);
            SetTopics();
            base.OnClose(sender, arg);

            Singletons<UIRootBusiness>.Instance.SetMaskAlpha(false, 0);
        }

        /// <summary>
        /// Runs once per opening because of mIsPageClose. When the page was opened from an
        /// evaluation result, the navigation update is deferred to a later call; otherwise an open
        /// evaluation page may be closed.
        /// </summary>
        private void SetTopics()
        {
            if (mIsPageClose)
            {
                return;
            }

            ShouldHideTopics();

            if (IsFromEvaluatingResult)
            {
                Singletons<GameUpdater>.Instance.CallLater(OnCheckFromEvaluatingResult);
            }
            else
            {
                CheckWillCloseEvaluating();
            }

            mIsPageClose = true;
        }

        /// <summary>
        /// Shows the navigation only if the player is logged in by the time this deferred call
        /// runs.
        /// </summary>
        private void OnCheckFromEvaluatingResult(int time)
        {
            //设置底部按钮显隐状态
            "SetTopicsVisible".Var<bool>(Singletons<PlayerLocalData>.Instance.IsLogined).VarEnd<INotice>("Notice");
        }

        /// <summary>
        /// Sends the close-evaluation notice only when the page was opened from the evaluation
        /// page. The flag is cleared in either case.
        /// </summary>
        private void CheckWillCloseEvaluating()
        {
            if (IsFromEvaluating)
            {
                IsFromEvaluating = false;
                Consts.NOTICE_CLOSE_EVALUATING_PAGE.Dispatch(false);
            }

            IsFromEvaluating = false;
        }

        /// <summary>
        /// Handles the two origins that set navigation visibility themselves, and returns true when
        /// one applies. Opened from the lessons container while no lessons page is open, the
        /// navigation is shown. Opened from the store while the shop page is open, it is hidden.
        /// </summary>
        private bool CheckSpecialTopics(ref bool specialVisible)
        {
            bool result = false;

            // IsLessonPageOpens is evaluated first and also calls AllowSlider on any lessons page,
            // even when the container flag is false.
            if (!IsLessonPageOpens() && IsFromLessonsContainer)
            {
                IsFromLessonsContainer = false;
                specialVisible = true;
                result = true;
            }
            else if (IsFromStoreCell)
            {
                ShopPage shopPage = UIService<UIManager>.Instance.GetView<ShopPage>();

                if (null != shopPage && shopPage.IsOpen)
                {
                    IsFromStoreCell = false;
                    specialVisible = false;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Without a special case, the navigation is shown if any of the evaluation state, the
        /// top-entrance origin or the WeChat origin applies, and none of the excluded origins does.
        /// For example, opened from the top entrance alone gives true, but adding the cash-back
        /// flag gives false.
        /// </summary>
        private void ShouldHideTopics()
        {
            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            bool specialVisible = false;

            if (!CheckSpecialTopics(ref specialVisible))
            {
                bool isVisible = (proxy.IsInEvaState || IsShowTopicWhenClose || IsFromWeChatPage)
                    && !IsFromStoreCell
                    && !IsFromLessonsContainer
                    && !IsFromEvaluatingResult
                    && !IsFromCashBackPage;

                "SetTopicsVisible".Var<bool>(isVisible).VarEnd<INotice>("Notice");
            }
            else
            {
                ShouldHideSpecialTopics(specialVisible);
            }
        }

        private void ShouldHideSpecialTopics(bool specialVisible)
        {
            "SetTopicsVisible".Var<bool>(specialVisible).VarEnd<INotice>("Notice");
        }        

        /// <summary>
        /// Does nothing when no WeChat SDK is registered. It shows a tip and stops when the WeChat
        /// app is not installed, and otherwise requests authorisation with OnPullWechatAuth as the
        /// callback.
        /// </summary>
        private void GetWechatCode()
        {
            var sdk = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();

            if (sdk != null)
            {
                if (!sdk.IsAppInstalled())
                {
                    UIUtils.ShowTip(this, "需要安装微信客户端才能使用该功能", 1f, 0.7f);
                    return;
                }

                sdk.PullWechatAuth(OnPullWechatAuth);
            }
        }

        /// <summary>
        /// Parses the SDK reply into UserDataInfo and forwards its code to the same request used by
        /// the QR path.
        /// </summary>
        private void OnPullWechatAuth(string data)
        {
            UserDataInfo resultData = GameServerResult.CreateFromString<UserDataInfo>(data);
            SendGetWechatInfoRequest(resultData.code);
        }

        /// <summary>
        /// Stores the code for the later login and shows the loading widget. It then sends a
        /// get-WeChat-info command that also carries the current phone number and message code. The
        /// pooled notice is returned to the pool right after sending.
        /// </summary>
        private void SendGetWechatInfoRequest(string code)
        {
            mWechatCode = code;
            NormalLoadingWidget.Loading();

            //获取基础用户信息
            var notice = Pooling<NetNotice>.From();
            notice.WeChatCode = code;
            notice.CellPhone = m_CellphoneNumber.text;
            notice.MessageCode = m_MessageCode.text;
            notice.WillLoginAfterGetInfo = true;
            notice.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_GET_WECHAT_INFO);
            Pooling<NetNotice>.To(notice as NetNotice);
        }

        /// <summary>
        /// Handles the WeChat-info reply. On success it loads the avatar, applies the bound phone
        /// and switches to the header view. If an earlier WeChat attempt failed, it also records a
        /// TalkingData event. On failure the error path sets that flag.
        /// </summary>
        private void GetUserWechatInfo(ref INetResultNotice result)
        {
            UserDataInfo info = result.GetNetResult<UserDataInfo>();

            if (result.IsNetSuccess)
            {
                UpdateWechatAvatar(ref info);
                UpdateWechatInfo(ref info);
                UpdateWechatUIVisible(false);

                if(mProfileProxy.FirstWechatLoginFail)
                {
                    Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("绑定微信");
                }
            }
            else
            {
                WechatLoginError(ref info);
            }
        }

        /// <summary>
        /// A bound phone number is kept for auto-login and filled into the field, and the page then
        /// closes. With no bound phone, loading ends and an alert is shown, and the page stays open
        /// so a number can be bound.
        /// </summary>
        private void UpdateWechatInfo(ref UserDataInfo info)
        {
            string cellphone = info.cellphone;

            if (!string.IsNullOrEmpty(cellphone))
            {
                mTmpPhoneNumber = cellphone;
                m_CellphoneNumber.text = mTmpPhoneNumber;
                Close();
            }
            else
            {
                NormalLoadingWidget.Loaded();
                IsFromWeChatPage = false;

                var message = "该微信尚未绑定手机号，绑定后即可登录";
                UIUtils.OpenAlert(string.Empty, message);
            }
        }

        /// <summary>
        /// Sets the profile's FirstWechatLoginFail flag, which a later successful WeChat reply
        /// reads, then ends loading and shows the server message.
        /// </summary>
        private void WechatLoginError(ref UserDataInfo info)
        {
            mProfileProxy.FirstWechatLoginFail = true;

            IsFromWeChatPage = false;
            NormalLoadingWidget.Loaded();
            UIUtils.OpenAlert(string.Empty, info.ret_msg);
        }

        /// <summary>
        /// Removes every backslash from the avatar address and writes the cleaned value back into
        /// info before the download starts. For example, a\/b becomes a/b.
        /// </summary>
        private void UpdateWechatAvatar(ref UserDataInfo info)
        {
            var head = info.head;
            if (!string.IsNullOrEmpty(head))
            {
                info.head = head.Replace("\\", string.Empty);
                head = info.head;

                base.StartCoroutine(UIUtils.GetWechatPictureFromUrl(head, m_WechatHeader));
            }
        }

        /// <summary>
        /// Opens the QR page with this page as the sender.
        /// </summary>
        private void QRcodeLogin()
        {
            // View View:WechatQrcodePage
            UIService<UIManager>.Instance.OpenUI(this, UIArg.CreateArg("WechatQrcodePage", Consts.GetUIABName("ui_login_page", true)));
        }

        /// <summary>
        /// Both input checks run before the early return, so a bad phone and a bad code can each
        /// show a tip. Then the code must belong to the number now entered. Finally, the send guard
        /// stops a repeat tap while a request is pending.
        /// </summary>
        private void LoginConfirm()
        {
            "PlayAudio".Var<string>("ui_click").VarEnd<ISoundNotice>("SoundNotice");

            string phoneNumber = m_CellphoneNumber.text;
            string msgCode = m_MessageCode.text;

            bool isPhoneNumInvalid = !CheckPhoneNumberInput(phoneNumber);
            bool isCodeNumInvalid = !CheckCodeNumberInput(msgCode);

            if (isPhoneNumInvalid || isCodeNumInvalid)
            {
                return;
            }

            // AX-13781：需要修改登录，绑定账号之前完善手机号和验证码匹配关系
            if (IsCodeForPhoneNumberInvalid(phoneNumber))
            {
                UIUtils.ShowTip("msgcode_cannot_match".ToLocalsLanguage());
                return;
            }

            if (mIsLoginSend)
            {
                return;
            }

            mIsLoginSend = true;

            AfterLoginConfirm();
        }

        /// <summary>
        /// Returns true only when a code has been requested and the number differs from the one it
        /// was requested for. If code was requested for 13800000000 and the field now holds
        /// 13900000000, the login is refused. Before any code request, the check passes.
        /// </summary>
        bool IsCodeForPhoneNumberInvalid(string phoneNumber)
        {
            if (!string.IsNullOrEmpty(mCurrentCodeForPhoneNumber) &&
                 string.Compare(phoneNumber, mCurrentCodeForPhoneNumber) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without a network connection a disconnect prompt is raised and nothing is sent. The send
        /// guard stays set from LoginConfirm until something clears it.
        /// </summary>
        private void AfterLoginConfirm()
        {
            if (Singletons<NetDistributer>.Instance.IsNetConnected)
            {
                ActiveLoginConfirmUI();
                UpdateLoginInfoComponent();
            }
            else
            {
                "PromptNetDisconnect".Appoints<INotice>("");
            }
        }

        /// <summary>
        /// Starts a one-shot timer of activeLoginConfirmUITime seconds, 4 by default, whose
        /// callback clears the send guard. No new timer is created while one is pending.
        /// </summary>
        private void ActiveLoginConfirmUI()
        {
            mIsLoginSend = true;

            if (mTimer == null)
            {
                mTimer = UITimer.Create();
                mTimer.SetTime(m_UISetting.activeLoginConfirmUITime, OnActiveLoginConfirmTimer);
                mTimer.StartTextShow();
            }
        }

        private void OnActiveLoginConfirmTimer()
        {
            mIsLoginSend = false;
            mTimer = null;
        }

        /// <summary>
        /// Called when a login succeeds. It ends loading for auto-login, and cancels the pending
        /// timer and clears the send guard at once instead of waiting for the timer.
        /// </summary>
        private void ResetLoginCanfirmUITimer()
        {
            if (mIsAutoLogin)
            {
                NormalLoadingWidget.Loaded();
            }

            if (mTimer != null)
            {
                mTimer.CancelTimer();
                mTimer = null;
                mIsLoginSend = false;
            }
        }

        /// <summary>
        /// Packs the current form values, the WeChat code and the WeChat-bound phone into one
        /// notice that carries out the login.
        /// </summary>
        private void UpdateLoginInfoComponent()
        {
            NetLoginInfo info = new NetLoginInfo()
            {
                isAutoLogin = mIsAutoLogin,
                cellPhoneForAutoLogin = mTmpPhoneNumber,
                cellPhone = m_CellphoneNumber.text,
                msgCode = m_MessageCode.text,
                wechatCode = mWechatCode,
            };

            "LoginByComponentInfo".Var<NetLoginInfo>(info).VarEnd<INotice>("Notice");
        }

        /// <summary>
        /// Runs when child info arrives after a login. The phone number is saved to the profile
        /// only at this point, so a failed login does not overwrite the saved number. An open
        /// lessons page may be closed before this page closes.
        /// </summary>
        private void GetChildInfoCallBack()
        {
            NormalLoadingWidget.Loaded();

            //登录成功时存储手机号
            this.ProfileProxy.CellPhone = m_CellphoneNumber.text;
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_ENTER_GAME); // back in the game logged in: its play time is fetched (PreloadCommand.OnEnterGame, armed by the login)

            CheckWillCloseLessonsPage();
            Close();
        }

        /// <summary>
        /// Validates the number before anything is sent. While the device has any reachability, it
        /// saves the number, disables the button until the reply arrives, and records which number
        /// the code is for. The reply handler is subscribed before the request goes out.
        /// </summary>
        private void GetMsgCode()
        {
            "PlayAudio".Var<string>("ui_click").VarEnd<ISoundNotice>("SoundNotice");

            string phoneNumber = m_CellphoneNumber.text;
            bool isPhoneNumInvalid = !CheckPhoneNumberInput(phoneNumber);

            if (isPhoneNumInvalid)
            {
                return;
            }

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                this.ProfileProxy.CellPhone = phoneNumber;
                m_GetMessageCode.interactable = false;
                mCurrentCodeForPhoneNumber = phoneNumber;

                Consts.NOTICE_NET_COMMON.AddNotice(MsgCodeCallBack);
                Pooling<NetNotice>.From().GetMsgCode(phoneNumber, MSGType.LOGIN_REGISTER);
            }
            else
            {
                "PromptNetDisconnect".Appoints<INotice>("");
            }
        }

        /// <summary>
        /// Unsubscribes first, so each request is handled by one reply. Only replies with task id 0
        /// change the UI. On success the countdown starts and UpdateTime is registered for every
        /// tick. On failure the button is re-enabled and the server message is shown.
        /// </summary>
        private void MsgCodeCallBack(ref INotice param)
        {
            Consts.NOTICE_NET_COMMON.RemoveNotice(MsgCodeCallBack);

            NetResultNotice notice = param as NetResultNotice;

            if (notice.NetTaskID == 0)
            {
                Graphic btnGraphic = m_GetMessageCode.targetGraphic;

                if (notice.IsNetSuccess)
                {
                    UpdateMSGCodeUIWhenSuccess(ref btnGraphic);
                    m_UISetting.StartCodeWaitTime();

                    Singletons<GameUpdater>.Instance.Add(UpdateTime);
                }
                else
                {
                    UpdateMSGCodeUIWhenFailed(ref btnGraphic);
                    UserDataInfo info = notice.GetNetResult<UserDataInfo>();
                    OpenMessageBox(info.ret_msg);
                }
            }
        }

        /// <summary>
        /// Clears any old code, shows the countdown label and greys out the button with the
        /// configured material. The button stays non-interactable until the countdown ends.
        /// </summary>
        private void UpdateMSGCodeUIWhenSuccess(ref Graphic btnGraphic)
        {
            m_MessageCode.text = string.Empty;
            m_TimerDisplay.enabled = true;
            btnGraphic.material = m_MsgCodeGrayMat;
        }

        private void UpdateMSGCodeUIWhenFailed(ref Graphic btnGraphic)
        {
            m_GetMessageCode.interactable = true;
            btnGraphic.material = null;
        }

        /// <summary>
        /// Used when the countdown ends. It re-enables the button and restores its default
        /// material, and does nothing if either reference is missing.
        /// </summary>
        private void UpdateMSGCodeUIWhenFailed(ref Button btn)
        {
            if (m_GetMessageCode == null || btn == null)
            {
                return;
            }

            m_GetMessageCode.interactable = true;
            btn.targetGraphic.material = null;
        }

        /// <summary>
        /// Ticks the countdown each update. When it reports status 1, it unregisters itself and
        /// restores the button.
        /// </summary>
        private void UpdateTime(int t)
        {
            int statu;
            m_UISetting.UpdateMsgCodeTimerDisplayUI(ref m_TimerDisplay, out statu);

            if (statu == 1)
            {
                Singletons<GameUpdater>.Instance.Remove(UpdateTime);
                UpdateMSGCodeUIWhenFailed(ref m_GetMessageCode);
            }
        }

        /// <summary>
        /// Numbers listed in the test config pass without the format check. Other numbers must
        /// match the mobile pattern: 13812345678 passes, with the prefix 138 and eight more digits,
        /// while 12012345678 fails and shows a tip.
        /// </summary>
        private bool CheckPhoneNumberInput(string phone)
        {
            for (int i = 0; i < mUsedForTestPhoneNumbers.Length; i++)
            {
                if (mUsedForTestPhoneNumbers[i] == phone)
                {
                    return true;
                }
            }

            var isRightFormatNumber = Regex.IsMatch(phone, patten);

            if (!isRightFormatNumber)
            {
                UIUtils.ShowTip("手机号格式错误", 1f, 0.7f);
                return false;
            }

            return isRightFormatNumber;
        }

        /// <summary>
        /// Surrounding spaces are ignored, and exactly four or six digits are accepted: " 1234 "
        /// and "123456" pass, while "12345" fails and shows a tip.
        /// </summary>
        private bool CheckCodeNumberInput(string code)
        {
            bool isCodeNumRightFormat = Regex.IsMatch(code.Trim(), @"^\d{6}$") || Regex.IsMatch(code.Trim(), @"^\d{4}$");

            if (!isCodeNumRightFormat)
            {
                UIUtils.ShowTip("验证码格式错误", 1f, 0.7f);
            }

            return isCodeNumRightFormat;
        }



        /// <summary>
        /// Closes the lessons page after a login started from the lessons container, unless the
        /// shop page is open on top. It clears the container flag only when it closes the page.
        /// </summary>
        private void CheckWillCloseLessonsPage()
        {
            ShopPage ShopPage = UIService<UIManager>.Instance.GetView<ShopPage>();
            bool isShopPageOpen = null != ShopPage ? ShopPage.IsOpen : false;

            if (IsFromLessonsContainer && IsLessonPageOpens() && !isShopPageOpen)
            {
                Consts.NOTICE_CLOSE_LESSONS_PAGE.Dispatch(false);
                IsFromLessonsContainer = false;
            }
        }

        /// <summary>
        /// Also calls AllowSlider on any lessons page that exists, open or not, each time this
        /// check runs.
        /// </summary>
        bool IsLessonPageOpens()
        {
            LessonsPage page = UIService<UIManager>.Instance.GetView<LessonsPage>();

            if (null != page)
            {
                page.AllowSlider();
            }

            return null != page && page.IsOpen;
        }

        /// <summary>
        /// Sets all seven origin flags from the sender type and logs one TalkingData event for each
        /// matching origin. Unless the page was opened from the QR page, it sends the flags out in
        /// a fixed order. SetOldSender reads them back in that same order.
        /// </summary>
        private void CheckSender(ref object sender)
        {
            IsFromEvaluating            = sender is EvaluatingPage;
            IsFromEvaluatingResult      = sender is EvaluatingResult;
            IsShowTopicWhenClose        = sender is TopicEntrancesWidget;
            IsFromStoreCell             = (sender is StoreCell || sender is ShopPage);
            IsFromLessonsContainer      = sender is LessonsContainer;
            IsFromCashBackPage          = sender is CashBackPage || sender is CashBackRulesPage;
            IsFromWeChatPage            = sender is WechatQrcodePage;

            ITalkingDataSDK sdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();

            if(IsFromEvaluatingResult)
            {
                sdk.OnEvent("测评完登录");
            }

            if(IsFromStoreCell)
            {
                sdk.OnEvent("支付前登录");
            }

            if(IsShowTopicWhenClose)
            {
                sdk.OnEvent("一级导航登录");
            }

            if(IsFromLessonsContainer)
            {
                sdk.OnEvent("分享前登录");
            }

            if (!IsFromWeChatPage)
            {
                "SetTopicInWechatQRPageToLoginPage"
                    .Var<bool>(IsFromEvaluating)
                    .Var<bool>(IsFromEvaluatingResult)
                    .Var<bool>(IsShowTopicWhenClose)
                    .Var<bool>(IsFromStoreCell)
                    .Var<bool>(IsFromLessonsContainer)
                    .Var<bool>(IsFromCashBackPage)
                    .Var<bool>(IsFromWeChatPage)
                    .VarEnd<INotice>("Notice");
            }
        }

        /// <summary>
        /// Reads a queue of flags and, when it is not empty, dequeues seven values in the order
        /// CheckSender sends them. Changing either order would assign the flags to the wrong
        /// origins.
        /// </summary>
        private void SetOldSender()
        {
            var boolQueue = "GetTopicInWechatQRPageToLoginPage".Emit<Queue<bool>>(null, "GetWechatQRToLoginPageParamNotice");
            if (boolQueue != null && boolQueue.Count > 0)
            {
                IsFromEvaluating = boolQueue.Dequeue();
                IsFromEvaluatingResult = boolQueue.Dequeue();
                IsShowTopicWhenClose = boolQueue.Dequeue();
                IsFromStoreCell = boolQueue.Dequeue();
                IsFromLessonsContainer = boolQueue.Dequeue();
                IsFromCashBackPage = boolQueue.Dequeue();
                IsFromWeChatPage = boolQueue.Dequeue();
            }
        }

        /// <summary>
        /// The INetResultNotice cast can be null, so the cases that read a network result check for
        /// it first. Unknown notice names are ignored.
        /// </summary>
        public void Notify(INotice body = null)
        {
            if (body == null) return;

            var name = body.Name;
            INetResultNotice notice = body as INetResultNotice;
            switch (name)
            {
                case Consts.PROXY_NOTICE_USER_REGISTERED:
                    {
                        ActiveLoginConfirmUI();
                        break;
                    }
                case Consts.PROXY_NOTICE_LOGINED:
                    {
                        ResetLoginCanfirmUITimer();
                        break;
                    }
                case Consts.PROXY_NOTICE_WECHAT_INFO_GET:
                    {
                        if (notice != null)
                        {
                            GetUserWechatInfo(ref notice);
                        }
                        break;
                    }
                case Consts.PROXY_NOTICE_GET_CHILDREN_INFO:
                    {
                        GetChildInfoCallBack();
                        break;
                    }
                case Consts.PROXY_NOTICE_LOGIN_FAIOLED:
                    {
                        if (notice != null)
                        {
                            GameServerResult result = notice.GetNetResult<GameServerResult>();
                            NormalLoginError(ref result);
                        }
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Ends loading before deciding what to do. An unregistered user is sent to registration,
        /// and a wrong code shows a localised tip. A QR-code mismatch shows no tip and goes on to
        /// GetChildInfoCallBack only when the stored WeChat code equals the literal shown. Any
        /// other failure shows the server message.
        /// </summary>
        void NormalLoginError(ref GameServerResult user)
        {
            NormalLoadingWidget.Loaded();

            switch (user.ret_code)
            {
                case NetErrorParser.RETCODE_NO_REGISTER_USER:
                    {
                        NewUserRegister();
                        break;
                    }
                case NetErrorParser.RETCODE_MSG_CODE_NOT_MATCH:
                    {
                        UIUtils.ShowTip("msg_code_valid".ToLocalsLanguage());
                        break;
                    }
                case NetErrorParser.RETCODE_QRCODE_NOT_MATCH:
                    if (mWechatCode == "123456")
                    {
                        GetChildInfoCallBack();
                    }
                    break;

                default:
                    {
                        UIUtils.ShowTip(user.ret_msg);
                        break;
                    }
            }
        }

        /// <summary>
        /// Registers the entered phone and code through a pooled notice. A later registered notice
        /// reaches Notify, which re-arms the send guard through ActiveLoginConfirmUI.
        /// </summary>
        private void NewUserRegister()
        {
            //注册
            var notice = Pooling<NetNotice>.From();
            notice.Password = "YOUR_DEFAULT_PASSWORD";
            notice.CellPhone = m_CellphoneNumber.text;
            notice.MessageCode = m_MessageCode.text;
            notice.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_REGISTER);
            Pooling<NetNotice>.To(notice);
        }
    }
}
