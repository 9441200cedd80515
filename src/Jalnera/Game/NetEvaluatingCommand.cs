/*
 * Sends evaluation and course requests (save or get an evaluation, check the pre-course, receive a
 * course) and handles their replies. Execute reads ids from the ProfileProxy or the notice and
 * fills the sender; ParseNetResut branches on the task id in the reply, broadcasting evaluation
 * data, updating the pre-course flag and signalling login completion, or asking for a user
 * overview refresh.
 */
using Jalnera.Framework.Cores;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class NetEvaluatingCommand : NetCommand
    {
        public const int SUB_SAVE_EVALUATING_DATA = 0; // 保存自定义评估数据
        public const int SUB_GET_EVALUATING_DATA = 1; // 获取评估等级  

        public const int SUB_IS_GET_PRE_COURSE = 2;
        public const int SUB_RECEIVE_COURSE = 3; // 领取课程

        private ProfileProxy mProfileProxy;

        public override int Name { get { return Consts.COMMAND_NET_EVALUATING; } }

        /// <summary>
        /// Replies go out under the same notice id as NetCommonCommand's.
        /// </summary>
        protected override int ResultName { get { return Consts.NOTICE_NET_COMMON; } }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            // Looked up on the first Execute and kept.
            if (mProfileProxy == null) mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);

            NetEvaluationNotice notice = param as NetEvaluationNotice;

            // Params that are not a NetEvaluationNotice send nothing.
            if (notice == null || mNetCommandSender == null) return;

            mCurrentSub = notice.SubCommand;

            switch (mCurrentSub)
            {
                case SUB_SAVE_EVALUATING_DATA:
                    mNetCommandSender.Action = "v1/pregame/saveGameEval";
                    // Saving uses the profile's child id, while the get request takes the id from
                    // the notice.
                    mNetCommandSender.AddFieldPOST("child_id", mProfileProxy.ChildID);
                    mNetCommandSender.AddFieldPOST("eval_res", notice.TextResult);
                    break;
                case SUB_GET_EVALUATING_DATA:
                    mNetCommandSender.Action = "v1/pregame/getPreEvalLevel";
                    mNetCommandSender.AddFieldGET("child_id", notice.ChildID);
                    break;
                case SUB_IS_GET_PRE_COURSE:
                    mNetCommandSender.Action = "v1/Course/getPreCourse";
                    mNetCommandSender.AddFieldPOST("user_id", mProfileProxy.UserId);
                    break;
                case SUB_RECEIVE_COURSE:
                    mNetCommandSender.AddFieldPOST("type", 7);
                    mNetCommandSender.AddFieldPOST("user_id", mProfileProxy.UserId);
                    mNetCommandSender.AddFieldPOST("child_id", mProfileProxy.ChildID);

                    mNetCommandSender.Action = "v1/Course/receive";
                    break;
                default:
                    break;
            }

            mNetCommandSender.CheckAndSendRequest(mCurrentSub, null);
        }

        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            GameServerResult result = null;

            if (isOk)
            {
                int netTaskID = mNetCommandSender.GetNetTaskFromServerResult(ref res);
                switch (netTaskID)
                {
                    case SUB_GET_EVALUATING_DATA:
                    // Save and get replies are parsed the same way and broadcast with the raw
                    // JSON.
                    case SUB_SAVE_EVALUATING_DATA:
                        {
                            EvaluatingDataInfo data = GameServerResult.CreateFromObject<EvaluatingDataInfo>(res);


                            "UpdateEvaluatingDataFromServer".Var(data).VarEnd("GetNetJSONNotice", res, true);



                            result = data;

                        }
                        break;
                    case SUB_IS_GET_PRE_COURSE:
                        // The flag is overwritten only by a boolean reply; any other reply keeps
                        // the previous value.
                        if (res.IsBool)
                        {
                            mProfileProxy.IsGetPreCourse = res.b;
                        }
                        // While the flag is false the profile raises its pre-course notice; the
                        // after-login notice below is sent in both cases.
                        if (!mProfileProxy.IsGetPreCourse)
                        {
                            mProfileProxy.Notify(Consts.PROXY_NOTICE_IS_PRE_COURSE);
                        }
                        NoticeManagerExtensions.Dispatch(Consts.NOTICE_AFTER_LOGIN_SUCCEED, false);
                        break;
                    case SUB_RECEIVE_COURSE:
                        // Receiving a course triggers a user overview refresh and returns null.
                        IOCExtensions.Appoints<INotice>("GetUserOverviewFromServer", "Notice", null);
                        break;
                    default:
                        break;
                }

            }
            else
            {
                // A failed reply with ret_code 7001 resets the profile's evaluation result; other
                // failures only return null.
                if ((int)res["ret_code"].f == 7001)
                {
                    mProfileProxy.EvaluatedResultReset();
                }
            }

            return result;
        }
    }
}
