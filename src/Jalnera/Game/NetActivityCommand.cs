/*
 * Builds and sends user-activity requests through the inherited net sender. One sub-command
 * fetches the player's activity list with a GET, and the other creates an activity record with a
 * POST that carries the notice's activity type. A successful response with a zero error code is
 * forwarded as an "UpdateActivity" notice with the raw JSON.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// 网络活动配置命令器
    /// </summary>
    public class NetActivityCommand : NetCommand
    {
        /// <summary>
        /// 获取活动列表
        /// </summary>
        public const int SUB_GET_ACTIVITY_LIST = 0;
        /// <summary>
        /// 添加活动记录
        /// </summary>
        public const int SUB_ADD_ACTIVITY = 1;

        public override void Execute(Framework.Interfaces.ICommandParam param)
        {
            base.Execute(param);
            mCurrentSub = param.SubCommand;
            // Only SUB_ADD_ACTIVITY reads the notice, so the list request can arrive with another
            // notice type.
            ActivityListNotice notice = param as ActivityListNotice;
            switch (mCurrentSub)
            {
                case SUB_GET_ACTIVITY_LIST:
                    mNetCommandSender.AddFieldGET("user_id", ProfileParamer.UserID);
                    mNetCommandSender.Action = "v1/Useractivity/getList";
                    break;
                case SUB_ADD_ACTIVITY:
                    mNetCommandSender.AddFieldPOST("user_id", ProfileParamer.UserID);
                    mNetCommandSender.AddFieldPOST("activity_type", notice.ActivityType);
                    mNetCommandSender.Action = "v1/Useractivity/create";
                    break;
                default:
                    break;
            }

            // The request is checked and sent for every sub-command, including unknown ones, and
            // is tagged with the current sub-command.
            mNetCommandSender.CheckAndSendRequest(mCurrentSub);
        }

        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            GameServerResult result = null;
            if (isOk)
            {
                //只有正确返回时
                int errorCode = mNetCommandSender.GetNetTaskFromServerResult(ref res);
                if (errorCode == 0)
                {
                    "UpdateActivity".Var(result).VarEnd("GetNetJSONNotice", res, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh parameter object from the profile on every access.
        /// </summary>
        private ProfileNetParam ProfileParamer => ProfileNetParam.CreateFromProfile();

        protected override int ResultName => Consts.NOTICE_NET_GET_ACTIVITY_LISTT;

        public override int Name => Consts.COMMAND_NET_GET_ACTIVITY_LIST_COMMAND;
    }
}
