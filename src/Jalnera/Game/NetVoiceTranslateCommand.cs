using System;
using System.Security.Cryptography;
using System.Text;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{

    public partial class NetVoiceTranslateCommand : Command
    {
        public const int SUB_VOICE_TRANSLATE = 0;

        public const string appKey = "YOUR_APP_KEY";
        public const string clientAppid = "YOUR_APP_ID";

        public const string aueType = "raw";
        public const string engineType = "sms-en16k";

        public const string paramPattern = "{\"aue\":\"" + aueType + "\",\"engine_type\":\"" + engineType + "\"}";

        public override int Name => 1046;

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
    }

    public class VoiceNotice : Notice
    {
        public string voiceInfo;

        public Action<string> resultCompletion = null;

        public void TranslateVoiceResult(string translateInfo, Action<string> completion)
        {
            this.voiceInfo = translateInfo;
            this.resultCompletion = completion;
            this.Call(101, 1046, 0);
        }
        
        
    }
}
