/*
 * Sends account requests (message code, registration, password or token login, password reset,
 * guest, WeChat info, user overview, course status, first-login record) and interprets their
 * replies. Execute fills the shared sender per sub-command and adds a cellphone field for the
 * first five; ParseNetResut first gives the reply to a NetResultParserMapper keyed by task id,
 * whose parsers update the ProfileProxy and notify, then handles overview and course-status
 * replies itself and, if still without a result, runs the default parser on object replies.
 * mLoginInfo links Execute to the register and WeChat parsers, and IsLoginSend on NetDistributer
 * keeps password logins from being sent twice.
 */
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{

    public class NetCommonCommand : NetCommand
    {
        /// <summary>
        /// These ids serve as net task ids: they key the parser map, are matched against the task
        /// id read from each reply, and ids 0 to 4 also get the cellphone field.
        /// </summary>
        public const int SUB_MSG_CODE = 0;
        public const int SUB_REGISTER = 1;
        public const int SUB_LOGIN = 2;
        public const int SUB_RESET_PASSWORD = 3;
        public const int SUB_LOGIN_ACCESSTOKEN = 4;
        public const int SUB_GET_GUEST = 5;
        public const int SUB_GET_WECHAT_INFO = 6; // 获取微信用户信息
        public const int SUB_GET_USER_OVERVIEW = 7;
        public const int SUB_GET_COURSE_STATUS = 8;
        public const int SUB_SET_LOGIN_SUCCESS = 9; // 上传登录成功状态、


        public override int Name { get { return Consts.COMMAND_NET_COMMON; } }

        /// <summary>
        /// A new ProfileNetParam is built on every read, so user and child ids follow the current
        /// profile; ProfileNetParamsCacher reads it too.
        /// </summary>
        public ProfileNetParam ProfileParamer { get { return ProfileNetParam.CreateFromProfile(); } }

        protected override int ResultName { get { return Consts.NOTICE_NET_COMMON; } }

        private Services mServices;

        private ProfileProxy mProfile;
        /// <summary>
        /// Fetched from the application on first use and cached until Purge.
        /// </summary>
        public ProfileProxy Profile
        {
            get
            {
                if (mProfile == null) mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                return mProfile;
            }
        }

        /// <summary>
        /// Shared by reference with the register and WeChat parsers, so what Execute stores here is
        /// what those parsers see when the reply arrives.
        /// </summary>
        private NetLoginInfo mLoginInfo;

        private NetResultParserMapper mNetResultParser;

        /// <summary>
        /// Execute returns early while mServices is null, that is before InitCommand and after
        /// Purge.
        /// </summary>
        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);

            mServices = Singletons<Services>.Instance;
            mLoginInfo = new NetLoginInfo();
        }

        protected override void Purge()
        {
            base.Purge();
            // The null check covers a command purged before any Execute built the map.
            mNetResultParser?.Dispose(true);

            mProfile = null;
            mServices = null;
            mLoginInfo = null;
            mNetResultParser = null;
        }

        /// <summary>
        /// Built on the first Execute and kept until Purge. Login, token login, guest, register and
        /// WeChat info replies get dedicated parsers; NetResultParserMapper itself adds
        /// NetErrorParser under int.MaxValue, and other task ids get no parser result.
        /// </summary>
        private void InitNetResultParser()
        {
            if (mNetResultParser == null)
            {
                mNetResultParser = new NetResultParserMapper()
                {
                    DefaultParser = new NetProfileDefaultResultParser()
                };
                mNetResultParser.AddParser<LoginNetResultParser>(SUB_LOGIN).Profile = Profile;
                mNetResultParser.AddParser<LoginNetResultParser>(SUB_LOGIN_ACCESSTOKEN).Profile = Profile;
                mNetResultParser.AddParser<GuestUserResultParser>(SUB_GET_GUEST).Profile = Profile;
                UserRegisterResultParser temp = mNetResultParser.AddParser<UserRegisterResultParser>(SUB_REGISTER);
                temp.Profile = Profile;
                temp.LoginInfo = mLoginInfo;
                WechatInfoResultParser wechatInfo = mNetResultParser.AddParser<WechatInfoResultParser>(SUB_GET_WECHAT_INFO);
                wechatInfo.Profile = Profile;
                wechatInfo.LoginInfo = mLoginInfo;
            }
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            if (mServices == null || mNetCommandSender == null) return;
            InitNetResultParser();

            mCurrentSub = param.SubCommand;


            INetParamsCacher cacher = null;

            IProfileNetNotice notice = param as IProfileNetNotice;

            // Runs after mCurrentSub is set because it picks sub-commands by that value, so the
            // cellphone field is added before any case below runs.
            CheckAndAddCellPhoneParam(ref notice);

            switch (mCurrentSub)
            {
                case SUB_MSG_CODE:
                    mNetCommandSender.Action = "v1/common/code";
                    mNetCommandSender.AddFieldPOST("type", notice.CodeType);
                    break;
                case SUB_REGISTER:
                    // The login info is cleared and refilled so that UserRegisterResultParser's
                    // follow-up login uses this phone and code, not those of an earlier attempt.
                    mLoginInfo.Clean();
                    mLoginInfo.cellPhone = notice.CellPhone;
                    mLoginInfo.msgCode = notice.MessageCode;
                    mNetCommandSender.Action = "v1/common/register";
                    mNetCommandSender.AddFieldPOST("password", notice.Password);
                    mNetCommandSender.AddFieldPOST("code", notice.MessageCode);
                    mNetCommandSender.AddFieldPOST("client_id", mServices.ClientID);
                    break;

                case SUB_LOGIN:

                    // IsLoginSend blocks a further password login once one has been sent; it is
                    // set here and cleared only in ParseNetResut when a reply fails.
                    if (Singletons<NetDistributer>.Instance.IsLoginSend)
                    {
                        return;
                    }

                    Singletons<NetDistributer>.Instance.IsLoginSend = true;

                    mNetCommandSender.Action = "v1/common/login";
                    mNetCommandSender.AddFieldPOST("password", notice.Password ?? "");
                    mNetCommandSender.AddFieldPOST("wechatAuthCode", notice.WeChatCode ?? "");
                    mNetCommandSender.AddFieldPOST("code", notice.MessageCode);
                    mNetCommandSender.AddFieldPOST("client_id", mServices.ClientID);
                    mNetCommandSender.AddFieldPOST("grant_type", "password");
                    mNetCommandSender.AddFieldPOST("client_secret", mServices.ClientSecret);
                    mNetCommandSender.AddFieldPOST("client_id", mServices.ClientID);
                    mNetCommandSender.AddFieldPOST("device_uuid", mServices.DiviceUUID);
                    mNetCommandSender.AddFieldPOST("os_version", mServices.AppVersion);
                    mNetCommandSender.AddFieldPOST("device_os", mServices.DeviceOS);

                    break;
                case SUB_RESET_PASSWORD:
                    mNetCommandSender.Action = "v1/common/resetPassword";
                    mNetCommandSender.AddFieldPOST("new_pwd", notice.Password);
                    mNetCommandSender.AddFieldPOST("code", notice.MessageCode);
                    mNetCommandSender.AddFieldPOST("client_id", mServices.ClientID);
                    break;
                case SUB_LOGIN_ACCESSTOKEN:
                    // Token login posts to the same endpoint with "token" in place of password and
                    // codes, and does not check or set IsLoginSend.
                    mNetCommandSender.Action = "v1/common/login";
                    mNetCommandSender.AddFieldPOST("token", notice.Cert);
                    mNetCommandSender.AddFieldPOST("client_id", mServices.ClientID);
                    mNetCommandSender.AddFieldPOST("grant_type", "password");
                    mNetCommandSender.AddFieldPOST("client_secret", mServices.ClientSecret);
                    mNetCommandSender.AddFieldPOST("client_id", mServices.ClientID);
                    mNetCommandSender.AddFieldPOST("device_uuid", mServices.DiviceUUID);
                    mNetCommandSender.AddFieldPOST("os_version", mServices.AppVersion);
                    mNetCommandSender.AddFieldPOST("device_os", mServices.DeviceOS);
                    break;
                case SUB_GET_GUEST:
                    mNetCommandSender.Action = "v1/common/getGameGuest";
                    // The guest request adds no fields; SUB_GET_GUEST is outside the cellphone
                    // range.
                    mNetCommandSender.EmptyFieldPOST();
                    break;

                case SUB_GET_WECHAT_INFO:
                    // The WeChat and message codes are kept only when the notice asks for a login
                    // afterwards; otherwise mLoginInfo keeps whatever it held before.
                    if (notice.WillLoginAfterGetInfo)
                    {
                        mLoginInfo.Clean();
                        mLoginInfo.wechatCode = notice.WeChatCode;
                        mLoginInfo.msgCode = notice.MessageCode;
                    }

                    mNetCommandSender.Action = "v1/common/wechatAuth";
                    mNetCommandSender.AddFieldGET("code", notice.WeChatCode);
                    mNetCommandSender.AddFieldGET("source", "5");

                    break;

                case SUB_GET_USER_OVERVIEW: // 获取总的信息
                    // Overview and course-status requests carry a ProfileNetParamsCacher, through
                    // which the sender can rewrite user_id and child_id from the current profile.
                    cacher = new ProfileNetParamsCacher(this);
                    mNetCommandSender.Action = "v1/common/getUserInfo";
                    mNetCommandSender.AddFieldGET("user_id", ProfileParamer.UserID);
                    mNetCommandSender.AddFieldGET("child_id", ProfileParamer.ChildID);

                    break;
                case SUB_GET_COURSE_STATUS://获取课程完成的状态列表
                    cacher = new ProfileNetParamsCacher(this);
                    mNetCommandSender.Action = "v1/Engame/getCourseStatus";
                    mNetCommandSender.AddFieldGET("user_id", ProfileParamer.UserID);


                    break;

                case SUB_SET_LOGIN_SUCCESS:
                    mNetCommandSender.Action = "v1/common/saveLogFirstTime";
                    mNetCommandSender.AddFieldPOST("client_user_id", Profile.AccountId);
                    mNetCommandSender.AddFieldPOST("user_id", Profile.UserId);
                    mNetCommandSender.AddFieldPOST("cellphone", Profile.CellPhone);

                    break;

                default:
                    break;
            }

            // The sub-command is the net task id for this request; cacher stays null for all but
            // the overview and course-status requests.
            mNetCommandSender.CheckAndSendRequest(mCurrentSub, cacher);
        }

        /// <summary>
        /// Only sub-commands 0 to 4 (message code, register, login, reset password, token login)
        /// get "cellphone"; SUB_GET_GUEST, 5, and higher do not.
        /// </summary>
        private void CheckAndAddCellPhoneParam(ref IProfileNetNotice noticeParam)
        {
            if (mCurrentSub >= SUB_MSG_CODE && mCurrentSub <= SUB_LOGIN_ACCESSTOKEN)
            {
                mNetCommandSender.AddFieldPOST("cellphone", noticeParam.CellPhone);
            }
        }

        // 处理从服务器返回的结果
        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            // Dedicated parsers run first, for failed replies as well as successful ones.
            GameServerResult result = mNetResultParser.CheckNetResult(mNetCommandSender, ref res, isOk);

            if (isOk)
            {
                // The switch uses the task id from the reply, not mCurrentSub, and replaces any
                // result the parser map produced.
                int netTaskID = mNetCommandSender.GetNetTaskFromServerResult(ref res);
                switch (netTaskID)
                {
                    case SUB_GET_USER_OVERVIEW:
                        {
                            // The overview result is broadcast together with the raw JSON, and a
                            // course-status fetch is then requested.
                            result = GameServerResult.CreateFromObject<UserOverviewInfo>(res);


                            "UpdateOverviewDataFromServer".Var(result).VarEnd("GetNetJSONNotice", res, true);

                            "GetCourseStatuFromServer".VarEnd<INotice>("Notice", null, false);

                        }
                        break;
                    case SUB_GET_COURSE_STATUS:
                        {
                            // CheckResult fills the course image list from the reply's
                            // "course_img" array before the result is broadcast.
                            result = GameServerResult.CreateFromObject<LearndOverviewInfo>(res);
                            CheckResult(ref result, res);
                            "UpdateLearndOverviewFromServer".Var(result).VarEnd<JSONObject>("GetNetJSONNotice", null, true);
                        }
                        break;
                    default:

                        break;
                }
            }
            else // 登录失败，则允许再次登录
            {
                // Any failed reply, whatever its sub-command, clears IsLoginSend so a password
                // login can be sent again.
                Singletons<NetDistributer>.Instance.IsLoginSend = false;
            }

            // The default parser's return value is discarded, so in this case the method still
            // returns null.
            if (result == null && res.IsObject)
            {
                mNetResultParser.DefaultParser?.CheckResult(ref res, isOk);
            }
            return result;
        }

        /// <summary>
        /// Builds one CourseStatuImage per "course_img" entry, copying small_pic and share_pic when
        /// present and img_index always, and appends it to the result; a second pass then lets
        /// entries with img_index 1 or 2 borrow a missing picture from an adjacent entry.
        /// </summary>
        private void CheckResult(ref GameServerResult result,JSONObject res)
        {
            LearndOverviewInfo temp = null;
            JSONObject courseData = res.GetField("course_img");
            int defLen = courseData.Count;
            for (int i = 0;i< defLen; i++)
            {
                CourseStatuImage t = new CourseStatuImage();
                JSONObject data = courseData[i];
                if (data["small_pic"]!=null)
                {
                    t.small_pic = data["small_pic"].str;
                }
                if (data["share_pic"] != null)
                {
                    t.share_pic = data["share_pic"].str;
                }
                

                t.img_index= (int)data["img_index"].i;
                temp = result as LearndOverviewInfo;
                temp.AddCourseStatuImage(ref t);

            }
            // temp stays null when "course_img" is empty, which skips the second pass.
            if (temp!=null)
            {
                List<CourseStatuImage> data = temp.course_img;
                defLen = data.Count;
                for (int i = 0; i < defLen; i++)
                {
                    CourseStatuImage t = data[i];
                    // Only img_index values 1 and 2 are handled; entries with other indexes are
                    // left as they are.
                    CombineShareUrlData(i, 1, defLen,ref t, ref data);
                    CombineShareUrlData(i, 2, defLen, ref t, ref data);

                    CombineSmallUrlData(i, 1, defLen, ref t, ref data);
                    CombineSmallUrlData(i, 2, defLen, ref t, ref data);

                    
                }
            }
        }




        /// <summary>
        /// Fills a missing share_pic from the next entry, or failing that the previous one, when
        /// that neighbour has the same img_index. Example: at index 3 with img_index 2 and no
        /// share_pic, entry 4 with img_index 2 and share_pic "x" supplies "x"; if entry 4 had
        /// img_index 1, entry 2 is tried instead. The neighbour's own share_pic may itself be null.
        /// </summary>
        void CombineShareUrlData(int index,int img_index,int imgListCount,ref CourseStatuImage tempC , ref List<CourseStatuImage> tempCourse)
        {
            if (tempC.img_index == img_index && tempC.share_pic == null)
            {

                if (index + 1 < imgListCount)
                {
                    CourseStatuImage tempSmall = tempCourse[index + 1];
                    if (tempSmall.img_index == img_index)
                    {
                        tempC.share_pic = tempSmall.share_pic;
                    }
                }
                if (index - 1 >= 0 && tempC.share_pic == null)
                {
                    CourseStatuImage tempSmall = tempCourse[index - 1];
                    if (tempSmall.img_index == img_index)
                    {
                        tempC.share_pic = tempSmall.share_pic;
                    }
                }

            }
        }

        /// <summary>
        /// Same lookup as CombineShareUrlData, applied to small_pic; the last entry has no next
        /// neighbour and the first has no previous one.
        /// </summary>
        void CombineSmallUrlData(int index, int img_index, int imgListCount, ref CourseStatuImage tempC, ref List<CourseStatuImage> tempCourse)
        {
            if (tempC.img_index == img_index && tempC.small_pic == null)
            {

                if (index + 1 < imgListCount)
                {
                    CourseStatuImage tempSmall = tempCourse[index + 1];
                    if (tempSmall.img_index == img_index)
                    {
                        tempC.small_pic = tempSmall.small_pic;
                    }
                }
                if (index - 1 >= 0 && tempC.small_pic == null)
                {
                    CourseStatuImage tempSmall = tempCourse[index - 1];
                    if (tempSmall.img_index == img_index)
                    {
                        tempC.small_pic = tempSmall.small_pic;
                    }
                }

            }
        }
    }
}
