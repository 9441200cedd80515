/*
 * Fills one phoneme row of a study report by showing the ws name and its phonetic symbol. If a
 * saved assessment exists, it replaces the symbol with the recognized phones and loads the child's
 * recording. In picbook mode the ws data is built from the symbol config and no reference audio is
 * loaded here. Otherwise the ws data comes from the letter data and the ws_chd_sq_ clip is
 * fetched.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Game;

namespace Jalnera.Game
{
    public class StudyReportWs : StudyReportItem
    {
        /// <summary>
        /// 字母
        /// </summary>
        public Text m_WsName;

        /// <summary>
        /// 正确/错误
        /// </summary>
        public Text m_Symbol;
        /// <summary>
        /// 是否绘本
        /// </summary>
        public bool isPicbook;

        //当前音素
        private WsData curWsData;

        /// <summary>
        /// 字母音素映射表
        /// </summary>
        private JSONObject mWsSymbolConfig;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitItem(int wsId, int wordId)
        {
            // Loaded before the base call, because SetItem reads both the English name and the
            // symbol from it by ws id.
            mWsSymbolConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("WsSymbol");

            base.InitItem(wsId, wordId);
        }

        /// <summary>
        /// 设置
        /// </summary>
        public override void SetItem()
        {
            base.SetItem();

            Debug.Log("设置单词信息");

            if (isPicbook)
            {
                //需要构造
                curWsData = new WsData()
                {
                    wsId = curWsId,
                    wsName = mWsSymbolConfig[curWsId.ToString()]["en_name"].str
                };
            }
            else
            {
                curWsData = mAllLetterData.GetWsData(curWsId);
            }

            m_WsName.text = curWsData.wsName;

            if (!isPicbook)
            {
                correctAudio = GetAudioClipFromAB("ws_chd_sq_" + curWsData.wsId, curResAbPath);
            }

            string symbol = mWsSymbolConfig[curWsId.ToString()]["symbol"].str;
            if (!string.IsNullOrEmpty(symbol))
            {
                // Brackets are stripped, so a symbol like [æ] shows as æ in red. An empty symbol
                // leaves m_Symbol unchanged.
                symbol = symbol.Replace("[", "").Replace("]", "");
                m_Symbol.text = "<color=red>" + symbol + "</color>";
            }

            // Picbook rows share the Record_picbook_<name>.bin pattern with StudyReportSentence.
            // Other rows use the path stored on the ws data.
            string recordFileName = isPicbook ? "Record_picbook_" + curWsData.wsName + ".bin" : curWsData.RecordPath;
            Debug.Log($"获取录音:[{recordFileName}]");
            assessmentReport = VoiceInputContainer.GetAssessmentReport(recordFileName);
            if (assessmentReport != null)
            {
                Debug.Log($"获取本地录音成功");
                childrenAudio = assessmentReport.GetAudioClip();

                m_Symbol.text = GetSymbol(assessmentReport);
            }
            else
            {
                Debug.Log($"获取本地录音为空");
            }
        }

        /// <summary>
        /// Joins the parsed phones with no separator and wraps mismatched ones in red. A null or
        /// empty phone list yields an empty string, which then blanks m_Symbol.
        /// </summary>
        private string GetSymbol(AssessmentReport report)
        {
            string spellSymbol = "";
            if (report.ParseWordPhone == null || report.ParseWordPhone.Count == 0)
            {
                return "";
            }
            for (int i = 0; i < report.ParseWordPhone.Count; i++)
            {
                ParseWordPhone word = report.ParseWordPhone[i];
                if (word.mismatch)
                {
                    spellSymbol += "<color=red>" + word.phone + "</color>";
                }
                else
                {
                    spellSymbol += $"{word.phone}";
                }
            }
            Debug.Log($"单词音素显示: {spellSymbol}");
            return spellSymbol;
        }

    }
}
