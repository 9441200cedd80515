/*
 * Each item is one row of a study report that can play two clips: the child's recording and the
 * correct pronunciation. InitItem caches the letter data singleton and the picture-book table,
 * stores the ids, then calls the overridable SetItem hook. It then sizes the child-audio button
 * and binds both buttons. SetAudioBtnLength runs after SetItem, so whatever SetItem assigns to
 * childrenAudio decides the button width. Playback goes through the AudioSource on the same
 * GameObject, and the button listeners are removed again when the object is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class StudyReportItem : MonoBehaviour
    {
        public Button m_ChildrenAudioBtn;
        public Button m_CorrectAudioBtn;
        protected AllLettersData mAllLetterData;
        public string curResAbPath { get; set; }
        protected AudioClip childrenAudio;
        protected AudioClip correctAudio;
        protected int curWsId;
        protected int curWordId;
        private AudioSource mAudioSource;
        private JSONObject mWsSymbolConfig;

        //读取到的报告信息
        protected AssessmentReport assessmentReport;
        protected ModelConfigBase picbookConf;
        protected ProxyEnMissions mProxyEnMissions;

        /// <summary>
        /// The AudioSource is looked up once here, so PlayAudio needs one on this GameObject before
        /// any button is clicked.
        /// </summary>
        private void Awake()
        {
            mAudioSource = GetComponent<AudioSource>();
        }

        public virtual void InitItem(int wsId, int wordId)
        {
            mAllLetterData = Singletons<AllLettersData>.Instance;
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyCode.EN_MISSIONS_PROXY);
            picbookConf = mProxyEnMissions.GetTabelModel(ProxyEnMissions.MODEL_TABLE_PICTURE_BOOK);
            curWsId = wsId;
            curWordId = wordId;
            SetItem();
            SetAudioBtnLength(); //设置按钮响应范围
            m_ChildrenAudioBtn.onClick.AddListener(PlayChildrenAudio);
            m_CorrectAudioBtn.onClick.AddListener(PlayCorrectAudio);

        }

        /// <summary>
        /// Empty hook that subclasses override to load their clips and texts; InitItem calls it
        /// before the button width is computed.
        /// </summary>
        public virtual void SetItem()
        {

        }

        /// <summary>
        /// Width ratio is the clip length over NORMAL_RECORD_TIME, capped at 1. Without a clip, a
        /// random ratio between NORMAL_MIN_RECORD_TIME_PRO and 1 is used. For example, a clip half
        /// as long as NORMAL_RECORD_TIME gives 0.5, so the width is half of
        /// NORMAL_MAX_RECORD_LENGTH plus 80, with height 50. The zero-duration tween applies the
        /// size at once.
        /// </summary>
        private void SetAudioBtnLength()
        {
            float audioPro;
            if (childrenAudio != null)
            {
                audioPro = childrenAudio.length / GConst.NORMAL_RECORD_TIME;
            }
            else
            {
                audioPro = UnityEngine.Random.Range(GConst.NORMAL_MIN_RECORD_TIME_PRO, 1f);

            }
            if (audioPro > 1)
            {
                audioPro = 1;
            }
            float btnRecordLength = GConst.NORMAL_MAX_RECORD_LENGTH * audioPro;
            m_ChildrenAudioBtn.GetComponent<RectTransform>().DOSizeDelta(new Vector2(btnRecordLength + 80, 50), 0);
        }

        //播放宝宝发音
        public void PlayChildrenAudio()
        {
            Debug.Log("播放宝宝发音: 单词 ID: " + curWsId);
            PlayAudio(childrenAudio);
        }

        //播放正确发音
        public void PlayCorrectAudio()
        {
            Debug.Log("播放正确发音: 单词 ID: " + curWsId);
            PlayAudio(correctAudio);
        }

        /// <summary>
        /// Looks the clip up by bundle name first, then asset name, in bundles already loaded by
        /// AssetBundlesManager.
        /// </summary>
        protected AudioClip GetAudioClipFromAB(string audioName, string abName)
        {
            Debug.Log("获取正确音频:" + audioName);
            return Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>(abName, audioName);
        }

        /// <summary>
        /// Assigning the clip replaces whatever this source was playing, so the two buttons cut
        /// each other off.
        /// </summary>
        protected void PlayAudio(AudioClip clip)
        {
            mAudioSource.clip = clip;
            mAudioSource.Play();
        }

        /// <summary>
        /// Called from OnDestroy; subclasses that override it can release their own state here.
        /// </summary>
        protected virtual void Dispose()
        {
            m_ChildrenAudioBtn.onClick.RemoveAllListeners();
            m_CorrectAudioBtn.onClick.RemoveAllListeners();
        }

        private void OnDestroy()
        {
            Dispose();
        }
    }
}
