/*
 * Counts faces in a camera texture by posting it as JPEG to a face detection web service and
 * reporting the count through a callback. FaceDetect loads the endpoint and credentials from game
 * settings, encodes the texture, destroys it, and runs FaceDetectPost on a shared coroutine
 * component. The callback receives the service's face_num, or 1 when the texture is null or the
 * request fails.
 */
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Jalnera.Framework;

public class FacePlusPlusDetect:Singletons<FacePlusPlusDetect>
{
    //获取验证信息：如果从第三方服务器动态获取，则可以不赋值,在GetKeyAndSecret()获取信息后赋值。
    private string apiKey = "YOUR_FACEPP_API_KEY";

    //获取验证信息：如果从第三方服务器动态获取，则可以不赋值,在GetKeyAndSecret()获取信息后赋值。
    private string apiSecret = "YOUR_FACEPP_API_SECRET";

    /// <summary>
    /// Default endpoint. GetKeyAndSecret replaces it first with the client config's gateway and
    /// then with the config section's URL when that section exists.
    /// </summary>
    private string apiUrl = "https://api-cn.faceplusplus.com/facepp/v3/detect";

    private CoroutineComponent mCoroutine;


    private bool isGetApiKey;

    public void FaceDetect(ref Texture2D tex, System.Action<int> _action)
    {
        // Reads settings once; after a successful read isGetApiKey skips this. Without the config
        // section the key defaults and the client config's address stay and the read is retried on
        // the next call.
        GetKeyAndSecret();

        if (tex == null)
        {
            Debug.Log("人脸识别摄像头图像数据为空");
            if (_action != null)
            {
                _action(1);
            }

            return;
        }
        

        CheckCoroutine();

        // The JPEG bytes are taken before the texture is destroyed below, so the coroutine works
        // only on the copy in the byte array.
        byte[] bytes = tex.EncodeToJPG();

        mCoroutine.StartCoroutine(FaceDetectPost(bytes, _action));
        UnityEngine.Object.Destroy(tex);
    }


    //发送post请求
    private IEnumerator FaceDetectPost(byte[] _texBytes, System.Action<int> _action)
    {
        WWWForm form = new WWWForm();

        // The credentials and the image go out as one form, with the image under the field
        // image_file.
        form.AddField("api_key", apiKey);
        form.AddField("api_secret", apiSecret);
        form.AddBinaryData("image_file", _texBytes);

        UnityWebRequest webRequest = UnityWebRequest.Post(apiUrl, form);

        yield return webRequest.SendWebRequest();
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            _action?.Invoke(1);
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            //在此字符串中提取人脸个数。
            JSONObject jsonObjTmp = JSONObject.Create(webRequest.downloadHandler.text);
            // face_num is read as a float and truncated to an int, so 2.0 becomes 2.
            int faceCount = (int) jsonObjTmp["face_num"].f;
            _action?.Invoke(faceCount);
        }
    }

    private void GetKeyAndSecret()
    {
        if (isGetApiKey)
            return;
        Jalnera.Game.GameSettingComponent setting = ComponentSingletons.Get<Jalnera.Game.GameSettingComponent>(CoreConsts.COMP_SETTING);
        // This gateway is kept only when lesson_detect_config is absent; otherwise face_api_url
        // overwrites it below.
        if (setting != null && setting.clientConfig != null)
            apiUrl = setting.clientConfig.faceGateway;
        JSONObject jsonCon = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem");
        if (jsonCon != null)
        {
            jsonCon = jsonCon["lesson_detect_config"];
            if (jsonCon != null)
            {
                apiKey = jsonCon["face_api_key"].str;
                apiSecret = jsonCon["face_api_secret"].str;
                apiUrl = jsonCon["face_api_url"].str;
                isGetApiKey = true;
            }
        }
    }

    private void CheckCoroutine()
    {
        // The coroutine component is looked up once and cached for later calls.
        if (mCoroutine == null)
        {
            mCoroutine = ComponentSingletons.Get<CoroutineComponent>(CoreConsts.COMP_COROUTINE);
        }
    }
}
