/*
 * Asks the server whether the app is in examining mode. If it is, fills the local player info with
 * fixed login details and marks the player as logged in.
 */
using System;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
  public class NetExaminingModeCommand : Command
  {
    public const int SUB_LOGIN_BY_EXAMINING = 0;
    private string mAction;
    public override void Execute(ICommandParam param)
    {
      base.Execute(param);
      var notice = param as ExaminingModeNotice;
      KeyValueList<string, string> kvData = new KeyValueList<string, string>();
      var subCommand = param.SubCommand;
      // Only subcommand 0 sets the action and the version and token parameters. The notice must be
      // an ExaminingModeNotice for AccountToken to be read.
      if (subCommand == SUB_LOGIN_BY_EXAMINING)
      {
        Singletons<Tester>.Instance.Log(-1, GExtension.Append("log: Version is ", Singletons<Services>.Instance.AppVersion));
        kvData.Put("version_code", Singletons<Services>.Instance.AppVersion);
        kvData.Put("access_token", notice.AccountToken);
        mAction = "v1/common/IsVerify";
      }

      Singletons<NetDistributer>.Instance.SendGET(mAction, ref kvData, OnResultSuccess);
    }

    private void OnResultSuccess(JSONObject obj)
    {
      // The reply counts as confirmed only when its string value is exactly "1"; any other reply
      // leaves the player data unchanged.
      if (obj.str == "1")
      {
        var playerInfo = Singletons<PlayerLocalData>.Instance.PlayerInfo;
        playerInfo.phone_number = "13900000000";
        playerInfo.access_token = string.Empty;
        playerInfo.password = "<REVIEW_ACCOUNT_PASSWORD>";
        Singletons<PlayerLocalData>.Instance.IsLogined = true;
      }
    }

    public override int Name => Consts.COMMAND_NET_EXAMINING_MODE;
  }
}
