/*
 * Fills one sentence row of a study report and lets the user expand a detail panel with
 * pronunciation scores. InitItem loads the ws symbol config, then SetItem picks the sentence text,
 * reference audio and recording file either from picbook tables or from letter data, depending on
 * isPicbook. When a saved assessment report exists for that recording file, SetItem loads the
 * child's audio, passes the report's scores to SetAudioData and replaces the sentence text with
 * ShownWord's per-word colouring. InfoOpen and InfoAnimComplete toggle the detail panel with
 * tweens, and the button stays disabled while a tween runs.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 学习报告
    /// </summary>
    public class StudyReportSentence : StudyReportItem
    {
        /// <summary>
        /// 绘本书名一行的 ws id
        /// </summary>
        public const int PIC_NAME = 99;

        /// <summary>
        /// 是否绘本
        /// </summary>
        public bool isPicbook;

        /// <summary>
        /// 句子
        /// </summary>
        public Text m_Sentence;

        public Button m_SentenceInfoOpenBtn;
        public Image m_InfoOpenPullImg;
        public Image m_InfoOpenPushImg;
        public Text m_InfoOpenText;
        


        public GameObject m_InfoPlane;
        public Image accuracyProgress;
        public Image fluencyProgress;
        public Image integrityProgress;
        public Text accuracyProgressStr;
        public Text fluencyProgressStr;
        public Text integrityProgressStr;
        public Text talkSpeed;
        public Text stopCount;
        /// <summary>
        /// Tracks the panel state. InfoOpen flips it before the tween ends, so InfoAnimComplete
        /// sees the new state.
        /// </summary>
        private bool isInfoOpen;

        /// <summary>
        /// Holds the panel-move tween. Only this tween gets the completion callback that re-enables
        /// the button.
        /// </summary>
        private DG.Tweening.Tween infoPlaneAnim;
        private LayoutElement mLayoutElement;

        private JSONObject mWsSymbolConfig;





        private WsData curWsData; //当前字母

        /// <summary>
        /// Picbook sentence table, fetched on the first picbook SetItem and reused afterwards.
        /// </summary>
        private ModelConfigBase picSentenceConf;

        private void Start()
        {
            // Cached for InfoOpen, which resizes the row through its preferred height.
            mLayoutElement = GetComponent<LayoutElement>();

            if (m_SentenceInfoOpenBtn != null)
            {
                m_SentenceInfoOpenBtn.onClick.AddListener(InfoOpen);
            }
        }

        void InfoOpen()
        {
            //防止动画未完成再次播放暂时关闭
            m_SentenceInfoOpenBtn.interactable = false;

            if (!isInfoOpen)
            {
                // Opening slides the panel to local Y 40 while the row grows to a preferred height
                // of 495. Both tweens last 0.3 seconds.
                infoPlaneAnim = m_InfoPlane.transform.DOLocalMoveY(40, 0.3f);

                mLayoutElement.DOPreferredSize(new Vector2(mLayoutElement.preferredWidth, 495), 0.3f);
                isInfoOpen = true;
            }
            else
            {
                // Closing reverses the opening: the row shrinks to a preferred height of 250 and
                // the panel moves back to local Y 285.
                mLayoutElement.DOPreferredSize(new Vector2(mLayoutElement.preferredWidth, 250), 0.3f);
                infoPlaneAnim = m_InfoPlane.transform.DOLocalMoveY(285, 0.3f);
                isInfoOpen = false;
            }

            // The callback is attached after either branch has assigned infoPlaneAnim, so it fires
            // once per toggle.
            infoPlaneAnim.OnComplete(InfoAnimComplete);
        }

        void InfoAnimComplete()
        {
            m_SentenceInfoOpenBtn.interactable = true;
            // The pull image shows while the panel is closed and the push image while it is open.
            // The label switches between its expand and collapse text to match.
            m_InfoOpenPullImg.gameObject.SetActive(!isInfoOpen);
            m_InfoOpenPushImg.gameObject.SetActive(isInfoOpen);

            if (!isInfoOpen)
                m_InfoOpenText.text = "展开更多";
            else
                m_InfoOpenText.text = "收回";
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitItem(int wsId, int wordId)
        {
            // Loaded ahead of the base call, because SetItem indexes it by ws id to get the
            // English name in picbook mode.
            mWsSymbolConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("WsSymbol");
            base.InitItem(wsId, wordId);
        }

        /// <summary>
        /// 设置
        /// </summary>
        public override void SetItem()
        {
            base.SetItem();


            string wsName = "";
            string letterName = "";
            string SentenceStr = "";
            string recordFileName = "";

            Debug.Log("设置句子信息");

            if (isPicbook)
            {
                // The PIC_NAME id marks the book title row. Its name comes from the picbook config
                // by word id instead of from the symbol config.
                if (curWsId != PIC_NAME) //为字母的时候
                {
                    wsName = mWsSymbolConfig[curWsId.ToString()]["en_name"].str;
                }
                else
                {
                    picbookConf.GetValue(ref wsName, curWordId.ToString(), "picture_book_name");
                }

                //构建一个假的letterData
                curWsData = new WsData()
                {
                    wsId = curWsId,
                    wsName = wsName
                };

                if (picSentenceConf == null) //为空则获取一次
                {
                    picSentenceConf = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_SENTENCE);
                }

                // The sentence and audio keys join the word id, a literal 0 and the ws id, so word
                // 12 with ws 3 gives the key "1203".
                picSentenceConf.GetValue(ref SentenceStr, $"{curWordId.ToString()}0{curWsId.ToString()}", "sentence");

                string soundStr = "";
                picSentenceConf.GetValue(ref soundStr, $"{curWordId.ToString()}0{curWsId.ToString()}", "audio");

                // The bundle name joins the word id with the table's audio value: word 12 with
                // audio "a1" gives pb_audio_12_a1.
                string abName = "pb_audio_" + curWordId.ToString() + "_" + soundStr;

                correctAudio = GetAudioClipFromAB(abName, curResAbPath);
            }
            else
            {
                // Outside picbooks, both the ws data and the letter it belongs to come from the
                // shared letter data.
                curWsData = mAllLetterData.GetWsData(curWsId);
                letterName = mAllLetterData.GetLetterFromWs(curWsId).letterName; ;
            }


            
                // Takes the name from curWsData in both modes. In picbook mode this is the same
                // name stored into the built WsData, and the recording file name below depends on
                // it.
                wsName = curWsData.wsName;
            

            if (!isPicbook)
            {
                // With letter A and ws name apple, the text reads "A is for apple" with the name
                // coloured. If either name is empty the text is left as it was, but the spelling
                // audio is still loaded.
                if (!string.IsNullOrEmpty(letterName) && !string.IsNullOrEmpty(wsName))
                {
                    m_Sentence.text = "" + letterName +
                    " is for " + "<color=#a370c2>" + wsName + "</color>";
                }
                
                    correctAudio = GetAudioClipFromAB("ws_ad_spell_" + curWsData.wsId, curResAbPath);
                
            }
            else
            {
                m_Sentence.text = SentenceStr;
            }

            // Sentence rows use Record_Sentence_<name>.bin and picbook rows use
            // Record_picbook_<name>.bin, so for apple the sentence file is
            // Record_Sentence_apple.bin.
            recordFileName = !isPicbook ? "Record_Sentence_" + wsName + ".bin" : "Record_picbook_" + wsName + ".bin";

            Debug.Log($"获取录音:[{recordFileName}]");
            // A null report means there is no local recording. In that case the scores and the
            // sentence text set above stay unchanged.
            assessmentReport = VoiceInputContainer.GetAssessmentReport(recordFileName);

            if (assessmentReport != null)
            {
                Debug.Log($"获取本地录音");
                childrenAudio = assessmentReport.GetAudioClip();

                SetAudioData(assessmentReport.PronAccuracy, assessmentReport.PronFluency,
                    assessmentReport.PronCompletion, assessmentReport.speechRate, assessmentReport.pauseCount);

                // Replaces the sentence with the recognized words. An empty word list returns an
                // empty string and so blanks the text.
                m_Sentence.text = ShownWord(assessmentReport);
            }
            else
            {
                Debug.Log($"获取本地录音为空");
            }
        }

        /// <summary>
        /// Builds rich text from the report's words in order. Each word is followed by a space and
        /// wrapped in red when marked as a mismatch, so [I, like(mismatch)] becomes "I
        /// &lt;color=red&gt;like&lt;/color&gt; " with a trailing space.
        /// </summary>
        public string ShownWord(AssessmentReport report)
        {
            string spellMistake = "";
            if (report.ReportWords == null||report.ReportWords.Count==0)
            {
                return "";
            }
            for (int i = 0; i < report.ReportWords.Count; i++)
            {
                ReportWord word = report.ReportWords[i];
                if (word.Mismatch)
                {
                    spellMistake += "<color=red>"+word.Content+"</color> ";
                }
                else
                {
                    spellMistake += $"{word.Content} ";
                }
            }
            Debug.Log($"句子对错显示: {spellMistake}");
            return spellMistake;
        }

        public void SetAudioData(float accuracy, float fluency,
            float integrity, float speed, int stopNum)
        {
            // Accuracy arrives on a 0–100 scale, so it is divided by 100 for the fill and shown
            // rounded with F0. Fluency and integrity are used as 0–1 fractions and shown
            // truncated: a fluency of 0.876 fills 0.876 and reads 87%.
            accuracyProgress.fillAmount = accuracy/100;
            accuracyProgressStr.text = accuracy.ToString("F0")+"%";

            fluencyProgress.fillAmount = fluency;
            fluencyProgressStr.text = ((int)(fluency * 100)).ToString() + "%";

            integrityProgress.fillAmount = integrity;
            integrityProgressStr.text = ((int)(integrity *100)).ToString() + "%";

            string talkSpeedInfo;

            // A speed below 0.6 is labelled fast, above 0.8 slow, and from 0.6 through 0.8 normal,
            // so 0.7 reads 正常.
            if (speed < 0.6f)
            {
                talkSpeedInfo = "快";
            }
            else if (speed > 0.8f)
            {
                talkSpeedInfo = "慢";
            }
            else
            {
                talkSpeedInfo = "正常";
            }

            talkSpeed.text = talkSpeedInfo;
            stopCount.text = stopNum.ToString();
        }

        protected override void Dispose()
        {
            base.Dispose();
            // Clears the click listener added in Start. The null check matches the one in Start,
            // for rows without the button.
            if (m_SentenceInfoOpenBtn != null)
            {
                m_SentenceInfoOpenBtn.onClick.RemoveAllListeners();
            }
        }
    }
}
