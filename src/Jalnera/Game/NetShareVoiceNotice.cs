/*
 * Holds the data for a picture-book voice upload and dispatches it to NetShareVoiceCommand, which
 * reads the IDs, the audio list and Completion from this notice. VoiceDataInfo is a plain pair of
 * strings.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Game
{
    public class VoiceDataInfo
    {
        public string AudioInfo;
        public string Page;
    }

    public class NetShareVoiceNotice : Notice
    {
        public KeyValueList<string, byte[]> AudioData = new KeyValueList<string, byte[]>();
        public string PicturebookID;
        public string ChildID;
        /// <summary>
        /// 完成结果回调
        /// </summary>
        public Action Completion;
        public void UploadVoice(string picturebookID, string childID,KeyValueList<string, byte[]> audioData, System.Action completion = null)
        {
            // With no audio entries, nothing is stored or sent; only a log line is written.
            if (audioData.Size > 0)
            {
                this.PicturebookID = picturebookID;
                this.ChildID = childID;
                // Clears the old list before it is replaced, unless it is the same list.
                if (!ReferenceEquals(this.AudioData, audioData))
                    this.AudioData.Clear(false);
                this.AudioData = audioData;
                this.Completion = completion;
                // The fields are assigned before Call because the command reads them from this
                // notice.
                Call(AppCommands.NetSend, AppNetCommandNames.NetShareVoice, NetShareVoiceCommand.SUB_SAVE_UPLOAD_VOICE);
            }
            else
                DebugUtils.LogInColor("not existence mp3 file!!!");
        }
    }
}
