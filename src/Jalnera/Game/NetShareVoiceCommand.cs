/*
 * Uploads a child's recorded audio for a picture book as a multipart POST. Execute builds the form
 * from a NetShareVoiceNotice and keeps its Completion. The success handler logs the reply and
 * calls that callback once, while a failure is only logged.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System;

namespace Jalnera.Game
{ 
    /// <summary>
    /// 网络绘本阅读命令
    /// </summary>
    public class NetShareVoiceCommand : Command
    {
        public const int SUB_SAVE_UPLOAD_VOICE = 0;
        NetDistributer mNetDistributer;
        /// <summary>
        /// Callback from the last upload notice, cleared after it runs.
        /// </summary>
        Action Completion;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
            if (mNetDistributer == null)
            {
                mNetDistributer = Singletons<NetDistributer>.Instance;
            }
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            var notice = param as NetShareVoiceNotice;
            var form = new UnityEngine.WWWForm();
            string action = string.Empty;
            switch (param.SubCommand)
            {
                case SUB_SAVE_UPLOAD_VOICE:
                    action = Services.ACTION_UPLOAD_VOICE;
                    Completion = notice.Completion;
                    form.AddField("draw_id", notice.PicturebookID);
                    form.AddField("child_id", notice.ChildID);
                    // Each audio entry becomes a binary field. For example, key "2" is sent as
                    // audioinfos[2] with the file name ChildAudio2.mp3.
                    notice.AudioData.Keys.ForEach((item) =>
                    {
                        form.AddBinaryData(string.Format("audioinfos[{0}]", item), notice.AudioData[item], string.Format("ChildAudio{0}.mp3",item));
                    });
                    break;
            }
            // Sent for every sub code; only SUB_SAVE_UPLOAD_VOICE sets the action and fills the
            // form.
            mNetDistributer.SendPOST(action, ref form, OnUploadSccessed, OnUploadFaield);
        }

        private void OnUploadSccessed(JSONObject obj)
        {
			DebugUtils.LogInColor(string.Format("upload voice info result:{0}", obj.ToString()));
            if (Completion != null)
            {
                Completion();
                // Cleared after one call, so a repeated success reply does not call it again.
                Completion = null;
            }
        }

		private void OnUploadFaield(JSONObject obj)
		{
			DebugUtils.LogInColor(string.Format("upload voice info fail result:{0}", obj.str));
		}

		public override int Name
        {
            get
            {
                return AppNetCommandNames.NetShareVoice;
            }
        }
    }
}
