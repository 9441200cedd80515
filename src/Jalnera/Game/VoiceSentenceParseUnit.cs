/*
 * Turns a speech-scoring result for a whole sentence, held in NeedParseVoice, into an assessment
 * report. ParseVoice walks the result's words, drops "*" entries, copies each other word into a
 * ReportWord, capitalises the first one, and flags words with low accuracy or a positive match tag
 * as mismatched. SetAssessmentReportForSentence copies the sentence-level scores and derives a
 * pause count and a speech rate from word begin and end times. When the result has no words, both
 * paths fall back to splitting the expected sentence on spaces and marking every word mismatched.
 * NeedParseVoice must be assigned before either path runs, and Dispose clears it.
 */
using Jalnera.Game;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    ///  句子解析器
    /// </summary>
    public class VoiceSentenceParseUnit : IVoiceParseUnit
    {

        /// <summary>
        /// The scoring result read by every parse and report method; they dereference it without a
        /// null check, so it must be set first.
        /// </summary>
        public IOralServerResult NeedParseVoice { get; set; }

        public void Dispose()
        {
            this.NeedParseVoice = null;
        }

        public void Init()
        {
            Tester.Instance.Log(-1, new string[]
            {
                "log: [录音容器]：初始化 [句子解析器] 完毕。"
            });
        }

        /// <summary>
        /// Runs sentence mode and returns its success flag; wordData is passed on as the expected
        /// sentence text, which is used only by the all-mismatch fallback.
        /// </summary>
        public bool ParseVoice(ref IAssessmentReport assessmentReport, ref string wordData)
        {
            return this.ParseForSentence(ref assessmentReport, ref wordData);
        }

        public void Reset()
        {

        }

        public void SetAutoAllMismatch()
        {

        }

        public void SetAutoData()
        {

        }

        public void SetAutoData(ref IAssessmentReport assessmentReport)
        {

        }


        /// <summary>
        /// 句子模式
        /// </summary>
        private bool ParseForSentence(ref IAssessmentReport assessmentReport, ref string currentScentence)
        {
            // Stays true unless the word array is empty or null, or a null word is met.
            bool parseResult = true;
            ReportWord reportWord;
            IWord wordData = null;
            IWord[] words = this.NeedParseVoice.Words;
            int num = (words != null) ? words.Length : 0;
            // A null array gives a count of 0 here too, so both cases rebuild the report from the
            // expected sentence with every word mismatched and return false.
            if (num == 0)
            {
                Tester.Instance.Log(-1, new string[]
                {
                    "warning: [句子处理器]： 腾讯服务器回传的句子为空，给予全部错误句子"
                });
                this.SetAutoAllMismatchWords(ref assessmentReport, ref currentScentence);
                parseResult = false;
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    wordData = words[i];
                    if (wordData != null)
                    {
                        // Wildcard entries are left out of the report; because capitalisation
                        // tests the array index, a "*" at index 0 means no reported word gets
                        // capitalised.
                        if (wordData.Content.Equals("*"))
                        {
                            Tester.Instance.Log(-1, new string[]
                            {
                                "log: [句子处理器]： worddata remove * ."
                            });
                        }
                        else
                        {
                            reportWord = this.CreateReportWordForSentence(ref wordData, ref assessmentReport);
                            // Only the entry at index 0 gets an upper-case first letter, e.g.
                            // "hello" becomes "Hello"; strs[0] requires Content to have at least
                            // one character.
                            if (i == 0)
                            {
                                char[] strs = reportWord.Content.ToCharArray();
                                strs[0] = char.ToUpper(strs[0]);
                                reportWord.Content = new string(strs);
                            }
                            // Words go into the ReportWords list already on the report, which must
                            // exist before this call.
                            assessmentReport.ReportWords.Add(reportWord);
                        }
                    }
                    else
                    {
                        Tester.Instance.Log(-1, new string[]
                        {
                            "warning: [句子处理器]： word data in mCurrentVoieceResult.Words is null, break "
                        });
                        // The loop stops at the first null word; words added before it stay in the
                        // report, later ones are never examined, and false is returned.
                        parseResult = false;
                        break;
                    }
                }
            }
            return parseResult;
        }

        /// <summary>
        /// 创建评估报告的单词
        /// </summary>
        /// <param name="wordData">服务回传的word数据</param>
        /// <param name="assessmentReport">报告</param>
        private ReportWord CreateReportWordForSentence(ref IWord wordData, ref IAssessmentReport assessmentReport)
        {
            var reportWord = new ReportWord();
            reportWord.Init();
            reportWord.Content = wordData.Content;
            reportWord.MatchTag = wordData.MatchTag;
            reportWord.PronAccuracy = wordData.PronAccuracy;
            reportWord.PronFluency = wordData.PronFluency;
            //add accuracy detect
            if (wordData.PronAccuracy < 70 || wordData.MatchTag > 0)
            {
                reportWord.Mismatch = true;
                assessmentReport.MismatchCount += 1;
            }
            return reportWord;
        }

        /// <summary>
        /// Fills sentence-level scores plus pause count and speech rate, returning true when the
        /// result has a word array; otherwise runs the all-mismatch fallback and returns false. It
        /// adds no per-word entries.
        /// </summary>
        public bool SetAssessmentReportForSentence(ref IAssessmentReport assessmentReport, ref string currentScentence)
        {
            if (this.NeedParseVoice.Words != null)
            {
                assessmentReport.SuggestedScore = this.NeedParseVoice.SuggestedScore;
                assessmentReport.PronAccuracy = this.NeedParseVoice.PronAccuracy;
                assessmentReport.PronFluency = this.NeedParseVoice.PronFluency;
                assessmentReport.PronCompletion = this.NeedParseVoice.PronCompletion;
                bool result = false;
                IWord[] words = this.NeedParseVoice.Words;
                if (words != null)
                {
                    // A gap of 2500 or more between one word's end and the next word's begin
                    // counts as a pause.
                    assessmentReport.pauseCount = this.GetPauseCount(2500, words);
                    assessmentReport.speechRate = this.GetSpeechRate(words);
                    Tester.Instance.Log(-1, new string[]
                    {
                        "log: 句子模式时，设置语速和中断"
                    });
                    result = true;
                }
                return result;
            }
            Tester.Instance.Log(-1, new string[]
            {
                "log: 句子模式时，腾讯语音回传句子为空，对句子进行全标错处理。"
            });
            this.SetAutoAllMismatchWords(ref assessmentReport, ref currentScentence);
            return false;
        }

        /// <summary>
        /// Replaces ReportWords with a new list, so any words added earlier are discarded, while
        /// MismatchCount keeps growing from its current value.
        /// </summary>
        private void SetAutoAllMismatchWords(ref IAssessmentReport assessmentReport, ref string sentence)
        {
            this.SetReportValueData(ref assessmentReport);
            assessmentReport.ReportWords = new List<ReportWord>();
            if (sentence != null)
            {
                // Trim removes only outer whitespace; splitting on single spaces keeps empty
                // tokens, e.g. "a  b" yields "a", "", "b", and each becomes a mismatched word.
                string[] words = sentence.Trim().Split(new char[]
                {
                    ' '
                });
                for (int i = 0; i < words.Length; i++)
                {
                    ReportWord reportWord = new ReportWord();
                    reportWord.Content = words[i];
                    reportWord.Mismatch = true;
                    assessmentReport.MismatchCount++;
                    assessmentReport.ReportWords.Add(reportWord);
                }
                Tester.Instance.Log(-1, new string[]
                {
                    "log: 给予默认全部错误句子"
                });
            }
            else
            {
                Tester.Instance.Log(-1, new string[]
                {
                    "warning: 获取上传的句子失败，给予的句子为空"
                });
            }
        }

        private void SetReportValueData(ref IAssessmentReport assessmentReport)
        {
            assessmentReport.SuggestedScore = this.NeedParseVoice.SuggestedScore;
            assessmentReport.PronAccuracy = this.NeedParseVoice.PronAccuracy;
            assessmentReport.PronFluency = this.NeedParseVoice.PronFluency;
            assessmentReport.PronCompletion = this.NeedParseVoice.PronCompletion;
            // Rate and pauses are zeroed because this path has no word timings to measure.
            assessmentReport.speechRate = 0f;
            assessmentReport.pauseCount = 0;
        }

        /// <summary>
        /// Result is (sum of word durations + sum of gaps between neighbours) / 1000 / word count.
        /// E.g. words 0–400 and 600–1000: durations 400 + 400, gap 200, so (800 + 200) / 1000 / 2 =
        /// 0.5. An empty array returns 0.
        /// </summary>
        private float GetSpeechRate(IWord[] word)
        {
            bool flag = word == null;
            float result;
            if (flag)
            {
                Tester.Instance.Log(-1, new string[]
                {
                    "log: 计算语速时，单词数组不能为空"
                });
                result = 0f;
            }
            else
            {
                float speechRate = 0f;
                float sumWordTime = 0f;
                float sumWordSpaceTime = 0f;
                for (int i = 0; i < word.Length; i++)
                {
                    int dec = Mathf.Abs(word[i].EndTime - word[i].BeginTime);
                    if (dec == 0)
                    {
                        // A word with equal begin and end times counts as 800 instead, so it still
                        // adds time.
                        dec = 800;
                    }
                    Tester.Instance.Log(-1, new string[]
                    {
                        "log:  dec：".Append(new string[]
                        {
                            dec.ToString()
                        })
                    });
                    sumWordTime += dec;
                    if (i + 1 >= word.Length)
                    {
                        // The rate is set only on the last iteration, after all durations and gaps
                        // are summed.
                        speechRate = (sumWordTime + sumWordSpaceTime) / 1000f / word.Length;
                        Tester.Instance.Log(-1, new string[]
                        {
                            "log:  [ i + 1 ]语速：".Append(new string[]
                            {
                                speechRate.ToString()
                            })
                        });
                    }
                    else
                    {
                        // Abs makes an overlap count as a positive gap, e.g. end 500 and next
                        // begin 450 give 50; a zero gap is replaced by 800.
                        int wordSpace = Mathf.Abs(word[i].EndTime - word[i + 1].BeginTime);
                        if (wordSpace == 0)
                        {
                            wordSpace = 800;
                        }
                        Tester.Instance.Log(-1, new string[]
                        {
                            "log: Rate: wordSpace：".Append(new string[]
                            {
                                wordSpace.ToString()
                            })
                        });
                        sumWordSpaceTime += wordSpace;
                    }
                }
                result = speechRate;
            }
            return result;
        }

        /// <summary>
        /// Counts gaps between consecutive words that reach pauseCountRate; the last index has no
        /// following word and only logs. E.g. with 2500, gaps of 300, 2600 and 2500 give 2.
        /// </summary>
        private int GetPauseCount(int pauseCountRate, IWord[] word)
        {
            bool flag = word == null;
            int result;
            if (flag)
            {
                Tester.Instance.Log(-1, new string[]
                {
                    "log:  计算中断次数时，单词数组不能为空"
                });
                result = 0;
            }
            else
            {
                int pauseCount = 0;
                for (int i = 0; i < word.Length; i++)
                {
                    if (i + 1 >= word.Length)
                    {
                        Tester.Instance.Log(-1, new string[]
                        {
                            "log: 中断次数：".Append(new string[]
                            {
                                pauseCount.ToString()
                            })
                        });
                    }
                    else
                    {
                        int wordSpace = Mathf.Abs(word[i].EndTime - word[i + 1].BeginTime);
                        // The gap is the absolute difference, so overlapping words can also count
                        // as a pause when the overlap reaches the threshold.
                        if (wordSpace != 0 && wordSpace >= pauseCountRate)
                        {
                            pauseCount++;
                        }
                    }
                }
                result = pauseCount;
            }
            return result;
        }

    }

}
