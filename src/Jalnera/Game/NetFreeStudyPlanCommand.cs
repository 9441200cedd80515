/*
 * Requests one of two things, chosen by the subcommand: the subscription count, as a GET with the
 * access token, or the plan list, as a POST with the child and user ids. A successful reply
 * becomes a GameServerResult whose result is the reply's "result" field as a string. The reply is
 * matched back to its subcommand through the sender's cached task ids.
 */
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
  /// <summary>
  /// 获取计划列表
  /// </summary>
  public class NetFreeStudyPlanCommand : NetCommand
  {
    public const int SUB_GET_EXPERIENCE_COURSE = 0;
    public const int SUB_GET_PLAN_DATA = 1;


    public override void Execute(ICommandParam param)
    {
      base.Execute(param);
      var proxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
      switch (param.SubCommand)
      {
        case SUB_GET_EXPERIENCE_COURSE:
          mNetCommandSender.AddFieldGET("access_token", proxy.AccessToken);
          mNetCommandSender.Action = "v1/Subscribe/getCount";
          break;
        case SUB_GET_PLAN_DATA:
          mNetCommandSender.AddFieldPOST("child_id", proxy.ChildID);
          mNetCommandSender.AddFieldPOST("user_id", proxy.UserId);
          mNetCommandSender.Action = "v1/Plan/getPlanList";
          break;
      }

      // Whether AddFieldGET or AddFieldPOST filled the sender decides if the request goes out as
      // GET or POST.
      mNetCommandSender.CheckAndSendRequest(mCurrentSub);
    }

    protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
    {
      GameServerResult result = null;
      if (isOk)
      {
        result = new GameServerResult();
        // Returns int.MaxValue when the reply's id was not cached. That matches neither case, so
        // result.result keeps its default. A failed reply returns null.
        int currentSub = mNetCommandSender.GetNetTaskFromServerResult(ref res);
        switch (currentSub)
        {
          case SUB_GET_EXPERIENCE_COURSE:
            result.result = res["result"].ToString();
            break;
          case SUB_GET_PLAN_DATA:
            result.result = res["result"].ToString();
            break;
        }
      }

      return result;
    }

    protected override int ResultName => Consts.NOTICE_FREE_STUDY_PLAN;
    public override int Name => 2144;
  }
}
