/*
 * Carries the settings for a finished recording and a callback for its assessment report; Revert
 * clears these after the base notice fields so the notice can be reused.
 */
using System;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// 录音结束通知：是否把录音保存到磁盘、保存的文件名，以及收到口语评测报告后的回调
    /// </summary>
    public class VoiceRecordingOverNotice : Notice
    {
        public bool isSaveInDisk;
        public string path = string.Empty;
        public Action<IAssessmentReport> getTAIResult;

        public override void Revert()
        {
            base.Revert();
            isSaveInDisk = false;
            path = string.Empty;
            getTAIResult = null;
        }
    }
}
