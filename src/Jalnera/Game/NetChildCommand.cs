/*
 * Sends child-profile requests (list children, update a child, English reward, bind a child,
 * popular nicknames) and interprets the replies. Execute records the sub-command in mCurrentSub
 * and fills the shared sender; when the reply arrives, the base class calls ParseNetResut, which
 * branches on mCurrentSub rather than on a task id from the reply. The children-list reply is
 * written into the ProfileProxy and announced, an empty list clears the stored user and offers to
 * quit, and the reward count is broadcast through a pooled notice.
 */
using UnityEngine;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Commands;
using UnityEngine.Events;
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class NetChildCommand : NetCommand
    {
        /// <summary>
        /// These ids are compared with action.SubCommand in Execute and with mCurrentSub in
        /// ParseNetResut, and are also passed to the sender as the net task id.
        /// </summary>
        public const int SUB_GET_CHILD_INFORMATION = 0;
        public const int SUB_MODIFY_CHILD_INFORMATION = 1;
        public const int SUB_GET_CHILD_REWARD = 2;
        public const int SUB_CREATE_CHILD = 3;
        public const int SUB_GET_ENGLISH_REWARD = 4;
        public const int SUB_SELECT_CHILD = 5;
        public const int SUB_DELETE_CHILD = 6;
        public const int SUB_GET_CHILD_HOTNICKNAME = 7;


        public override int Name { get { return Consts.COMMAND_NET_CHILD; } }

        protected override int ResultName { get { return Consts.NOTICE_NET_CHILD; } }
        

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            NetNotice action = param as NetNotice;

            mCurrentSub = action.SubCommand;
            ChildDataInfo childInfo = action.ChildInfo;

            // A missing client_child_id is sent as an empty string rather than null.
            string childID = childInfo.client_child_id ?? string.Empty;
            switch (action.SubCommand)
            {
                case SUB_GET_CHILD_INFORMATION:
                    string clientUserID = childInfo.client_user_id;
                    // Without a client user id nothing is sent, though mCurrentSub already holds
                    // this sub-command.
                    if (string.IsNullOrEmpty(clientUserID)) return;

                    mNetCommandSender.Action = "v1/child/getChildrens";
                    mNetCommandSender.AddFieldGET("client_user_id", clientUserID);
                    break;
                case SUB_MODIFY_CHILD_INFORMATION:
                    mNetCommandSender.AddFieldPOST("client_child_id", childID);
                    mNetCommandSender.AddFieldPOST("en_nickname", childInfo.en_nickname ?? string.Empty);
                    mNetCommandSender.AddFieldPOST("gender", childInfo.gender ?? string.Empty);
                    mNetCommandSender.AddFieldPOST("birthday", childInfo.birthday ?? string.Empty);

                    // The head picture is posted only when there are bytes, so an update without a
                    // new picture posts just the four text fields.
                    if (childInfo.headTexture != null && childInfo.headTexture.Length > 0)
                    {
                        mNetCommandSender.AddFieldPOSTBytes("client_child_head", childInfo.headTexture);
                    }

                    mNetCommandSender.Action = "v1/child/updateChildInfo";

                    break;
                case SUB_GET_ENGLISH_REWARD:
                    mNetCommandSender.AddFieldGET("user_id", childInfo.user_id ?? string.Empty);
                    mNetCommandSender.Action = "v1/Engame/getChildReward";
                    break;
                case SUB_SELECT_CHILD:
                    mNetCommandSender.AddFieldGET("client_child_id", childID);
                    mNetCommandSender.Action = "v1/child/BindingChild";
                    break;

                case SUB_GET_CHILD_HOTNICKNAME:
                    mNetCommandSender.AddFieldGET("gender", childInfo.gender ?? string.Empty);
                    mNetCommandSender.Action = "v1/Child/hotNickname";
                    break;

                default:
                    break;
            }

            // The reply comes back through NetCommand.OnSuccess or OnFailed and then
            // ParseNetResut; no params cacher is used for child requests.
            mNetCommandSender.CheckAndSendRequest(mCurrentSub, null);
        }

        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            if (isOk)
            {
                // The nickname reply is a list of objects; each "nickname" is copied in order, so
                // [{"nickname":"A"},{"nickname":"B"}] gives name_list {"A","B"}, while an empty
                // list leaves name_list unset.
                if (mCurrentSub == SUB_GET_CHILD_HOTNICKNAME)
                {
                    ChildDataInfo data = new ChildDataInfo();
                    if (res.list.Count > 0)
                    {
                        data.name_list = new string[res.list.Count];
                        for (int i = 0; i < data.name_list.Length; i++)
                        {
                            data.name_list[i] = res.list[i].GetStringValue("nickname");
                        }
                    }

                    return data;
                }


                if (mCurrentSub == SUB_GET_CHILD_INFORMATION)
                {
                    Singletons<Tester>.Instance.Log(CheckingContents.Offline, "TODO: SUB_GET_CHILD_INFORMATION need to finish it.");
                    Singletons<Tester>.Instance.Log(CheckingContents.Offline, res == null, "error: Server result is null when get child info.");

                    if (res != null)
                    {
                        Singletons<Tester>.Instance.Log(CheckingContents.Offline, res.list.Count == 0, "error: Child list length is 0.");

                        ProfileProxy proxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                        // An empty children list clears the locally stored user infos, hides the
                        // logo screen, shows the "user_has_deleted" box whose confirm quits the
                        // application, and returns null.
                        if (res.list.Count == 0)
                        {
                            Singletons<PlayerLocalData>.Instance.CleanUserInfos(proxy.OnClearDataInfo);
                            NoticeManagerExtensions.Dispatch(Consts.NOTICE_START_SHOW_LOGO_HIDE, false);
                            UIUtils.OpenMessageBox(this, "user_has_deleted", Application.Quit, null, false);
                            return null;
                        }
                        else
                        {
                            // Only the first child is used; if it is not a JSON object, control
                            // drops to the generic parse at the end of the method.
                            if (res[0].IsObject)
                            {
                                var childInfo = GameServerResult.CreateFromObject<ChildDataInfo>(res[0]);
                                // int.MaxValue is passed as UpdateData's second argument, where
                                // the login parser passes its logged-in notice; the children
                                // notice is then sent explicitly.
                                childInfo.UpdateData(ref proxy, int.MaxValue);
                                // 417: the profile's observers (LoginCheckProcess, LoginPage) read the children info from it.
                                childInfo.NotifyNetResultNotice(proxy, Consts.PROXY_NOTICE_GET_CHILDREN_INFO);

                                return childInfo;
                            }
                        }
                    }
                    else
                    {
                        // A null reply yields an empty ChildDataInfo instead of null.
                        ChildDataInfo data = new ChildDataInfo();
                        return data;
                    }
                }
                else if (mCurrentSub == SUB_MODIFY_CHILD_INFORMATION)
                {
                    // A bare number in reply to an update yields an empty ChildDataInfo instead of
                    // a parsed one.
                    if (res.IsNumber)
                    {
                        ChildDataInfo data = new ChildDataInfo();
                        return data;
                    }

                    return GameServerResult.CreateFromObject<ChildDataInfo>(res);
                }
                else if (mCurrentSub == SUB_GET_ENGLISH_REWARD)
                {
                    // reward_count is read as a float and truncated to int, so 12.0 becomes 12;
                    // the value goes out as NOTICE_GET_CHILD_REWARD through a pooled notice that
                    // is returned to the pool right after, and the method then falls through to
                    // the generic parse.
                    Debug.Log("星星总数为:" + ((int)res["reward_count"].f));
                    CommonValueNotice<int> data = Pooling<CommonValueNotice<int>>.From(null);
                    data.Call(Consts.NOTICE_GET_CHILD_REWARD, ((int)res["reward_count"].f));
                    Pooling<CommonValueNotice<int>>.To(data, null);
                }
            }

            // Failed replies, sub-commands without a branch above and the fall-through cases are
            // parsed generically as ChildDataInfo.
            return GameServerResult.CreateFromObject<ChildDataInfo>(res);
        }
    }
}
