/*
 * Sends the store command with a chosen subcommand, first storing the type and callback that the
 * command reads from this notice.
 */
using System;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
  public class StoreListNotice : Notice
  {
    public string StoreType;
    public Action<JSONObject> Completion;

    public void SendGetStoreList(string type, Action<JSONObject> completion)
    {
      StoreType = type;
      Completion = completion;
      Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAIN_STORE_LIST_COMMAND,
        NetGainStoreListCommand.SUB_GET_STORE_LIST);
    }

    /// <summary>
    /// Leaves StoreType and Completion as they were; the hour list request reads neither.
    /// </summary>
    public void SendGetHourList()
    {
      Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAIN_STORE_LIST_COMMAND,
        NetGainStoreListCommand.SUB_GET_HOUR_LIST);
    }

    public void SendGetStoreInfo(string type, Action<JSONObject> completion)
    {
      StoreType = type;
      Completion = completion;
      Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAIN_STORE_LIST_COMMAND,
        NetGainStoreListCommand.SUB_GET_STORE_INFO);
    }
  }
}
