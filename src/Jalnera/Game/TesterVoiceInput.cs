/*
 * Registers seven message templates for voice input and WAV audio conversion with the shared
 * Tester. It also provides G_LOG-only helpers that log parsed phone items, the scores of an
 * assessment report, and the null checks made while parsing an oral result. The helpers log
 * through TesterApp.LOG, the bare "{0}" template, so each builds its full message text before the
 * call.
 */
using System.Collections.Generic;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class TesterVoiceInput : Singletons<TesterVoiceInput>, ITester
    {
        // ReSharper disable once InconsistentNaming
        public const int LOG1 = 1;
        public const int LOG2 = 2;
        public const int LOG3 = 3;
        public const int LOG4 = 4;
        public const int LOG5 = 5;
        public const int LOG6 = 6;
        public const int LOG7 = 7;
        /// <summary>
        /// IDs 1 to 7 repeat the values of TesterApp's LOG1 to LOG7; here they are registered with
        /// this instance as the first AddLogger argument.
        /// </summary>
        public TesterVoiceInput()
        {
            var tester = Tester.Instance;
            tester.AddTester(this);
            tester.AddLogger(this, LOG1, "log: 检测到格式'{0}' {1}.");
            tester.AddLogger(this, LOG2, "数据字节中获取有效的8位wav大小: {0} 数据流: {1} 头偏移量: {2}");
            tester.AddLogger(this, LOG3, "AudioClip .wav 数据大小: {0} == {1}");
            tester.AddLogger(this, LOG4, "数据字节中获取有效的24位wav大小: {0} 数据流: {1} 头偏移量: {2}");
            tester.AddLogger(this, LOG5, "数据字节中获取有效的32位wav大小: {0} 数据流: {1} 头偏移量: {2}");
            tester.AddLogger(this, LOG6, "将audioclip转化为二进制: {0} == {1}");
            tester.AddLogger(this, LOG7, "wav描述符字节计数: {0} == {1}");
        }

        #region interfaces
        public string Name { get; set; }
        #endregion

        [System.Diagnostics.Conditional("G_LOG")]
        public void LogSpPhonsItems(ref List<ParseWordPhone> list)
        {
            for (int i = 0, max = list.Count; i < max; i++)
            {
                // The second argument is whether the item is non-null, and for a null item null is
                // appended in place of its phone; max caches Count once before the loop.
                Singletons<Tester>.Instance.Log(TesterApp.LOG, list[i] != null, "log: SpPhoneItems 对象的值：".Append(list[i] != null ? list[i].phone : null));
            }
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void LogPhoneItems(ref List<ParseWordPhone> phoneItems)
        {
            for (int i = 0; i < phoneItems.Count; i++)
            {
                // Unlike LogSpPhonsItems, the flag passed here also requires a non-empty phone,
                // and Count is reread on every pass.
                Singletons<Tester>.Instance.Log(TesterApp.LOG, phoneItems[i] != null && !StringExtensions.IsNullOrEmpty(phoneItems[i].phone), "log: PhoneItems 对象的值：".Append(phoneItems[i] != null ? phoneItems[i].phone : null));
            }

        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void LogAssessmentReport(ref IAssessmentReport assessmentReport)
        {
            // assessmentReport must be non-null; the five metrics are converted with ToString and
            // joined with their labels into one message.
            Singletons<Tester>.Instance.Log(TesterApp.LOG, ("log: 发音准确度： ".Append(assessmentReport.PronAccuracy.ToString()).Append(" 发音流利度： ").Append(assessmentReport.PronFluency.ToString()).Append(" 发音完整度： ").Append(assessmentReport.PronCompletion.ToString()).Append(" 语速： ").Append(assessmentReport.speechRate.ToString()).Append(" 中断次数： ").Append(assessmentReport.pauseCount.ToString())));
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void TestParseOralResultValid(bool isNotSymbolEmpty, ref IAssessmentReport assessmentReport, IOralServerResult mCurrentVoieceResult)
        {
            // Each call passes its own condition: an empty phonetic symbol, a null report, or a
            // null server result; the last two share the same message text.
            Singletons<Tester>.Instance.Log(TesterApp.LOG, !isNotSymbolEmpty, "log: 音标为空，本次不对音素进行标注");
            Singletons<Tester>.Instance.Log(TesterApp.LOG, assessmentReport == null, "log: The parse TAIResult is empty");
            Singletons<Tester>.Instance.Log(TesterApp.LOG, mCurrentVoieceResult == null, "log: The parse TAIResult is empty");
        }
    }
}
