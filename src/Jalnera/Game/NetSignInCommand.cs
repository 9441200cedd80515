/*
 游戏服务器的签到与签到记录
 */

namespace Jalnera.Game
{
    /// <summary>
    /// 用户签到命令 NetSignInCommand
    /// </summary>
    public sealed class NetSignInCommand : NetCommand
    {
        /// <summary>
        /// 签到 sign_in
        /// </summary>
        public const int SUB_SIGN_IN = 1;

        /// <summary>
        /// 签到记录 sign_in_record
        /// </summary>
        public const int SUB_GET_SIGN_IN_RECORD = 2;

        public override int Name => Consts.COMMAND_NET_SIGNIN;

        protected override int ResultName => Consts.NOTICE_NET_SIGNIN;

        public override void Execute(Jalnera.Framework.Interfaces.ICommandParam param)
        {
            base.Execute(param);
            // Remembers the sub-command because ParseNetResut, which runs later with the server
            // reply, switches on mCurrentSub to pick the result type; the same value is handed to
            // CheckAndSendRequest below.
            mCurrentSub = param.SubCommand;
            // The parameter must be a NoticeSignIn for either sub-command, since both cases read
            // its UserId and ChildId.
            var note = param as NoticeSignIn;
            switch (param.SubCommand)
            {
                case SUB_SIGN_IN:
                    // Sign-in sends six POST fields, with the word, duration, motto and reward
                    // values taken straight from the notice.
                    this.mNetCommandSender.Action = "v1/Course/signInCourse";
                    this.mNetCommandSender.AddFieldPOST("user_id", note.UserId);
                    this.mNetCommandSender.AddFieldPOST("child_id", note.ChildId);
                    this.mNetCommandSender.AddFieldPOST("word_id", note.WordId);
                    this.mNetCommandSender.AddFieldPOST("time_length", note.TimeLength);
                    this.mNetCommandSender.AddFieldPOST("motto_id", note.MottoId);
                    this.mNetCommandSender.AddFieldPOST("reward", note.Reward);
                    break;
                case SUB_GET_SIGN_IN_RECORD:
                    // Fetching the record sends only the user and child ids, as GET fields.
                    this.mNetCommandSender.Action = "v1/Course/signInRecord";
                    this.mNetCommandSender.AddFieldGET("user_id", note.UserId);
                    this.mNetCommandSender.AddFieldGET("child_id", note.ChildId);
                    break;
            }

            // Issues the request built above, tagged with the stored sub-command.
            this.mNetCommandSender.CheckAndSendRequest(this.mCurrentSub, null);
        }

        /// <summary>
        /// Builds the typed result from the reply: a SignInResult with its nested detail for
        /// sign-in, a SignInRecord for the record request, and a SignInIDatanfo for a failed reply
        /// or for a record reply that is neither an object nor an array.
        /// </summary>
        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            if (isOk)
            {
                switch (mCurrentSub)
                {
                    case SUB_SIGN_IN:
                        var info = SignInResult.CreateFromObject<SignInResult>(res);
                        // The nested sign_detail object is parsed on its own as a
                        // SignInResultDetail and attached to the outer result.
                        info.sign_detail =
                            SignInResultDetail.CreateFromObject<SignInResultDetail>(res.GetField("sign_detail"));
                        return info;
                    case SUB_GET_SIGN_IN_RECORD:
                        // The record reply may arrive as a single object, mapped field by field,
                        // or as an array of entries, which the SignInRecord constructor walks.
                        if (res.IsObject)
                        {
                            return SignInRecord.CreateFromObject<SignInRecord>(res);
                        }
                        else if (res.IsArray)
                        {
                            return new SignInRecord(res);
                        }

                        // Leaving the switch here falls through to the SignInIDatanfo result
                        // below.
                        break;
                }
            }

            return SignInIDatanfo.CreateFromObject<SignInIDatanfo>(res);
        }
    }

    /// <summary>
    /// Reply to a sign-in: running totals for the child plus the detail of the sign-in just made.
    /// </summary>
    public class SignInResult : GameServerResult
    {
        //累计课程数
        public int course_total;

        //奖励次数
        public int reward_count;

        //加入天数
        public int join_days;

        public int nl_level;

        //签到详情
        public SignInResultDetail sign_detail;
    }

    /// <summary>
    /// Detail of one sign-in, parsed from the sign_detail field of the sign-in reply.
    /// </summary>
    public class SignInResultDetail : GameServerResult
    {
        //签到次数
        public int sign_count;

        //连续次数
        public int per_count;

        //记忆语id
        public int word_id;

        //本次状态
        public int is_current;

        //奖励状态
        public int is_reward;

        //签到时长
        public int time_length;

        //名言id
        public int motto_id;

        //签到时间
        public int add_time;

        //距下次课程
        public string next_count;

        //距下次星星
        public string next_star;

        //签到id
        public int child_sign_id;

        //本次奖励课程
        public string reward_course;

        //本次奖励商品兑换码
        public string exchange_code;

        //本次奖励商品
        public string reward_goods;

        //本次奖励星星
        public string reward_star;
    }

    /// <summary>
    /// Sign-in history; the constructor below fills RecordItems from an array reply.
    /// </summary>
    public class SignInRecord : GameServerResult
    {
        private SignItem[] mRecordItems;

        public SignItem[] RecordItems
        {
            get => mRecordItems;
        }

        public SignInRecord(JSONObject res)
        {
            // One SignItem per array element, in reply order; an empty array gives an empty
            // RecordItems.
            mRecordItems = new SignItem[res.Count];
            for (int i = 0; i < mRecordItems.Length; i++)
            {
                mRecordItems[i] = new SignItem()
                {
                    ChildSignId = res[i].GetIntValue("child_sign_id"),
                    UserId = res[i].GetIntValue("user_id"),
                    ChildId = res[i].GetIntValue("child_id"),
                    WordId = res[i].GetIntValue("word_id"),
                    SignCount = res[i].GetIntValue("sign_count"),
                    TimeLength = res[i].GetIntValue("time_length"),
                    IsCurrent = res[i].GetIntValue("is_current"),
                    AddTime = res[i].GetIntValue("add_time"),
                    MottoId = res[i].GetIntValue("motto_id"),
                    IsReward = res[i].GetIntValue("is_reward"),
                    ImgId = res[i].GetIntValue("img_id"),
                    PerCount = res[i].GetIntValue("per_count"),
                };
                // The nested reward object is read only for entries whose is_reward is above zero;
                // other entries keep the Reward that SignItem starts with.
                if (mRecordItems[i].IsReward > 0)
                {
                    var reward = res[i].GetField("reward");
                    mRecordItems[i].Reward = new Reward()
                    {
                        ExchangeCode = reward.GetStringValue("exchange_code"),
                        IsExchange = reward.GetIntValue("is_exchange"),
                        Star = reward.GetStringValue("star"),
                        Course = reward.GetStringValue("course"),
                    };
                }
            }
        }
    }
}
