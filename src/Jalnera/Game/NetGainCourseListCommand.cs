/*
 * Fetches the plan list with the child and user ids. The raw reply goes to the completion callback
 * carried by the CoursePlanNotice instead of becoming a GameServerResult.
 */
using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
  public class NetGainCourseListCommand : NetCommand
  {
    public const int SUB_GET_COURCSE_LIST = 0;
    private Action<JSONObject> mGainCourseListCompletion;

    public override void Execute(ICommandParam param)
    {
      base.Execute(param);
      if (mNetCommandSender == null)
      {
        return;
      }

      var dataProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
      CoursePlanNotice notice = param as CoursePlanNotice;
      mCurrentSub = param.SubCommand;

      switch (mCurrentSub)
      {
        case SUB_GET_COURCSE_LIST:
          mGainCourseListCompletion = notice.onCompletion;
          mNetCommandSender.Action = "v1/Plan/getPlanList";
          mNetCommandSender.AddFieldPOST("child_id", dataProxy.ChildID);
          mNetCommandSender.AddFieldPOST("user_id", dataProxy.UserId);
          // Only this request uses OnGetCourListseSuccess, with no failure handler. After sending,
          // the sender restores its default handlers, so later requests are unaffected.
          mNetCommandSender.ResetNetResponder(OnGetCourListseSuccess, null);
          break;
      }


      mNetCommandSender.CheckAndSendRequest(mCurrentSub);
    }

    /// <summary>
    /// Returns null; replies for this request are routed to OnGetCourListseSuccess instead.
    /// </summary>
    protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
    {
      return null;
    }

    private void OnGetCourListseSuccess(JSONObject obj)
    {
      // The callback runs once and is then cleared, so a repeated reply is ignored until the next
      // Execute stores a new one.
      if (mGainCourseListCompletion != null)
      {
        mGainCourseListCompletion(obj);
        mGainCourseListCompletion = null;
      }
    }

    public override int Name => Consts.COMMAND_NET_GAIN_COURSE_LIST_COMMAND;
    protected override int ResultName => 1052;
  }
}
