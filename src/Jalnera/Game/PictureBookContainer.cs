/*
 * Forwards picture-book recording events as notices. Finish registers three appoints: start, stop
 * and abnormal stop. Start and stop each fetch a stored voice notice, rename it and send it
 * through NoticeManager. Abnormal stop forwards a status value as an "OnStopAbnormal" notice.
 */
using Jalnera.AppointerIOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using UnityEngine.UI;
using Jalnera.Framework.Loaders;
using Jalnera.AppointerIOC.IOC;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 绘本闯关容器
    /// </summary>
    public class PictureBookContainer : ContainerIOC
    {
        private TextMesh m_ConnectHitCard;
        private TextMesh m_PageContent;
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Start()
        {
            base.Start();
        }
        public override void Finish()
        {
            base.Finish();
            //注册开始录音
            SetAppoint<INotice>(this, OnPicStartVoice);
            //注册结束录音
            SetAppoint<INotice>(this, OnPicStopVoice);
            //注册结束异常通知
            SetAppoint<INotice>(this, OnPicStopVoiceAbnormal);
        }
        void OnPicStartVoice<T>(ref T param) {
            // The notice comes from the parameter store under this method's name; it is renamed to
            // the game start-voice notice before it is sent.
            var notice = MethodParmsExtensions.GetVar("OnPicStartVoice", (VoiceAttributeNotice)null);
            notice.SetNoticeName(Consts.NOTICE_CENTER_GAME_START_VOICE);
            Singletons<NoticeManager>.Instance.SendNotice(notice);
        }
        void OnPicStopVoice<T>(ref T param)
        {
            // Same flow as start, but with a VoiceRecordingOverNotice renamed to the stop-voice
            // notice.
            var notice = MethodParmsExtensions.GetVar("OnPicStopVoice", (VoiceRecordingOverNotice)null);
            notice.SetNoticeName(Consts.NOTICE_CENTER_GAME_STOP_VOICE);
            Singletons<NoticeManager>.Instance.SendNotice(notice);
        }
        void OnPicStopVoiceAbnormal<T>(ref T param) {
            // Reads an int under the "OnPicStopVoice" key, with 0 when absent, and sends it on as
            // the "OnStopAbnormal" parameter.
            var statue = MethodParmsExtensions.GetVar("OnPicStopVoice", 0);
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var("OnStopAbnormal", statue), "Notice");
        }
    }
    /// <summary>
    /// 绘本声音回调
    /// </summary>
    public class PicbookVoiceNotice: Notice
    {
        /// <summary>
        /// Carries both the attribute notice and the result notice of one recording.
        /// </summary>
        public VoiceAttributeNotice vAnotice;
        public VoiceResultNotice vRnotice;
    }
}
