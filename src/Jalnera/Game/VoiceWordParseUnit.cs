/*
 * Turns a single-word speech assessment result into an IAssessmentReport by aligning the
 * recognized phones against the word's reference phonetic symbol. Callers assign NeedParseVoice
 * and the word id through SetCurentWord, then call ParseVoice. ParseVoice loads the WsSymbol
 * config once, reads the symbol for curWordID, splits it into one ParseWordPhone per character,
 * and flags an entry as mismatched when its paired phone scores below 70. Marks in the symbol are
 * skipped with an index shift so that the later phones stay aligned. When the symbol or the
 * recognized data is missing, ParseVoice returns false and the report is filled, if at all, by the
 * fallback methods.
 */
#define G_LOG

using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Jalnera.Game
{
    public class VoiceWordParseUnit : IVoiceParseUnit
    {
        /// <summary>
        /// This is the recognition result being parsed. It must be assigned before ParseVoice,
        /// which reads its Words and scores without a null check.
        /// </summary>
        IOralServerResult _NeedParseVoice;
        public IOralServerResult NeedParseVoice { get => _NeedParseVoice; set => _NeedParseVoice = value; }
        /// <summary>
        /// Key into the symbol config, set through SetCurentWord before parsing. Dispose resets it
        /// to 100, the same key IsHaveSymbolConfig falls back to.
        /// </summary>
        public int curWordID;
        /// <summary>
        /// Cached WsSymbol config. GetProxyConfig loads it on the first ParseVoice, and Dispose
        /// clears it so that the next parse reloads it.
        /// </summary>
        private JSONObject mWsSymbolConfig;

        public void Dispose()
        {
            NeedParseVoice = null;
            curWordID = 100;
            mWsSymbolConfig = null;
        }

        public void Init()
        {
           Singletons<Tester>.Instance.Log(-1, "log: [录音容器]：初始化 [单词解析器] 完毕。");
        }
        public void SetCurentWord(int _curWordID)
        {
            curWordID = _curWordID;
        }

        /// <summary>
        /// Returns true only when the first recognized word's phones were aligned and its
        /// ReportWord was added to ReportWords. Every fallback path in isSuccessParsePhone returns
        /// false.
        /// </summary>
        public bool ParseVoice(ref IAssessmentReport assessmentReport, ref string wordData)
        {
            GetProxyConfig();
          return isSuccessParsePhone(ref assessmentReport);          
        }

        public void Reset()
        {
            
        }
        public void SetAutoAllMismatch()
        {
            
        }
        public void SetAutoData(ref IAssessmentReport assessmentReport)
        {
            
        }
        /// <summary>
        /// 获取单词ws音标的配置表
        /// </summary>
        private void GetProxyConfig()
        {
            // The config is loaded only once. Later calls reuse the cached object until Dispose
            // nulls it.
            if (mWsSymbolConfig == null)
            {
                mWsSymbolConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("WsSymbol");
                Singletons<Tester>.Instance.Log(-1, "log: 词模式时，获取单词音素配置表获取");

            }
        }



        private bool isSuccessParsePhone(ref IAssessmentReport assessmentReport)
        {
            // The path depends on what is available. A symbol plus a first word with phone data
            // goes to ParseForWords. A missing first word or missing PhoneInfos flags every symbol
            // character as mismatched. A missing symbol falls back to SetWordAutoPhone.
            bool result = false;
            string symbol = string.Empty;
            if (IsHaveSymbolConfig(ref symbol) == true)
            {
                // No word list, or an empty one: hand off to SetAutoData and report failure.
                if (NeedParseVoice.Words == null || NeedParseVoice.Words.Length == 0)
                {
                    Singletons<Tester>.Instance.Log(-1, "log: 词模式时，腾讯语音回传为空");
                    this.SetAutoData(ref assessmentReport);
                    return result;
                }
                else
                {
                    // Words[0] is tested before its PhoneInfos so that the second test never
                    // dereferences null. In either case a symbol exists, so the report gets one
                    // mismatched entry per symbol character.
                    if (NeedParseVoice.Words[0] == null || NeedParseVoice.Words[0].PhoneInfos == null)
                    {
                        Singletons<Tester>.Instance.Log(-1, NeedParseVoice.Words[0] == null, "log: 词模式时，Words[0]为空，给予默认音素");
                        Singletons<Tester>.Instance.Log(-1, NeedParseVoice.Words[0] != null && NeedParseVoice.Words[0].PhoneInfos == null, "log: 词模式时，Words[0].PhoneInfos为空，给予默认音素");
                        SetWordAllMismatchPhone(ref assessmentReport, ref symbol);
                        return result;
                    }

                    result = ParseForWords(ref assessmentReport, ref symbol);
                }
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "log: 词模式时，音标配置表读取失败，无此单词音标配置");
                // symbol is empty here, so SetWordAutoPhone copies the overall scores and leaves
                // ParseWordPhone as an empty list.
                SetWordAutoPhone(ref assessmentReport, ref symbol);
                return result;
               
            }

            return result;
        }


        /// <summary>
        /// 是否有配置表
        /// </summary>
        bool IsHaveSymbolConfig(ref string symbol)
        {
            JSONObject symbolConfigData;
            // Looks the word up with curWordID as a string key. For example, id 42 reads
            // mWsSymbolConfig["42"]["symbol"].str into symbol.
            string id = this.curWordID.ToString();
            if (!id.IsNullOrEmpty())
            {
                if (mWsSymbolConfig.HasField(id))
                {
                    symbolConfigData = mWsSymbolConfig[id];
                    symbol = symbolConfigData["symbol"].str;
                    Singletons<Tester>.Instance.Log(-1, "log: IsHaveSymbolConfig 从配置中获取的音标为：" + symbol);
                    return true;
                }
                else
                {
                    // An id that is absent from the config uses the symbol of the "100" entry
                    // instead, so this branch also reports success.
                    symbolConfigData = mWsSymbolConfig["100"];
                    symbol = symbolConfigData["symbol"].str;
                    Singletons<Tester>.Instance.Log(-1, "log: IsHaveSymbolConfig 从配置中获取的音标为：" + symbol);
                    return true;
                }
            }
            symbol = string.Empty;
            return false;
        }

        /// <summary>
        /// 修剪音标
        /// </summary>
        void TrimSymbolValue(ref string symbolValue, string replacer)
        {
            // Replace removes every occurrence of replacer, not only those at the ends. The
            // Contains test just skips Replace when the character is absent.
            if (symbolValue.Contains(replacer))
            {
                symbolValue = symbolValue.Replace(replacer, string.Empty);
            }
            symbolValue.Trim();
        }


        ReportWord CreateReportWord(ref IAssessmentReport assessmentReport, ref IWord wordData)
        {
            // Copies the word's match tag, scores and text into a fresh ReportWord. It also
            // overwrites the report's own PronAccuracy and PronFluency with this word's values,
            // and its SuggestedScore with the overall result's, before any phone is parsed.
            Singletons<Tester>.Instance.Log(-1, "log: reportWord 单词：" + wordData.Content);
            ReportWord reportWord = new ReportWord();
            reportWord.Init();
            reportWord.MatchTag = wordData.MatchTag;
            reportWord.PronAccuracy = wordData.PronAccuracy;
            reportWord.PronFluency = wordData.PronFluency;
            reportWord.Content = wordData.Content;
            //fill report
            assessmentReport.SuggestedScore = NeedParseVoice.SuggestedScore;
            assessmentReport.PronAccuracy = wordData.PronAccuracy;
            assessmentReport.PronFluency = wordData.PronFluency;
            return reportWord;

        }


        /// <summary>
        /// 解析单词（词模式）
        /// </summary>
        bool ParseForWords(ref IAssessmentReport assessmentReport, ref string symbol)
        {
            bool result = false;
            // Only the first recognized word is parsed. Any further entries in Words are not read.
            IWord wordData = NeedParseVoice.Words[0];//获得腾讯语音传回单词数据
            Singletons<Tester>.Instance.Log(-1, wordData == null, "log: 词模式时，mCurrentVoieceResult.Words[0]为空。");
            if (wordData != null)
            {
                if (!symbol.IsNullOrEmpty())
                {
                    // Works on a copy so that the bracket stripping done through ref inside
                    // ParsePhones leaves the caller's symbol unchanged.
                    string symbolValue = symbol;
                    ReportWord reportWord = CreateReportWord(ref assessmentReport, ref wordData);
                    if (ParsePhones(ref symbolValue, ref reportWord, ref wordData, ref assessmentReport))
                    {
                        // The word is added to the report only after all of its phones were copied
                        // and aligned. On failure, the report keeps the scores CreateReportWord
                        // wrote but gets no ReportWord.
                        assessmentReport.ReportWords.Add(reportWord);
                        Singletons<TesterVoiceInput>.Instance.LogAssessmentReport(ref assessmentReport);
                        result = true;
                    }

                }
                else
                {
                    Singletons<Tester>.Instance.Log(-1, "log: 词模式时，ParseForWords方法中 symbol为空：");
                    return result;
                }
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "log: 词模式时，ParseForWords方法中 wordData为空：");
            }

            Singletons<Tester>.Instance.Log(-1, "log: 词模式时，ParseForWords 中 result的值： 。" + result.ToString());

            return result;
        }

        /// <summary>
        /// 修剪音标两端
        /// </summary>
        void SymbolValueTrimsStartAndEnd(ref string symbolValue)
        {
            symbolValue.Trim();
            // Strips the square brackets around the symbol, so that "[kæt]" becomes "kæt" and the
            // brackets do not turn into phone entries.
            TrimSymbolValue(ref symbolValue, "[");
            TrimSymbolValue(ref symbolValue, "]");
            symbolValue.Trim();
            Singletons<Tester>.Instance.Log(-1, "log: temp: " + symbolValue);

        }
        /// <summary>
        /// 音素表的解析
        /// </summary>
        bool ParsePhones(ref string symbolValue, ref ReportWord reportWord, ref IWord wordData, ref IAssessmentReport assessmentReport)
        {
            IPhoneInfo phoneData = null;
            // Builds the reference entries first. This also strips the brackets from symbolValue
            // through the ref parameter.
            List<ParseWordPhone> mOriginPhoneValue = CreateWordOriginPhoneData(ref symbolValue);
            int phoneLen = wordData.PhoneInfos != null ? wordData.PhoneInfos.Length : 0; //phoneInfos
            // isSuccessParsePhone rejects only a null PhoneInfos, so an empty array reaches this
            // point and ends the parse as a failure.
            if (phoneLen == 0)
            {
                Singletons<Tester>.Instance.Log(-1, "warning:  _____ParsePhones方法： word data's phone infos is null");
                return false;
            }


            // Copies each recognized phone into reportWord.PhoneInfos in order. That order is the
            // index the alignment methods walk.
            for (int i = 0; i < phoneLen; i++)
            {
                phoneData = wordData.PhoneInfos[i];
                Singletons<Tester>.Instance.Log(-1, phoneData == null, "log: 词模式时，该单词的音素为空。");
                ReportPhoneInfo reportPhoneInfo;
                if (phoneData != null)
                {
                    reportPhoneInfo = FillAndGetReportPhoneInfo(ref phoneData);
                    reportWord.PhoneInfos.Add(reportPhoneInfo);
                }
                else
                {
                    // A null phone aborts with false, leaving reportWord holding the phones copied
                    // so far. ParseForWords then does not add it to the report.
                    return false;
                }
            }
            // Alignment runs only once every recognized phone is in reportWord.PhoneInfos, because
            // it reads that list.
            ParseOriginPhone(ref mOriginPhoneValue, ref reportWord, ref assessmentReport);
            return true;
        }
        /// <summary>
        /// 创建腾讯回传的报告音素类
        /// </summary>
        ReportPhoneInfo FillAndGetReportPhoneInfo(ref IPhoneInfo phoneData)
        {
            Singletons<Tester>.Instance.Log(-1, "log: reportPhoneInfo 音素：" + phoneData.Phone + "  精准度: " + phoneData.PronAccuracy.ToString());
            ReportPhoneInfo reportPhoneInfo = new ReportPhoneInfo();
            reportPhoneInfo.Init();
            reportPhoneInfo.Phone = phoneData.Phone;
            reportPhoneInfo.PronAccuracy = phoneData.PronAccuracy;

            // This is the same 70 cut-off that AllPhoneMismatch and the alignment methods use, so
            // Mismatch here agrees with their accuracy tests.
            if (phoneData.PronAccuracy < 70)
            {
                reportPhoneInfo.Mismatch = true;
            }
            return reportPhoneInfo;
        }

        /// <summary>
        /// 根据得到的符号数据创建单词最原始的音素
        /// </summary>
        List<ParseWordPhone> CreateWordOriginPhoneData(ref string symbolValue)
        {
            SymbolValueTrimsStartAndEnd(ref symbolValue);
            string tempChar;
            List<ParseWordPhone> parseWordPhone_Lists = new List<ParseWordPhone>();
            Singletons<Tester>.Instance.Log(-1, "log: symbolValue.Length :" + symbolValue.Length);

            // Makes one entry per UTF-16 char, not per phoneme. For example, "kæt" gives k, æ and
            // t, and a mark such as ˈ or ː becomes its own entry, which the alignment later skips
            // by weight.
            for (int j = 0; j < symbolValue.Length; j++)
            {
                ParseWordPhone parseWordPhone = new ParseWordPhone();
                tempChar = symbolValue[j].ToString();
                parseWordPhone.phone = tempChar;
                parseWordPhone_Lists.Add(parseWordPhone);
            }

            return parseWordPhone_Lists;

        }

        /// <summary>
        /// 设置数据默认值
        /// </summary>
        void SetWordReportValueData(ref IAssessmentReport assessmentReport)
        {
            // Fallback paths take the overall result's scores because no per-word phone data is
            // used, and they zero the speech rate and pause count.
            assessmentReport.PronAccuracy = NeedParseVoice.PronAccuracy;
            assessmentReport.PronCompletion = NeedParseVoice.PronCompletion;
            assessmentReport.PronFluency = NeedParseVoice.PronFluency;
            assessmentReport.SuggestedScore = NeedParseVoice.SuggestedScore;
            assessmentReport.speechRate = 0f;
            assessmentReport.pauseCount = 0;
        }
        /// <summary>
        /// 自动设置报告音素框架
        /// </summary>
        void SetWordAutoPhone(ref IAssessmentReport assessmentReport, ref string symbol)
        {
            //fill data
            SetWordReportValueData(ref assessmentReport);
            // Assigns a fresh list instead of appending, so any earlier ParseWordPhone content is
            // replaced.
            assessmentReport.ParseWordPhone = new List<ParseWordPhone>();
            string symbolValue = symbol;
            Singletons<Tester>.Instance.Log(-1, "log: symbolValue ： " + symbolValue);

            if (!symbolValue.IsNullOrEmpty())
            {
                char tempChar;
                SymbolValueTrimsStartAndEnd(ref symbolValue);
                for (int j = 0; j < symbolValue.Length; j++)
                {
                    ParseWordPhone mPhoneData = new ParseWordPhone();
                     tempChar = symbolValue[j];
                    mPhoneData.phone = tempChar.ToString();

                    Singletons<Tester>.Instance.Log(-1, "log: SetAutoPhone ___ tempChar ： " + tempChar.ToString());


                    // Unity's integer Range excludes the upper bound, so each character has a
                    // 1-in-20 chance of being flagged as mismatched, and results differ between
                    // runs.
                    if (UnityEngine.Random.Range(0, 20) == 5)
                    {
                        mPhoneData.mismatch = true;
                    }
                    assessmentReport.ParseWordPhone.Add(mPhoneData);
                }
                Singletons<Tester>.Instance.Log(-1, "log: SetAutoPhone，给予默认音素");

            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "log: SetAutoPhone，无法从配置获取音标，给予的音素为空");

            }
        }



        /// <summary>
        /// 设置全部的音素为匹配失败
        /// </summary>
        void SetWordAllMismatchPhone(ref IAssessmentReport assessmentReport, ref string symbol)
        {
            //fill data
            SetWordReportValueData(ref assessmentReport);
            // Uses the same per-character split as SetWordAutoPhone, but flags every entry. For
            // example, "[kæt]" yields k, æ and t, all mismatched.
            assessmentReport.ParseWordPhone = new List<ParseWordPhone>();
            string symbolValue = symbol;
            if (symbolValue != null)
            {
                SymbolValueTrimsStartAndEnd(ref symbolValue);
                Singletons<Tester>.Instance.Log(-1, "log: 设置默认值时，给予的symbolValue :" + symbolValue);
                char tempChar;
                for (int j = 0; j < symbolValue.Length; j++)
                {
                    ParseWordPhone mPhoneData = new ParseWordPhone();
                     tempChar = symbolValue[j];
                    mPhoneData.phone = tempChar.ToString();

                    Singletons<Tester>.Instance.Log(-1, "warning: 设置默认值时，tempChar :" + tempChar.ToString());
                    mPhoneData.mismatch = true;//给予所有错误的音素
                    assessmentReport.ParseWordPhone.Add(mPhoneData);
                }
                Singletons<Tester>.Instance.Log(-1, "log: SetAutoPhone，给予默认全部错误音素");

            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "log: SetAutoPhone，给予的音素为空");

            }
        }




       /// <summary>
       /// 原始音素的解析
       /// </summary>
        void ParseOriginPhone(ref List<ParseWordPhone> _originPhones, ref ReportWord reportWord, ref IAssessmentReport assessmentReport)
        {
            // Reads reportWord.PhoneInfos directly, so the accuracies it tests are the ones copied
            // in ParsePhones. The finished list becomes assessmentReport.ParseWordPhone on both
            // branches.
            List<ReportPhoneInfo> _reportPhoneInfos = reportWord.PhoneInfos;
            // When no recognized phone reaches 70, alignment is skipped and every reference entry
            // is flagged, marks included.
            if (AllPhoneMismatch(ref _reportPhoneInfos))
            {
                for (int i = 0; i < _originPhones.Count; i++)
                {
                    _originPhones[i].mismatch = true;
                }
                assessmentReport.ParseWordPhone = _originPhones;
            }
            else
            {

                // The check matches the same marks that the loop below weights, including "ː" and
                // "ˈ".
                if (CheckPhoneHaveDot(_originPhones))
                {

                    // Weight 100 tags an entry as a mark. DotInAnyPosInOrigin skips tagged entries
                    // when it pairs phones, and SetLastOriginPhone never spares a tagged entry
                    // when it flags the tail.
                    for (int i = 0; i < _originPhones.Count; i++)
                    {
                        if (_originPhones[i].phone.Equals("'") ||
                           _originPhones[i].phone.Equals("ˌ") ||
                           _originPhones[i].phone.Equals(":") ||
                           _originPhones[i].phone.Equals(".")||
                           _originPhones[i].phone.Equals(" ") ||
                           _originPhones[i].phone.Equals("ː") ||
                           _originPhones[i].phone.Equals("ˈ"))
                        {
                            _originPhones[i].weight = 100;
                        }

                    }

                    PhoneOriginHaveDot(ref _originPhones, ref _reportPhoneInfos);
                }
                else
                {
                    // Without marks, entries and phones pair one to one by index.
                    PhoneOriginNotDot(ref _originPhones, ref _reportPhoneInfos);
                }
                // Runs after either pairing path to settle the entries past the end of the shorter
                // list.
                SetLastOriginPhone(ref _originPhones, ref _reportPhoneInfos);
                assessmentReport.ParseWordPhone = _originPhones;
            }
            Singletons<Tester>.Instance.Log(-1, "log: ParseOriginPhone 方法 ,所有音素解析完成！");
        }



        /// <summary>
        /// 是否全部音素匹配失败
        /// </summary>
        bool AllPhoneMismatch(ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            // For example, accuracies of 40, 65 and 20 return true, while a single score of 70 or
            // above returns false. An empty list also returns true.
            for (int i = 0; i < _reportPhoneInfos.Count; i++)
            {
                if (_reportPhoneInfos[i].PronAccuracy >= 70)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检测带清辅音
        /// </summary>
        bool CheckPhoneHaveDot(List<ParseWordPhone> _originPhones)
        {
            // A single mark anywhere in the list is enough to choose the mark-aware path.
            for (int i = 0; i < _originPhones.Count; i++)
            {
                if (_originPhones[i].phone.Equals("'") ||
                   _originPhones[i].phone.Equals("ˌ") ||
                   _originPhones[i].phone.Equals(":") ||
                   _originPhones[i].phone.Equals(".")||
                       _originPhones[i].phone.Equals(" ") ||
                       _originPhones[i].phone.Equals("ː") ||
                       _originPhones[i].phone.Equals("ˈ")
                   )
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary> 
        /// 原始音素带清辅音
        /// </summary>
        void PhoneOriginHaveDot(ref List<ParseWordPhone> _originPhones, ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            // Delegates to DotInAnyPosInOrigin, which handles marks at any position in the
            // reference.
            DotInAnyPosInOrigin(ref _originPhones, ref _reportPhoneInfos);

        }
        /// <summary>
        /// 清辅音只在前缀
        /// </summary>
        void DotOnlyInFristPosInOrigin(ref List<ParseWordPhone> _originPhones, ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            int weightSize = 0;
            for (int i = 0; i < _reportPhoneInfos.Count; i++)
            {
                if (i >= _originPhones.Count)
                {
                    break;
                }
                ReportPhoneInfo _reportPhoneInfo = _reportPhoneInfos[i];

                if (_originPhones[0].weight == 100)
                {
                    weightSize++;
                }
                if (_reportPhoneInfo.PronAccuracy < 70)
                {
                    if (i + weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    ParseWordPhone _parseWordPhone = _originPhones[i + weightSize];
                    _parseWordPhone.mismatch = true;
                    _parseWordPhone.isParse = true;
                }
                else
                {
                    if (i + weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    _originPhones[i + weightSize].isParse = true;
                }
            }

            Singletons<Tester>.Instance.Log(-1, "log: DotOnlyInFristPosInOrigin 方法 , 带前缀的音素解析完成！ ");
        }

        /// <summary>
        /// 清辅音只有中间
        /// </summary>
        void DotInCenterPosInOrigin(ref List<ParseWordPhone> _originPhones, ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            int _weightSize = 0;
            for (int i = 0; i < _reportPhoneInfos.Count; i++)
            {
                if (i >= _originPhones.Count)
                {
                    break;
                }
                ReportPhoneInfo _reportPhoneInfo = _reportPhoneInfos[i];


                if (_originPhones[i].weight == 100)
                {
                    _weightSize++;
                }
                if (_reportPhoneInfo.PronAccuracy < 70)
                {
                    if (i + _weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    ParseWordPhone _parseWordPhone = _originPhones[i + _weightSize];
                    _parseWordPhone.mismatch = true;
                    _parseWordPhone.isParse = true;
                }
                else
                {
                    if (i + _weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    _originPhones[i + _weightSize].isParse = true;
                }
            }
            Singletons<Tester>.Instance.Log(-1, "log: DotInCenterPosInOrigin 方法 , 不带前缀但带清辅音的音素解析完成！ ");
        }

        /// <summary>
        /// 所有带清辅音的音素
        /// </summary>
        void DotInAnyPosInOrigin(ref List<ParseWordPhone> _originPhones, ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            // Pairs recognized phone i with reference entry i + _weightSize, where _weightSize
            // counts the marks skipped so far. It sets isParse on each entry it reaches, and sets
            // mismatch on the paired entry when accuracy is below 70. For example, with reference
            // ˈ, k, æ, t and phones k 90, æ 50, t 80: at i 0 the ˈ raises the offset to 1 and k is
            // paired, then æ is flagged and t is paired, so only æ ends up mismatched.
            int _weightSize = 0;
            for (int i = 0; i < _reportPhoneInfos.Count; i++)
            {

                if (i >= _originPhones.Count)
                {
                    break;
                }
                ParseWordPhone _parseWordPhone = _originPhones[i];
                ReportPhoneInfo _reportPhoneInfo = _reportPhoneInfos[i];

                // Tests the entry at the bare index i. The isParse check stops a mark that a
                // look-ahead already skipped at an earlier step from adding to the offset a second
                // time.
                if (_parseWordPhone.weight == 100 && !_parseWordPhone.isParse)
                {
                    _weightSize++;
                    _parseWordPhone.isParse = true;

                }
                if (_reportPhoneInfo.PronAccuracy < 70)
                {
                    // The loop stops once the shifted index passes the end. Later phones are not
                    // applied here, and SetLastOriginPhone handles the tail.
                    if (i + _weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    // This is the look-ahead: if the paired entry is itself a mark, the offset
                    // grows once more so that the phone lands on the following character. For
                    // example, with ˈ, k, ː, t, the phone at i 1 pairs with t.
                    _parseWordPhone = _originPhones[i + _weightSize];
                    if (_parseWordPhone.weight == 100)
                    {
                        _weightSize++;
                        _parseWordPhone.isParse = true;

                    }
                    if (i + _weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    _parseWordPhone = _originPhones[i + _weightSize];
                    _parseWordPhone.mismatch = true;
                    _parseWordPhone.isParse = true;
                }
                else
                {
                    if (i + _weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    _parseWordPhone = _originPhones[i + _weightSize];
                    if (_parseWordPhone.weight == 100)
                    {
                        _weightSize++;
                        _parseWordPhone.isParse = true;
                    }
                    if (i + _weightSize >= _originPhones.Count)
                    {
                        break;
                    }
                    _parseWordPhone = _originPhones[i + _weightSize];
                    _parseWordPhone.isParse = true;
                }
            }
            Singletons<Tester>.Instance.Log(-1, "log: DotInAnyPosInOrigin 方法 , 音素解析完成！ ");

        }

        void SetLastOriginPhone(ref List<ParseWordPhone> _originPhones, ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            // Settles the end of the reference when the two lists differ in length. When the
            // lengths are equal, nothing changes.
            int _reportPhoneInfosLen = _reportPhoneInfos.Count;
            int _originPhonesLen = _originPhones.Count;
            if (_reportPhoneInfosLen > _originPhonesLen)
            {
                // More recognized phones than reference entries: only the final reference entry is
                // touched. It is flagged when the last recognized phone has Mismatch, which
                // FillAndGetReportPhoneInfo sets for accuracy below 70.
                if (_reportPhoneInfosLen - 1 >= _reportPhoneInfosLen)
                {
                    return;
                }
                if (_reportPhoneInfos[_reportPhoneInfosLen - 1].Mismatch == true)
                {
                    if (_originPhonesLen - 1 >= _originPhonesLen)
                    {
                        return;
                    }
                    _originPhones[_originPhonesLen - 1].mismatch = true;

                }

                Singletons<Tester>.Instance.Log(-1, "log: SetLastOriginPhone 方法 ,接收音素超出原始音素，超出的位匹配成功！ ");


                return;
            }
            else if (_originPhonesLen > _reportPhoneInfosLen)
            {
                if (_reportPhoneInfosLen - 1 >= _reportPhoneInfosLen)
                {
                    return;
                }
                // More reference entries than phones: if the last recognized phone failed, every
                // entry from index Count-1 onward is flagged, except non-mark entries already
                // paired successfully. For example, with no marks, entries k, æ, t, s and phones k
                // 90, æ 40 flag æ, t and s, because PhoneOriginNotDot never sets isParse.
                if (_reportPhoneInfos[_reportPhoneInfosLen - 1].Mismatch == true)
                {
                    for (int i = Mathf.Abs(_reportPhoneInfosLen - 1); i < _originPhonesLen; i++)
                    {
                        if (i >= _originPhonesLen)
                        {
                            return;
                        }
                        if (_originPhones[i].isParse && !_originPhones[i].mismatch && _originPhones[i].weight != 100)
                        {
                            continue;
                        }
                        _originPhones[i].mismatch = true;
                    }

                }

                Singletons<Tester>.Instance.Log(-1, "log: SetLastOriginPhone 方法 ,原始音素超出接收音素，超出的位匹配成功！ ");

                return;
            }


        }

        void PhoneOriginNotDot(ref List<ParseWordPhone> _originPhones, ref List<ReportPhoneInfo> _reportPhoneInfos)
        {
            // Pairs by index: a phone below 70 at position i flags entry i. No isParse is set, and
            // phones beyond the entry count are dropped after a log.
            for (int i = 0; i < _reportPhoneInfos.Count; i++)
            {
                ReportPhoneInfo _reportPhoneInfo = _reportPhoneInfos[i];

                if (i < _originPhones.Count)
                {
                    ParseWordPhone _parseWordPhone = _originPhones[i];
                    if (_reportPhoneInfo.PronAccuracy < 70)
                    {
                        _parseWordPhone.mismatch = true;
                    }
                }
                else
                {
                    Singletons<Tester>.Instance.Log(-1, "log: PhoneOriginNotDot 方法 ，解析不带清辅音的音素时，回传的音素长度多于原始音素！ ");
                    break;
                }
            }
            Singletons<Tester>.Instance.Log(-1, "log: PhoneOriginNotDot 方法 ，解析不带清辅音的音素完成 ");

        }

    }
}
