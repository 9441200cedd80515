/*
 * Handles three store requests. The goods list and the goods info for one activity type pass their
 * raw replies to a completion callback taken from the StoreListNotice. The course detail request
 * is parsed in ParseNetResut. There it counts finished trial lessons and bought courses, records
 * both on the profile proxy and passes the finished count to the SDK's SetLevel.
 */
using System;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
  public class NetGainStoreListCommand : NetCommand
  {
    public const int SUB_GET_STORE_LIST = 0;
    public const int SUB_GET_HOUR_LIST = 1;
    public const int SUB_GET_STORE_INFO = 2;
    /// <summary>
    /// Shared by the list and info requests, so a second request of either kind sent before the
    /// first reply replaces the first one's callback.
    /// </summary>
    private Action<JSONObject> GainStoreCompletion;

    public override void Execute(ICommandParam param)
    {
      base.Execute(param);
      if (mNetCommandSender == null)
      {
        return;
      }

      var proxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
      StoreListNotice notice = param as StoreListNotice;
      mCurrentSub = param.SubCommand;
      switch (mCurrentSub)
      {
        case SUB_GET_STORE_LIST:
          GainStoreCompletion = notice.Completion;
          mNetCommandSender.Action = "v1/Goods/getGoodsList";
          mNetCommandSender.AddFieldGET("user_id", proxy.UserId);
          mNetCommandSender.ResetNetResponder(OnGetStoreListProgressSuccess, null);
          break;
        // The hour list keeps the sender's default handlers and stores no callback.
        case SUB_GET_HOUR_LIST:
          mNetCommandSender.Action = "v1/Course/obtainCourseDetail";
          mNetCommandSender.AddFieldPOST("user_id", proxy.UserId);
          break;
        case SUB_GET_STORE_INFO:
          GainStoreCompletion = notice.Completion;
          mNetCommandSender.Action = "v1/Goods/getGoodsInfo";
          mNetCommandSender.AddFieldGET("activity_type", notice.StoreType);
          mNetCommandSender.AddFieldGET("user_id", proxy.UserId);
          mNetCommandSender.ResetNetResponder(OnGetStoreListProgressSuccess, null);
          break;

      }

      mNetCommandSender.CheckAndSendRequest(mCurrentSub);
    }

    private void OnGetStoreListProgressSuccess(JSONObject obj)
    {
      // The callback runs once and is then cleared.
      if (GainStoreCompletion != null)
      {
        GainStoreCompletion(obj);
        GainStoreCompletion = null;
      }


    }

    protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
    {
      GameServerResult result = null;
      if (isOk)
      {
        int currentSub = mNetCommandSender.GetNetTaskFromServerResult(ref res);
        switch (currentSub)
        {
          case SUB_GET_HOUR_LIST:
            result = new GameServerResult() { result = res.ToString(), };
            // Counting happens only when course_total_info exists and is non-empty; result still
            // carries the whole reply as a string either way.
            if (res["course_total_info"] != null && res["course_total_info"].Count > 0)
            {
              int hasCompleteNum = 0; // 体验课完成数量
              int hasBoughtNum = 0; // 购买课程数量
              if (res["course_detail_list"].Count > 0)
              {
                // Example entries (type 2), (type 1, course_num 3) and (type 1, course_num 1) give
                // 1 finished and 1 bought, because a bought course with course_num 1 is not
                // counted. Types are floats compared within 0.01.
                for (int i = 0; i < res["course_detail_list"].Count; i++)
                {
                  //体验课完成数量
                  if (Math.Abs(res["course_detail_list"][i]["type"].f - 2f) < 0.01f)
                    hasCompleteNum++;

                  //实际课程数量
                  if (Math.Abs(res["course_detail_list"][i]["type"].f - 1f) < 0.01f && Math.Abs(res["course_detail_list"][i]["course_num"].f - 1f) > 0.01f)
                  {
                    hasBoughtNum++;
                  }
                }
              }

              //更新课程相关信息
              var proxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
              // No bought course marks the user as a first-time buyer, and any bought course
              // clears that flag.
              if (hasBoughtNum > 0)
              {
                proxy.IsFirstTimeBuyLesson = false;
              }
              else
              {
                proxy.IsFirstTimeBuyLesson = true;
              }

              proxy.hasTakedLessonNum = hasCompleteNum;

              //更新TalkingData信息
              var talkingDATA = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
              talkingDATA.SetLevel(hasCompleteNum);
            }
            break;
        }
      }

      // Null when the request failed or the reply maps to a subcommand other than the hour list.
      return result;
    }

    public override int Name => Consts.COMMAND_NET_GAIN_STORE_LIST_COMMAND;

    protected override int ResultName => 1050;
  }
}
