using System;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
  /// <summary>
  /// 游戏中的网络请求发送器
  /// </summary>
  public class NetGameCommandSender
  {
    private WWWForm mFormData;
    private KeyValueList<string, string> mKVData;
    private NetDistributer mNetDistributer;
    private Action<JSONObject> mOnSuccessed;
    private Action<JSONObject> mOnFailed;
    private Action<JSONObject> mDefaultSuccessed;
    private Action<JSONObject> mDefaultFailed;

    private KeyValueList<int, int> mNetTaskIDsMap;

    public NetGameCommandSender(Action<JSONObject> successed, Action<JSONObject> failed)
    {
      mNetDistributer = Singletons<NetDistributer>.Instance;
      ResetNetResponder(successed, failed);
      mDefaultSuccessed = successed;
      mDefaultFailed = failed;
      mNetTaskIDsMap = new KeyValueList<int, int>();
    }

    public void ResetNetResponder(Action<JSONObject> successed, Action<JSONObject> failed = null)
    {
      mOnSuccessed = successed;
      mOnFailed = failed;
    }

    public void Clean()
    {
      ResetNetParams();
      Utils.Reclaim(ref mNetTaskIDsMap, true, false);
      mNetDistributer = null;
      mOnSuccessed = null;
      mOnFailed = null;
      mDefaultSuccessed = null;
      mDefaultFailed = null;
    }

    public GameHTTPToken CheckAndSendRequest(int netTaskID, INetParamsCacher paramsCacher = null)
    {
      GameHTTPToken tokenRequest = null;
      if (string.IsNullOrEmpty(Action))
      {
#if G_LOG
        Singletons<Tester>.Instance.Log(7);
#endif
        ResetParamsAndResponser();
        return tokenRequest;
      }

      if (mFormData != null)
      {
        tokenRequest = mNetDistributer.SendPOST(Action, ref mFormData, mOnSuccessed, mOnFailed);
      }
      else if (mKVData != null)
      {
        tokenRequest = mNetDistributer.SendGET(Action, ref mKVData, mOnSuccessed, mOnFailed);
      }
#if G_LOG
      else
      {
        Singletons<Tester>.Instance.Log(8);
      }
#endif
      if (tokenRequest != null)
      {
        tokenRequest.ParamsCacher = paramsCacher != null ? paramsCacher : new NetParamsCacher(tokenRequest);
      }
      CacheNetTask(netTaskID, ref tokenRequest);
      ResetParamsAndResponser();
      return tokenRequest;
    }

    /// <summary>
    /// 缓存网络任务Token的ID和其对应的业务命令ID
    /// 这样做的目的是有些网络请求并非按照请求发出的时间
    /// 反馈。所以此缓存相当于一组索引来区分不同Command 的请求
    /// </summary>
    private void CacheNetTask(int netTaskID, ref GameHTTPToken tokenRequest)
    {
      if (netTaskID != int.MaxValue && tokenRequest != null)
      {
        if (mNetTaskIDsMap.IsContainsKey(tokenRequest.ReciveID))
        {
          Singletons<Tester>.Instance.Log(9);
          return;
        }
#if G_LOG
        Singletons<Tester>.Instance.Log(6, tokenRequest.ReciveID.ToString(), netTaskID.ToString());
#endif
        mNetTaskIDsMap[tokenRequest.ReciveID] = netTaskID;
      }
    }

    private int GetNetTaskByReciveID(int reciveID)
    {
      if (mNetTaskIDsMap == null || mNetTaskIDsMap.IsContainsKey(reciveID) == false)
      {
        return int.MaxValue;
      }

      return mNetTaskIDsMap.GetValue(reciveID);
    }

    public int GetNetTaskFromServerResult(ref JSONObject serverData)
    {
      var reciveID = Singletons<NetDistributer>.Instance.GetReciveIDByResult(ref serverData);
      reciveID = GetNetTaskByReciveID(reciveID);
      return reciveID;
    }

    public void RemoveNetTaskCache(int reciveID)
    {
      mNetTaskIDsMap?.Remove(reciveID);
    }

    private void ResetParamsAndResponser()
    {
      ResetNetParams();
      mOnSuccessed = mDefaultSuccessed;
      mOnFailed = mDefaultFailed;
    }

    private void ResetNetParams()
    {
      mKVData = null;
      mFormData = null;
      Action = String.Empty;
    }

    private void InitWWWForm()
    {
      if (mFormData == null)
      {
        mFormData = new WWWForm();
      }
    }

    private void InitKeyValueList()
    {
      if (mKVData == null)
      {
        mKVData = new KeyValueList<string, string>();
      }
    }

    public void EmptyFieldPOST()
    {
      InitWWWForm();
    }

    public void EmptyFieldGET()
    {
      InitKeyValueList();
    }

    public void AddFieldPOST(string fieldName, string value)
    {
      InitWWWForm();
      mFormData.AddField(fieldName, value);
    }

    public void AddFieldPOSTBytes(string fieldName, byte[] data)
    {
      InitWWWForm();
      mFormData.AddBinaryData(fieldName, data);
    }

    public void AddFieldPOST(string fieldName, int value)
    {
      InitWWWForm();
      mFormData.AddField(fieldName, value);
    }

    public void AddFieldGET(string fieldName, string value)
    {
      InitKeyValueList();
      mKVData.Put(fieldName, value);
    }

    public KeyValueList<string, string> GETParams => mKVData;

    public bool IsNetConnected => mNetDistributer != null && mNetDistributer.IsNetConnected;

    public string Action { get; set; }
  }

  public class NetParamsCacher : INetParamsCacher
  {
    public NetParamsCacher(GameHTTPToken requester)
    {
      POSTParams = requester.FormData;
      if (requester.GETParam != null)
      {
        KeyValueList<string, string> targetKV = new KeyValueList<string, string>();
        requester.GETParam.Clone(ref targetKV);
        GETParams = targetKV;
      }
    }

    public void Clean()
    {
      OnRefresh = null;
      POSTParams = null;
      GETParams = null;
    }

    public void RefreshParam(GameHTTPToken requester)
    {
      if (requester.RequestMethod == "POST")
      {
        requester.FormData = POSTParams;
      }
      else
      {
        requester.GETParam = GETParams;
      }

      if (OnRefresh != null)
      {
        OnRefresh(requester);
      }
    }

    public WWWForm POSTParams { get; private set; }

    public KeyValueList<string, string> GETParams { get; private set; }

    public Action<GameHTTPToken> OnRefresh { get; set; }
  }
}
