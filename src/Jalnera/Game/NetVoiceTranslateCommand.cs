/*
 * Sends recorded speech to a dictation web service and returns its text answer through a callback.
 * VoiceNotice.TranslateVoiceResult stores the audio and callback on the notice and dispatches it
 * to this command. Execute then starts a coroutine that posts the audio with signed headers and
 * passes the raw response body, or an empty string on failure, to the callback.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Networking;
using Jalnera.Framework;

namespace Jalnera.Game
{

    public partial class NetVoiceTranslateCommand : Command
    {
        public const int SUB_VOICE_TRANSLATE = 0;

        /// <summary>
        /// clientAppid is sent as the X-Appid header, while appKey is never sent itself and only
        /// enters the X-CheckSum hash.
        /// </summary>
        public const string appKey = "YOUR_APP_KEY";
        public const string clientAppid = "YOUR_APP_ID";

        public const string aueType = "raw";
        public const string engineType = "sms-en16k";

        /// <summary>
        /// JSON naming the audio encoding and engine, sent base64-encoded as X-Param; being a
        /// constant, X-Param is identical on every request.
        /// </summary>
        public const string paramPattern = "{\"aue\":\"" + aueType + "\",\"engine_type\":\"" + engineType + "\"}";

        public override int Name => Consts.COMMAND_NET_VOICE_TRANSLATE;

        public override void Execute(ICommandParam param)
        {
            var note = param as VoiceNotice;
            int sub = note.SubCommand;
            switch (sub)
            {
                case SUB_VOICE_TRANSLATE:
                    httpWebRequstSend(ref note);
                    break;
            }
        }

        /// <summary>
        /// Returns the lowercase hex MD5 of the UTF-8 text: each of the 16 hash bytes becomes two
        /// digits, with PadLeft turning a byte such as 0x0A from "a" into "0a", so the result
        /// already has 32 characters and the final pad leaves it unchanged.
        /// </summary>
        public static string CryMd5(string voiceInfo)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] buffer = Encoding.UTF8.GetBytes(voiceInfo);
            buffer = md5.ComputeHash(buffer);
            md5.Clear();
            string md5Result = "";
            for (int i = 0; i < buffer.Length; ++i)
            {
                md5Result += Convert.ToString(buffer[i], 16).PadLeft(2, '0');
            }

            return md5Result.PadLeft(32, '0');
        }
        /// <summary>
        /// Posts the voice data (note.voiceInfo, base64 audio) to the dictation service at
        /// the voice gateway of the ClientConfig (default Services.GATE_VOICE). The headers carry the app id, the time in seconds, the base64
        /// parameters and their checksum MD5(appKey + time + param). The answer text, or an empty
        /// string when the request fails, goes to note.resultCompletion.
        /// </summary>
        private void httpWebRequstSend(ref VoiceNotice note)
        {
            StartCoroutine(SendVoice(note.voiceInfo, note.resultCompletion));
        }

        private IEnumerator SendVoice(string voiceInfo, Action<string> completion)
        {
            // Whole seconds since the Unix epoch in UTC, with the fraction dropped by the long
            // cast; the same string goes into X-CurTime and into the checksum.
            string curTime = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            string param = Convert.ToBase64String(Encoding.UTF8.GetBytes(paramPattern));
            WWWForm form = new WWWForm();
            // A null voiceInfo is posted as an empty audio field.
            form.AddField("audio", voiceInfo ?? string.Empty);
            GameSettingComponent setting = Jalnera.Framework.Components.Cores.ComponentSingletons.Get<GameSettingComponent>(CoreConsts.COMP_SETTING);
            string gateway = setting != null && setting.clientConfig != null ? setting.clientConfig.voiceGateway : Services.GATE_VOICE;
            using (UnityWebRequest request = UnityWebRequest.Post(gateway, form))
            {
                request.SetRequestHeader("X-Appid", clientAppid);
                request.SetRequestHeader("X-CurTime", curTime);
                request.SetRequestHeader("X-Param", param);
                request.SetRequestHeader("X-CheckSum", CryMd5(appKey + curTime + param));
                yield return request.SendWebRequest();
                // Network and HTTP errors both yield an empty string, and the callback is still
                // invoked.
                string result = request.isNetworkError || request.isHttpError ? string.Empty : request.downloadHandler.text;
                if (completion != null)
                {
                    completion(result);
                }
            }
        }
    }

    public class VoiceNotice : Notice
    {
        public string voiceInfo;

        public Action<string> resultCompletion = null;

        /// <summary>
        /// Both fields must be set before Call, because the command reads voiceInfo and
        /// resultCompletion from this notice when it executes.
        /// </summary>
        public void TranslateVoiceResult(string translateInfo, Action<string> completion)
        {
            this.voiceInfo = translateInfo;
            this.resultCompletion = completion;
            this.Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_VOICE_TRANSLATE, NetVoiceTranslateCommand.SUB_VOICE_TRANSLATE);
        }
        
        
    }
}
