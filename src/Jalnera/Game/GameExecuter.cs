/*
 * Requests the next game step from the server and applies the reply to the mission proxy.
 * GetNextStepCommandExecuter is the long-lived side: it keeps a Level and the mission proxy, and
 * for each fetch it creates a one-shot GetNextStepRequester. The requester builds the GET
 * parameters and sends them. On the reply it calls back into the executer, which stores the game
 * process and broadcasts a completion notice with true or false. DirectRecived runs an
 * already-received result through the same path without a network call.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
  /// <summary>
  /// 游戏中获取游戏步骤的请求器
  /// </summary>
  public class GetNextStepRequester : IDispose, ILevelValue
  {
    /// <summary>
    /// Set by Dispose and checked by SendRequest and both reply handlers, so a requester handles at
    /// most one reply.
    /// </summary>
    bool mIsDisposed;

    public GetNextStepRequester(IGetNextStepCommandExecuter executer)
    {
      Executer = executer;
    }

    public void Dispose()
    {
      mIsDisposed = true;
      Executer = null;
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    public void SendRequest(ref KeyValueList<string, string> kvData)
    {
      if (mIsDisposed)
      {
        return;
      }

      // A null list is replaced, and because kvData is passed by ref the caller gets the filled
      // list back.
      kvData = kvData == null ? new KeyValueList<string, string>() : kvData;
      var proxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
      // The executer clamps the level to at least 1, so an unset Level of -1 is sent as 1.
      var level = Executer.GetAndCheckLevelWhenSend(this, ref proxy);
      kvData.Put("user_id", proxy.UserId);
      kvData.Put("child_id", proxy.ChildID);
      kvData.Put("level", level.ToString());
      Singletons<NetDistributer>.Instance.SendGET("v1/engame/getNewNextStep", ref kvData,
        RecivedNextStepSuccess, OnGetNextStepFailed);
    }

    public void RecivedNextStepSuccess(JSONObject obj)
    {
      RecivedNextStep(obj, false);
    }

    /// <summary>
    /// 收到关卡数据检测
    /// </summary>
    public void RecivedNextStep(JSONObject obj, bool isReport)
    {
      if (mIsDisposed)
      {
        return;
      }
      // The reply is stored before the completion notice with true is sent. Report replies
      // (isReport true) skip the NextLessonID update, and the requester is disposed in both cases.
      Executer.Proxy.MissionDataOperater.SetGameProcess(this, ref obj);
      Executer.CheckNextStepCompleteNoticeSend(true);
      if (!isReport)
      {
        UpdateNextData(obj);
      }

      Dispose();
    }

    public void UpdateNextData(JSONObject obj)
    {
      var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
      // Only the first word_list entry is read, as a number cast to int (e.g. 12.0 becomes 12), so
      // the list must hold at least one entry.
      List<JSONObject> idList = obj["word_list"].list;
      proxy.NextLessonID = (int)idList[0].f;
    }

    private void OnGetNextStepFailed(JSONObject obj)
    {
      if (!mIsDisposed)
      {
        // Skipped after disposal, when Executer is already null; the requester disposes either
        // way.
        Executer.OnGameNextStepFailed(obj);
      }

      Dispose();
    }

    public IGameDataInfo CreateAndSetGameDataInfo(ref JSONObject source)
    {
      // Builds a NewGameDataInfo from the reply and lets it read the stage id list from the same
      // object.
      IGameDataInfo gameDataInfo = GameServerResult.CreateFromObject<NewGameDataInfo>(source);
      gameDataInfo.ParseStageListIds(ref source);
      return gameDataInfo;
    }

    /// <summary>
    /// 获得请求的游戏关卡
    /// </summary>
    public int Level { get; set; }

    public bool ShouldSyncToCurrent { get; set; }

    public IGetNextStepCommandExecuter Executer { get; private set; }
    public bool IsReport { get; set; }
  }

  public class GetNextStepCommandExecuter : IGetNextStepCommandExecuter, ILevelValue
  {
    public int Level { get; set; } = -1;

    public GetNextStepCommandExecuter(ref ProxyEnMissions missionProxy)
    {
      Proxy = missionProxy;
    }

    public void SendNetRequest(KeyValueList<string, string> kvData, ref INetGameNotice notice)
    {
      // Each request gets its own requester, carrying the current Level and the notice's sync
      // flag.
      var requester =
        new GetNextStepRequester(this) {Level = Level, ShouldSyncToCurrent = notice.ShouldSyncToCurrent};
      requester.SendRequest(ref kvData);
      // 获取下一个游戏，所以之前的标记请恢复
      Level = -1;
    }

    public void OnGameNextStepFailed(JSONObject obj)
    {
      CheckNextStepCompleteNoticeSend(false);
    }

    // 发送获取下个请求完成的消息
    public void CheckNextStepCompleteNoticeSend(bool value)
    {
      // The notice comes from a pool and goes back right after Send, so it may be reused once Send
      // returns. The proxy flag is then set to the same value.
      var notice = Pooling<CommonValueNotice<bool>>.From();
      notice.SetValue(value);
      NoticeManagerExtensions.Send(notice, Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE);
      Pooling<CommonValueNotice<bool>>.To(notice);
      (Proxy as ProxyEnMissions).IsGetGameNextStep = value;
    }

    public int GetAndCheckLevelWhenSend(ILevelValue levelValue, ref ProfileProxy profileProxy)
    {
      // Clamps to at least 1: a Level of -1 gives 1, and a Level of 5 gives 5.
      return Mathf.Max(1, levelValue.Level);
    }

    public void DirectRecived(ref JSONObject result, bool isReport = false)
    {
      // Defaults to 1 when "level" is neither a number nor a string. A string value must parse as
      // an int, or int.Parse throws.
      var level = 1;
      if (result["level"].IsNumber)
      {
        level = result.GetIntValue("level");
      }
      else if (result["level"].IsString)
      {
        level = int.Parse(result.GetStringValue("level"));
      }
      // This requester is never sent; it only carries the level so the result gets the same
      // handling as a network reply. Unlike SendNetRequest, Level stays set afterwards.
      var requester =
        new GetNextStepRequester(this) {ShouldSyncToCurrent = true};
      Level = level;
      requester.Level = Level;
      requester.RecivedNextStep(result, isReport);
    }

    public IProxyMission Proxy { get; private set; }
  }
}
