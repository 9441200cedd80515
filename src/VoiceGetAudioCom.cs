/*
 * Downloads one audio clip per request and hands it to the caller's callbacks. A caller sets
 * AudioUrl and the callbacks, then sets needRequest. Update sees the flag on the next frame,
 * clears it and starts the DownAudio coroutine. When the request ends, the callbacks fire and
 * ResetValue clears the URL and callbacks so the component can take the next request.
 */
using System.Collections;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Networking;

public class VoiceGetAudioCom : MonoBehaviour
{
    public bool   needRequest;
    public string AudioUrl;
    public System.Action<AudioClip> onFininshToSetClipResult;
    public System.Action            onFinishToSave; //用于保存音频到沙盒
    public System.Action            onFinishToReset; //用于清除录音组件
    public System.Action            onFinishToDoNext; //用于下一句话或者下一个人物状态

    // Update is called once per frame
    void Update()
    {
        if (needRequest)
        {
            needRequest = false;
            // The coroutine is started by name so that OnDestroy can stop it with the same string.
            StartCoroutine(nameof(DownAudio));
        }
    }

    /// <summary>
    /// 音频下载协程
    /// </summary>
    /// <returns></returns>
    IEnumerator DownAudio()
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip("https://" + AudioUrl, AudioType.AUDIOQUEUE))
        {
            Singletons<Tester>.Instance.Log(true,"log: ................等待从腾讯服务器下载音频.................");
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Singletons<Tester>.Instance.Log(true, string.Empty,
                                                "log: 从腾讯服务器获取音频失败，错误为：" + uwr.responseCode);
                // On failure the clip callback gets null, and the other callbacks still run in the
                // same order as on success, so callers are told either way that the request ended.
                onFininshToSetClipResult?.Invoke(null);
                onFinishToSave?.Invoke();
                onFinishToDoNext?.Invoke();
                onFinishToReset?.Invoke();
                
                ResetValue();
            }
            else
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(uwr); //下载好的音频文件
                
                Singletons<Tester>.Instance.Log(true, clip!=null, "log: 成功从腾讯服务器下载音频");
                onFininshToSetClipResult?.Invoke(clip);
                onFinishToSave?.Invoke();
                onFinishToDoNext?.Invoke();
                onFinishToReset?.Invoke();

                ResetValue();
            }
        }
    }
    private void ResetValue()
    {
        needRequest               = false;
        AudioUrl                  = string.Empty;
        onFininshToSetClipResult  = null;
        onFinishToSave     = null;
        onFinishToReset     = null;
        onFinishToDoNext          = null;
    }
    
    private void OnDestroy()
    {
        needRequest               = false;
        onFininshToSetClipResult  = null;
        onFinishToSave     = null;
        onFinishToReset     = null;
        StopCoroutine(nameof(DownAudio));
    }
}
