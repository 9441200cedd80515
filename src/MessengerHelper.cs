/*
 * Receives string messages from a native plugin on a Unity GameObject that survives scene loads.
 * It parses each message as JSON with "messageId" and "data" fields and turns "data" into an
 * OralServerResult. It then sends that result through NoticeManager as a notice whose name is set
 * from the integer message id. initialize creates a new such object each time it is called.
 */
using UnityEngine;
using System;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Applications.SDK;
using Jalnera.Game;
public class MessengerHelper : MonoBehaviour
{
	/// <summary>
	/// 初始化这个Messenger里面做一件事，挂上这个脚本到唯一的节点上
	/// </summary>
	public static void initialize()
	{
		 MonoBehaviour monoBehaviour = new GameObject().AddComponent<MessengerHelper>();
		 // Passing the component marks its whole GameObject as kept across scene loads.
		 DontDestroyOnLoad(monoBehaviour);
		 monoBehaviour.gameObject.name = "MessengerHelper";
	}

    private void Awake()
    {
         DontDestroyOnLoad(gameObject);
    }

    /** 从插件获取到数据 */
    public void notificationFromNativePlugin(string data)
    {
        JSONObject json = null;
        Debug.LogWarning(data);
        try
        {
            json = JSONObject.Create(data);
        }
        catch (System.Exception ex)
        {
            // A parse failure is logged and treated like an empty message, so the else branch
            // reports it.
            json = null;
            Debug.LogWarning(ex.Message);
        }
        if (json != null)
        {
            Debug.LogWarning(string.Format("消息{0}, 数据{1}", json["messageId"].ToString(), json["data"].ToString()));
            VoiceTAIResultNotice notice = new VoiceTAIResultNotice();
            string taiResult = json["data"].ToString();
            notice.result = new OralServerResult().ParseServerResult(taiResult);
            // int.Parse is outside the try block, so a messageId that is not an integer throws out
            // of this method.
            notice.SetNoticeName(
                int.Parse(json["messageId"].ToString())        
                );
            NoticeManager.Instance.SendNotice(notice);
        }
        else
        {
            Debug.LogWarning("不存在消息，json为null");
        }
    }
    
    
}
