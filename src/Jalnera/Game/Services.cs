/*
 * Central constants and device values for talking to the game server: the gateway, one relative
 * path per server action, timeout and retry counts, server status codes, and client values such as
 * channel, client id and secret, app version and device id. Each lazy property fills its backing
 * field on first read from Application.platform, Application.version or SystemInfo, then returns
 * the cached value. The class is a Singletons<Services> singleton, and creating an instance writes
 * CONNECT_TIME_OUT into HTTPRequest.
 */
namespace Jalnera.Game
{
    using UnityEngine;
    using Jalnera.Framework.Tools;

    public class Services : Singletons<Services>
    {
        /// <summary>
        /// The ACTION_ constants below are relative paths with no leading slash; the gateway itself
        /// ends without one.
        /// </summary>
        public const string GATE_WAY = "https://en-game-api.example";
        /// <summary>
        /// Held as text, not as a number.
        /// </summary>
        public const string PORT = "443";
        /// <summary>
        /// A compile-time constant that is not read inside this class.
        /// </summary>
        public const bool isPublic = true;
        /// <summary>
        /// A separate host from the gateway, reached over plain HTTP rather than HTTPS.
        /// </summary>
        public const string GATE_VOICE = "http://api.xfyun.cn/v1/service/v1/iat";
        /// <summary>
        /// The action get access token. 获取token
        /// </summary>
        public const string ACTION_GET_ACCESS_TOKEN     = "v1/auth/token";
        /// <summary>
        /// The action update access token. 刷新token
        /// </summary>
        public const string ACTION_UPDATE_ACCESS_TOKEN  = "v1/auth/token";
        /// <summary>
        /// The action get PIN code. 发送验证码
        /// </summary>
        public const string ACTION_GET_SMS_CODE         = "v1/common/code";
        /// <summary>
        /// The action register. 注册
        /// </summary>
        public const string ACTION_REGISTER             = "v1/common/register";
        /// <summary>
        /// The action login. 登陆
        /// </summary>
        public const string ACTION_LOGIN                = "v1/common/login";
        /// <summary>
        /// The action reset password.重置密码
        /// </summary>
        public const string ACTION_RESET_PASSWIRD       = "v1/common/resetPassword";
        /// <summary>
        /// The action get child information. 获取孩子信息
        /// </summary>
        public const string ACTION_GET_CHILD_INFORMATION = "v1/child/getChildrens";
        /// <summary>
        /// Like every ACTION_ path here, the segment casing (Engame, engame, Child, child) differs
        /// between actions and must be kept exactly as written.
        /// </summary>
        public const string ACTION_GET_ENGLISH_REWARD = "v1/Engame/getChildReward";
        /// <summary>
        /// The action update child information.更新孩子信息
        /// </summary>
        public const string ACTION_UPDATE_CHILD_INFORMATION = "v1/child/updateChildInfo";
        /// <summary>
        /// The action create child.创建孩子
        /// </summary>
        public const string ACTION_CREATE_CHILD = "v1/Child/createChild";
        /// <summary>
        /// The action select child.选择孩子等同于登陆
        /// </summary>
        public const string ACTION_SELECT_CHILD = "v1/child/BindingChild";
        /// <summary>
        /// The action delete child.删除孩子
        /// </summary>
        public const string ACTION_DELETE_CHILD = "v1/child/delChild";
        /// <summary>
        /// The action get hot nickname.获取热门昵称
        /// </summary>
        public const string ACTION_GET_HOTNICKNAME = "v1/Child/hotNickname";
        /// <summary>
        /// The action check application version.检查app更新
        /// </summary>
        public const string ACTION_CHECK_APP_VERSION = "v1/Version/getAppVersionIsUpdate";
        /// <summary>
        /// The action get resource version list.获取资源更新列表
        /// </summary>
        public const string ACTION_GET_RES_VERSION_LIST = "v1/Version/getResourceVersionList";
        /// <summary>
        /// Get and set share the v1/game prefix, while most English-game actions sit under
        /// v1/engame.
        /// </summary>
        public const string ACTION_GET_GAME_TIME = "v1/game/getTime";
        public const string ACTION_SET_GAME_TIME = "v1/game/setTime";
        public const string ACTION_SAVE_ENGAME_RECORED = "v1/engame/newSave";
        public const string ACTION_GET_GAME_NEXT_STEP = "v1/game/getNextStep";
        public const string ACTION_SELECT_REPORT_WORD = "v1/engame/selectReportWord";
        public const string ACTION_SAVE_REPORT_GAME = "v1/engame/saveReportGame";
        /// <summary>
        /// Sits under v1/Common, not v1/engame like the other English-game actions.
        /// </summary>
        public const string ACTION_SET_ENGLISH_GAME_JUMP = "v1/Common/setEnJumpStage";
        public const string ACTION_GET_ENGLISH_NEXT_STEP = "v1/engame/getNextStep";
        public const string ACTION_GET_ENGLISH_LOGIN_MODE = "v1/common/IsVerify";
        public const string ACTION_GET_RANDOMGAME_WORDS = "v1/engame/getRandomWord";
        public const string ACTION_SAVE_EVALUATION_DATA = "v1/pregame/saveGameEval";
        public const string ACTION_GET_EVALUATION_LEVEL = "v1/pregame/getPreEvalLevel";
        public const string ACTION_STUDY_REPORT = "v1/parents/studyReport";
        public const string ACTION_GET_CHILD_COURSE_PROGRESS = "v1/engame/getChildCourseProgress";
        /// <summary>
        /// The three order actions share the v1/Subscribe prefix with the activity actions further
        /// down.
        /// </summary>
        public const string ACTION_CREATE_ORDER = "v1/Subscribe/createOrder";
        public const string ACTION_PAY_ORDER = "v1/Subscribe/payOrder";
        public const string ACTION_GET_ORDER_INFO = "v1/Subscribe/getOrderQuery";
        public const string ACTION_GET_GUEST = "v1/common/getGameGuest";
        public const string ACTION_GET_NEW_NEXT_STEP = "v1/engame/getNewNextStep";
        public const string ACTION_GET_WECHAT_INFO = "v1/common/wechatAuth";
        public const string ACTION_GET_USER_INFO = "v1/common/getUserInfo";
        public const string ACTION_SIGNIN_COURSE = "v1/Course/signInCourse";
        public const string ACTION_GET_SIGN_IN_RECORD = "v1/Course/signInRecord";
        public const string ACTION_UPLOAD_VOICE = "v1/Resource/saveReport";
        public const string ACTION_GET_GOODS_LIST = "v1/Goods/getGoodsList";
        public const string ACTION_GET_GOURSE_DETAIL = "v1/Course/obtainCourseDetail";
        public const string ACTION_GET_MAIL_INFO = "v1/parents/getUserMessage";
        public const string ACTION_GET_MAIL_RECEIVE = "v1/parents/acceptMessageReWard";
        public const string ACTION_ATTEND_ACTIVITY = "v1/Subscribe/createActivity";
        public const string ACTION_RECEIVE_ACTIVITY = "v1/Subscribe/getGoodsGift";
        public const string ACTION_CONSUME_COURSE = "v1/Course/consumeCourse";
        public const string ACTION_GET_COURSE_LIST = "v1/Plan/getPlanList";
        public const string ACTION_GET_EXPERIENCE_COURSE_INFO = "v1/Subscribe/getCount";
        public const string ACTION_GET_INVITEE_INFO = "v1/Inviteuser/getInviteUserInfo";
        public const string ACTION_INVITEE_COURSE_PROCESS = "v1/Inviteuser/InvitedFinishCourse";
        public const string ACTION_GET_COURSE_STATUS = "v1/Engame/getCourseStatus";
        public const string ACTION_GET_RONDOM_CARD = "v1/enchildbags/RandomCard";
        public const string ACTION_GET_COURSE_DETAILS = "v1/parents/courseDetails";
        public const string ACTION_GET_IS_CONSUMER = "v1/UserOrder/getIsPayer";
        public const string ACTION_GET_CHILD_CARD = "v1/engame/getChildHomeList";
        public const string ACTION_SET_LOGIN_SUCCESS = "v1/common/saveLogFirstTime";
        public const string ACTION_GET_GOODS_INFO = "v1/Goods/getGoodsInfo";
        public const string ACTION_GET_ACTIVITY_INFO = "v1/Useractivity/getList";
        public const string ACTION_ADD_ACTIVITY = "v1/Useractivity/create";
        public const string ACTION_GET_GONGGAO_ACTIVITY = "v1/common/getNotice";
        public const string ACTION_IS_GET_PRE_COURSE = "v1/Course/getPreCourse";
        public const string ACTION_RECEIVE_COURSE = "v1/Course/receive";

        /// <summary>
        /// The constructor copies this into HTTPRequest.CONNECT_TIME_OUT, so changing it here
        /// changes that static once the singleton is created.
        /// </summary>
        public const float CONNECT_TIME_OUT = 15f;
        /// <summary>
        /// Not read inside this class.
        /// </summary>
        public const int CONTINUE_CONNECT_COUNT = 2;
        /// <summary>
        /// Subject id used both as the default CurrentGameID and as the fixed value returned by
        /// Subject.
        /// </summary>
        public const int SUBJECT_EN = 2;

        /// <summary>
        /// Server status codes: 400 and 404 match their usual HTTP meanings, and 402 and 403 are
        /// named for an expired refresh token and an expired access token.
        /// </summary>
        public const int SERVER_CODE_PARAMETER_ERROR = 400;
        public const int SERVER_CODE_EXPIRE_REFRESH_TOKEN = 402;
        public const int SERVER_CODE_EXPIRE_TOKEN = 403;
        public const int SERVER_CODE_NOT_FOUND = 404;

        /// <summary>
        /// Backing fields for the lazy getters; -1 and string.Empty are the unset markers those
        /// getters test.
        /// </summary>
        int mDeviceOS = -1;
        string mClientSecret = string.Empty;
        string mClientID = string.Empty;
        string mAppVersion = string.Empty;
        string mDeviceUUID = string.Empty;
        string mChannel = string.Empty;

        /// <summary>
        /// Can be changed at runtime, unlike Subject, which always returns SUBJECT_EN.
        /// </summary>
        public int CurrentGameID { get; set; } = SUBJECT_EN;

        /// <summary>
        /// Side effect: overwrites the static HTTPRequest.CONNECT_TIME_OUT with 15, which every
        /// later reader of that static sees.
        /// </summary>
        public Services()
        {
            HTTPRequest.CONNECT_TIME_OUT = CONNECT_TIME_OUT;
        }


        void SetIOSChannel()
        {
            mChannel = "601001";
        }

        /// <summary>
        /// The editor reuses the Android channel value.
        /// </summary>
        void SetEditorChannel()
        {
            SetAndroidChannel();
        }

        void SetAndroidChannel()
        {
            mChannel = "601004";
        }

        void SetDefaultChannel()
        {
            mChannel = "601008";
        }

        public string Channel
        {
            get
            {
                // Every setter stores a non-empty value, so the platform switch runs only on the
                // first read.
                if (string.IsNullOrEmpty(mChannel))
                {
                    // iPhone player gets the iOS value; the macOS editor and Android share the
                    // Android value; any other platform, including a Windows editor, gets the
                    // default.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                            {
                                SetIOSChannel();
                                break;
                            }
                        case RuntimePlatform.OSXEditor:
                            {
                                SetEditorChannel();
                                break;
                            }
                        case RuntimePlatform.Android:
                            {
                                SetAndroidChannel();
                                break;
                            }
                        default:
                            {
                                SetDefaultChannel();
                                break;
                            }
                    }
                }
                return mChannel;
            }
        }


        public string ClientSecret
        {
            get
            {
                // Chosen once by platform: iPhone player and macOS editor take the iOS value, and
                // every other platform the Android one.
                if (string.IsNullOrEmpty(mClientSecret))
                {
                    RuntimePlatform platform = Application.platform;
                    if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.OSXEditor)
                    {
                        mClientSecret = "YOUR_IOS_CLIENT_SECRET";
                    }
                    else
                    {
                        mClientSecret = "YOUR_ANDROID_CLIENT_SECRET";
                    }
                }
                return mClientSecret;
            }
        }


        public string ClientID
        {
            get
            {
                // Same platform split as ClientSecret: iPhone player and macOS editor take the iOS
                // value, and everything else the Android one.
                if (string.IsNullOrEmpty(mClientID))
                {
                    RuntimePlatform platform = Application.platform;
                    if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.OSXEditor)
                    {
                        mClientID = "YOUR_IOS_CLIENT_ID";
                    }
                    else
                    {
                        mClientID = "YOUR_ANDROID_CLIENT_ID";
                    }
                }
                return mClientID;
            }
        }


        public int DeviceOS
        {
            get
            {
                // The field starts at -1, so the first read fills it and later reads return the
                // cached number.
                if (mDeviceOS < 0)
                {
                    RuntimePlatform platform = Application.platform;
                    if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.OSXEditor)
                    {
                        mDeviceOS = 2;
                    }
                    else
                    {
                        mDeviceOS = 2;
                    }
                }
                return mDeviceOS;
            }
        }

        public string AppVersion
        {
            get
            {
                // Joins the dot-separated parts of Application.version, so "1.2.10" becomes
                // "1210". If Application.version is empty, the result stays empty and the join
                // runs again on the next read.
                if (mAppVersion == string.Empty)
                {
                    string[] versionNums = Application.version.Split('.');
                    for (int i = 0; i < versionNums.Length; i++)
                    {
                        mAppVersion += versionNums[i];
                    }
                }
                return mAppVersion;
            }
        }

        public string DiviceUUID
        {
            get
            {
                // Read once from SystemInfo.deviceUniqueIdentifier and cached after that.
                if (mDeviceUUID == string.Empty)
                {
                    mDeviceUUID = SystemInfo.deviceUniqueIdentifier;
                }
                return mDeviceUUID;
            }
        }

        public int Subject
        {
            get
            {
                return SUBJECT_EN;
            }
        }

        /// <summary>
        /// Built from Screen.width and Screen.height on every read, so it follows resolution
        /// changes.
        /// </summary>
        public Vector2 CurrentScreenResolution
        {
            get
            {
                Vector2 result = new Vector2();
                result.x = Screen.width;
                result.y = Screen.height;
                return result;
            }
        }

        /// <summary>
        /// Fetches the profile proxy on every read and puts ClientAccountID and UserId into the
        /// query string in that order. For example, account a1 and user 9 give
        /// ?account=a1&amp;userid=9.
        /// </summary>
        public string ActivityInventURL
        {
            get
            {
                ProfileProxy prifile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                string account = prifile.ClientAccountID;
                string userID = prifile.UserId;
                return string.Format("https://web-view.example/game/views/appshare/sharezero.html?account={0}&userid={1}", account, userID);
            }
        }

        public bool IsRelease
        {
            get
            {
                return true;
            }
        }

        public string IDFA { get { return string.Empty; } }

        /// <summary>
        /// Not cached; reads SystemInfo.deviceModel each time.
        /// </summary>
        public string DeviceModel
        {
            get
            {
                return SystemInfo.deviceModel;
            }
        }
    }
}
