// Stand-in for the oral evaluation SDK (the native library that records the microphone and has the
// child's reading scored by Tencent's spoken-English service), not on this machine. There is no
// microphone here, so the score is computed from what the game sends and how long it recorded, by this
// plain rule:
// - the reference text is split into words (runs of letters, digits and apostrophes); a word takes
//   0.2 s + 0.1 s a letter to read, one after another from the start of the recording;
// - a word whose end the recording (StartRecord to StopRecord, on the game's clock) reaches is read
//   (matchTag 0); the others are missing (matchTag 2) and score 0;
// - fluency (0..1) = the reading time of the words read / the recording's length, at most 1 (pauses
//   lower it); a read word's accuracy (0..100) = (60 + 40 x fluency) x scoreCoeff (the leniency, at
//   least 1), at most 100, and each of its letters is a phone scored the same;
// - the text: accuracy = the mean of the read words', completion = read words / words, suggested
//   score = accuracy x completion.
// The answer is the SDK's JSON, read by the game's own OralServerResult when StopRecord is called; no
// audio is kept (audioUrl is empty).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Jalnera.Applications.SDK.StandIns
{
    public sealed class OralEvaluationStandIn : IOralEvaluation
    {
        private IOralParam mParam;
        private Action<IOralServerResult> mOnResult;
        private float mStartTime;
        private int mSeq;

        public void StartRecord(IOralParam param, Action<IOralServerResult> onResult)
        {
            mParam = param;
            mOnResult = onResult;
            mStartTime = Time.realtimeSinceStartup;
        }

        public void StopRecord()
        {
            if (mParam == null)
            {
                return;
            }
            string json = Evaluate(mParam, Time.realtimeSinceStartup - mStartTime);
            Action<IOralServerResult> onResult = mOnResult;
            mParam = null;
            mOnResult = null;
            onResult?.Invoke(new OralServerResult().ParseServerResult(json));
        }

        private string Evaluate(IOralParam param, float seconds)
        {
            MatchCollection words = Regex.Matches(param.refText ?? string.Empty, "[A-Za-z0-9']+");
            float coeff = Math.Max(param.scoreCoeff, 1f);
            float end = 0f;
            int read = 0;
            while (read < words.Count && end + WordSeconds(words[read].Value) <= seconds)
            {
                end += WordSeconds(words[read].Value);
                read++;
            }
            float fluency = read == 0 ? 0f : Math.Min(1f, end / seconds);
            float accuracy = read == 0 ? 0f : Math.Min(100f, (60f + 40f * fluency) * coeff);
            float completion = words.Count == 0 ? 0f : (float)read / words.Count;

            JSONObject jws = new JSONObject(JSONObject.Type.ARRAY);
            float begin = 0f;
            for (int i = 0; i < words.Count; i++)
            {
                string word = words[i].Value;
                bool isRead = i < read;
                float wordEnd = begin + (isRead ? WordSeconds(word) : 0f);
                JSONObject jw = JSONObject.Create();
                jw.AddField("beginTime", (int)(begin * 1000));
                jw.AddField("endTime", (int)(wordEnd * 1000));
                jw.AddField("matchTag", isRead ? 0 : 2);
                jw.AddField("pronAccuracy", isRead ? accuracy : 0f);
                jw.AddField("pronFluency", isRead ? fluency : 0f);
                jw.AddField("word", word);
                JSONObject jps = new JSONObject(JSONObject.Type.ARRAY);
                for (int k = 0; k < word.Length && isRead; k++)
                {
                    JSONObject jp = JSONObject.Create();
                    jp.AddField("beginTime", (int)((begin + 0.2f + 0.1f * k) * 1000));
                    jp.AddField("endTime", (int)((begin + 0.2f + 0.1f * (k + 1)) * 1000));
                    jp.AddField("detectedStress", false);
                    jp.AddField("phone", word.Substring(k, 1).ToLowerInvariant());
                    jp.AddField("pronAccuracy", accuracy);
                    jp.AddField("stress", false);
                    jps.Add(jp);
                }
                jw.AddField("phoneInfos", jps);
                jws.Add(jw);
                begin = wordEnd;
            }

            JSONObject ret = JSONObject.Create();
            ret.AddField("audioUrl", string.Empty);
            ret.AddField("sessionId", (++mSeq).ToString());
            ret.AddField("pronAccuracy", accuracy);
            ret.AddField("pronFluency", fluency);
            ret.AddField("pronCompletion", completion);
            ret.AddField("suggestedScore", accuracy * completion);
            ret.AddField("words", jws);
            JSONObject error = JSONObject.Create();
            error.AddField("code", 0);
            error.AddField("desc", string.Empty);
            error.AddField("requestId", string.Empty);
            JSONObject j = JSONObject.Create();
            j.AddField("seq", mSeq);
            j.AddField("end", 1);
            j.AddField("error", error);
            j.AddField("ret", ret);
            return j.ToString();
        }

        private static float WordSeconds(string word)
        {
            return 0.2f + 0.1f * word.Length;
        }
    }
}
