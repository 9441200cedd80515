/*
 * Turns one JSON reply from the oral-scoring server into a read-only result object.
 * ParseServerResult writes the properties of the instance it is called on and returns that same
 * instance, so a second call on one object overwrites the earlier reply. The reply carries a
 * sequence number, an end value, an "error" block and a "ret" block whose word list nests
 * per-phone entries. The nested classes hold those parts behind their interfaces. Empty input or
 * any exception while parsing yields null instead of a result.
 */
using System;
using System.Linq;
using Jalnera.Framework.Tools;

namespace Jalnera.Applications.SDK
{
    public sealed class OralServerResult : IOralServerResult
    {
        #region 属性
        /// <summary>
        /// Setters are private, so only ParseServerResult fills these; until it succeeds they keep
        /// their default values.
        /// </summary>
        public string AudioUrl { get; private set; }
        public string SessionId { get; private set; }
        public float PronAccuracy { get; private set; }
        public float PronCompletion { get; private set; }
        public float PronFluency { get; private set; }
        public float SuggestedScore { get; private set; }
        public IWord[] Words { get; private set; }
        public int Seq { get; private set; }
        public int End { get; private set; }
        public IError Error { get; private set; }
        #endregion

        /// <summary>
        /// One scored word from the "words" array. Content is read from the JSON key "word", and
        /// PhoneInfos stays null when the word has no phone entries.
        /// </summary>
        [Serializable]
        class Word : IWord
        {
            public int BeginTime { get; set; }
            public int EndTime { get; set; }
            public int MatchTag { get; set; }
            public float PronAccuracy { get; set; }
            public float PronFluency { get; set; }
            public IPhoneInfo[] PhoneInfos { get; set; }
            public string Content { get; set; }
        }
        /// <summary>
        /// One phone within a word, read from that word's "phoneInfos" array.
        /// </summary>
        [Serializable]
        class PhoneInfo : IPhoneInfo
        {
            public int BeginTime { get; set; }
            public int EndTime { get; set; }
            public bool DetectedStress { get; set; }
            public string Phone { get; set; }
            public float PronAccuracy { get; set; }
            public bool Stress { get; set; }
        }
        /// <summary>
        /// The reply's error block, copied from "error" on every parse that gets that far, whatever
        /// its code.
        /// </summary>
        class ErrorDsc : IError
        {
            public int Code { get; set; }
            public string Desc { get; set; }
            public string RequestId { get; set; }
        }
        public IOralServerResult ParseServerResult(string json)
        {
            try
            {
                // Null or empty input is logged and rejected before any property is written, so
                // the instance keeps what an earlier parse left.
                if (String.IsNullOrEmpty(json))
                {
                    Singletons<Tester>.Instance.Log(-1, new[] { "ParseServerResult : json null" });
                    return null;
                }
                // The raw reply is logged before parsing, so malformed input still reaches the log
                // even if parsing then throws.
                Singletons<Tester>.Instance.Log(-1, new[] { json });
                JSONObject j = JSONObject.Create(json);
                this.Seq = j.GetIntValue("seq");
                this.End = j.GetIntValue("end");
                JSONObject jerr = j.GetField("error");
                ErrorDsc e = new ErrorDsc();
                e.Code = jerr.GetIntValue("code");
                e.Desc = jerr.GetStringValue("desc");
                e.RequestId = jerr.GetStringValue("requestId");
                this.Error = e;
                JSONObject jret = j.GetField("ret");
                this.AudioUrl = jret.GetStringValue("audioUrl");
                this.PronAccuracy = jret.GetFloatValue("pronAccuracy");
                this.PronFluency = jret.GetFloatValue("pronFluency");
                this.PronCompletion = jret.GetFloatValue("pronCompletion");
                this.SessionId = jret.GetStringValue("sessionId");
                this.SuggestedScore = jret.GetFloatValue("suggestedScore");
                JSONObject jws = jret.GetField("words");
                // The array length matches the JSON list, so three entries give words[0] to
                // words[2] in server order. An empty list sets Words to null rather than to an
                // empty array, so callers must check for null.
                if (jws.list.Count > 0)
                {
                    Word[] words = new Word[jws.list.Count];
                    for (int i = 0; i < words.Length; i++)
                    {
                        words[i] = new Word();
                        JSONObject jw = jws.list[i];
                        words[i].BeginTime = jw.GetIntValue("beginTime");
                        words[i].EndTime = jw.GetIntValue("endTime");
                        words[i].MatchTag = jw.GetIntValue("matchTag");
                        words[i].PronFluency = jw.GetFloatValue("pronFluency");
                        words[i].PronAccuracy = jw.GetFloatValue("pronAccuracy");
                        words[i].Content = jw.GetStringValue("word");
                        JSONObject jpis = jw.GetField("phoneInfos");
                        if (jpis.list.Count > 0)
                        {
                            PhoneInfo[] phoneinfos = new PhoneInfo[jpis.list.Count];
                            // The array is attached before it is filled; it is the same reference,
                            // so the entries the loop writes are visible through PhoneInfos.
                            words[i].PhoneInfos = phoneinfos;
                            for (int k = 0; k < jpis.list.Count; k++)
                            {
                                phoneinfos[k] = new PhoneInfo();
                                JSONObject jpi = jpis.list[k];
                                phoneinfos[k].BeginTime = jpi.GetIntValue("beginTime");
                                phoneinfos[k].EndTime = jpi.GetIntValue("endTime");
                                phoneinfos[k].DetectedStress = jpi.GetBoolValue("detectedStress");
                                phoneinfos[k].Phone = jpi.GetStringValue("phone");
                                phoneinfos[k].PronAccuracy = jpi.GetFloatValue("pronAccuracy");
                                phoneinfos[k].Stress = jpi.GetBoolValue("stress");
                            }
                        }
                    }
                    this.Words = words;
                }
                else
                {
                    Singletons<Tester>.Instance.Log(-1, new[] { "Words null" });
                    this.Words = null;
                }
                return this;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its full text and turned into null. Properties
                // assigned before the failure keep their new values.
                Singletons<Tester>.Instance.Log(-1, new[] { "SDK ：ParseServerResult 方法异常 ，返回IOralServerResult为空".Append(ex.ToString()) });
                return null;
            }
        }
    }
}
