/*
 * Gives the voice-evaluation flow an AudioSource through notices. The component makes sure its
 * GameObject has an AudioSource, then listens for four voice notices on the NoticeManager
 * singleton. Only the start handler changes data: it writes that AudioSource into the incoming
 * VoiceAttributeNotice. The stop, cancel and play handlers only pass their values through the
 * Var/VarEnd chain. The classes below carry evaluation settings and results between components.
 */
using System;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class CallVoiceStepComponent : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, which Unity runs before Start, so it is already assigned when any handler
        /// registered in Start fires.
        /// </summary>
        private AudioSource mAudio = null;
        private AudioSource mLastAud = null;

        void Awake()
        {
            // Reuses an existing AudioSource rather than adding a second one to the same
            // GameObject.
            if (GetComponent<AudioSource>() == null)
            {
                mAudio = gameObject.AddComponent<AudioSource>();
            }
            else
            {
                mAudio = gameObject.GetComponent<AudioSource>();
            }

            // Keeps the source silent until a clip is played on purpose.
            mAudio.playOnAwake = false;
        }

        void Start()
        {
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_CENTER_GAME_START_VOICE, OnStartVoice);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_CENTER_GAME_STOP_VOICE, OnStopVoice);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_CENTER_GAME_CANCEL_VOICE, OnCancelVoice);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_CENTER_GAME_PLAY_VOICE, OnPlayVoice);
        }

        public void OnStartVoice(ref INotice param)
        {
            // The notice must be a VoiceAttributeNotice: for any other type the as-cast gives null
            // and the next line throws NullReferenceException.
            var msg = param as VoiceAttributeNotice;
            msg.mAudio = mAudio;
            _ = "OnStartVoice".Var(mAudio).Var(msg.m_EvalMode).Var(msg.m_ModeType).Var(msg.m_ScoreCoeff).Var(msg.m_StorageMode).Var(msg.m_WordContent).Var(msg.m_WordID).VarEnd<INotice>("Notice");
        }

        public void OnStopVoice(ref INotice param)
        {
            var msg = param as VoiceRecordingOverNotice;
            _ = "OnStopVoice".Var(msg.isSaveInDisk).Var(msg.path).Var(msg.getTAIResult).VarEnd<INotice>("Notice");
        }
        public void OnCancelVoice(ref INotice param)
        {
            _ = "OnCancelVoice".Var(mAudio).Var(mLastAud).VarEnd<INotice>("Notice");
        }
        public void OnPlayVoice(ref INotice param)
        {
            _ = "OnPlayVoice".Var(mAudio).VarEnd<INotice>("Notice");
        }

        void OnDestroy()
        {
            // Removes the same four key and handler pairs registered in Start, so the singleton
            // does not call into a destroyed component.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_CENTER_GAME_START_VOICE, OnStartVoice);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_CENTER_GAME_STOP_VOICE, OnStopVoice);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_CENTER_GAME_CANCEL_VOICE, OnCancelVoice);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_CENTER_GAME_PLAY_VOICE, OnPlayVoice);
        }
    }

    /// <summary>
    /// 这个通知目前已经不能用了
    /// </summary>
    [Obsolete("停止录音时使用 VoiceRecordingOverNotice 消息，设置回调。")]
    public class VoiceResultNotice : Framework.Cores.Notices.Notice
    {
        /// <summary>
        /// 口语评测结果
        /// </summary>
        public Action<string> resultCompletion;
    }

    /// <summary>
    /// 口语评测通知：设置口语评测参数
    /// </summary>
    public class VoiceAttributeNotice : Framework.Cores.Notices.Notice
    {
        public AudioSource mAudio = null;
        public AudioSource mLastAud = null;

        /// <summary>
        ///关卡 口语评测类型
        /// </summary>
        public int m_ModeType = 1;
        /// <summary>
        /// 单词 评测模式
        /// </summary>
        public int m_EvalMode = 1;

        /// <summary>
        /// 评测内容
        /// </summary>            
        public string m_WordContent;

        /// <summary>
        /// 得分系数 默认 1f
        /// </summary>
        public float m_ScoreCoeff = 1f;

        /// <summary>
        /// 单词 储存方式
        /// </summary>
        public int m_StorageMode = 1;

        /// <summary>
        /// 单词ID
        /// </summary>
        public int m_WordID = 0;

        /// <summary>
        /// After the base reset, clears both audio sources, sets the word content to empty, and
        /// puts the numbers back to their declared defaults: modes 1, coefficient 1 and word ID 0.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            mAudio = null;
            mLastAud = null;
            m_WordContent = string.Empty; ;
            m_ModeType = 1;
            m_EvalMode = 1;
            m_ScoreCoeff = 1f;
            m_StorageMode = 1;
            m_WordID = 0;
        }
    }

    public class VoiceTAIResultNotice : Framework.Cores.Notices.Notice
    {
        public IOralServerResult result;
    }
}
