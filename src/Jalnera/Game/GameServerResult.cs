/*
 * Base for server replies that Unity's JsonUtility reads into public fields whose names match the
 * JSON keys. The static factories build a new instance of a subclass and return null for empty
 * input, while LoadData overwrites an existing instance. UpdateData and NotifyNetResultNotice pass
 * the result on to observers.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 服务器返回数据的基类：字段名即服务器 JSON 的键，由 JsonUtility 填入
    /// </summary>
    [System.Serializable]
    public class GameServerResult : IGameServerResult, Jalnera.Framework.UI.IGameServerResult
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public int ret_code;

        /// <summary>
        /// 返回信息
        /// </summary>
        public string ret_msg;

        /// <summary>
        /// 原样保存的结果内容
        /// </summary>
        public string result;

        /// <summary>
        /// 由服务器的 JSON 对象建出结果；source 为空或不是对象时返回 null
        /// </summary>
        public static T CreateFromObject<T>(JSONObject source) where T : GameServerResult
        {
            // The JSON object is turned back into text because JsonUtility reads strings.
            return source == null || !source.IsObject ? null : CreateFromString<T>(source.ToString());
        }

        /// <summary>
        /// 由 JSON 字符串建出结果；字符串为空时返回 null
        /// </summary>
        public static T CreateFromString<T>(string json) where T : GameServerResult
        {
            // Only public fields whose names match keys are filled; the others keep their default
            // values.
            return string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<T>(json);
        }

        /// <summary>
        /// 用 JSON 覆盖自身的字段
        /// </summary>
        public virtual void LoadData(string jsonData)
        {
            if (!string.IsNullOrEmpty(jsonData))
            {
                // Fields whose keys are missing from jsonData keep their current values.
                JsonUtility.FromJsonOverwrite(jsonData, this);
            }
        }

        /// <summary>
        /// 把数据写入代理（子类按代理类型写入），再以 notifyNoticeName 通知代理的观察者；int.MaxValue 不通知
        /// </summary>
        public virtual void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue) where T : IProxy
        {
            if (proxy != null)
            {
                proxy.Notify(notifyNoticeName);
            }
        }

        /// <summary>
        /// 以带本结果的网络结果通知告知 subject 的观察者
        /// </summary>
        public void NotifyNetResultNotice(ISubject subject, int notifyNoticeName, bool isSuccess = true)
        {
            if (subject == null || notifyNoticeName == int.MaxValue)
            {
                return;
            }
            // The notice is taken from the IOC container under "NetResultNotice" and stored back
            // under that key after the observers have run.
            INetResultNotice notice = IOCExtensions.Resolve<INetResultNotice>("NetResultNotice", "");
            notice.SetNoticeName(notifyNoticeName);
            notice.SetNetResult(this);
            if (isSuccess)
            {
                notice.NetSuccess();
            }
            else
            {
                notice.NetFailed();
            }
            subject.Notify(notice);
            IOCExtensions.Store<INetResultNotice>("NetResultNotice", notice);
        }
    }
}
