/*
 * Test panel for voice assessment. Buttons start recording with parameters taken from the input
 * fields, stop it with a result callback, and replay the audio source. Update writes each phone
 * and its accuracy from a report into the phone text once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class InputTest : MonoBehaviour
    {
        public InputField inputField;
        public InputField evType;
        public InputField wordID;

        public Button record;
        public Button stopRecord;
        public Button getRecord;

        public Text content;
        public Text phone;
        public Text parsePhone;
        public Text score;
        
        public AudioSource source;

        public string str;
        private IAssessmentReport report;
        /// <summary>
        /// evType and wordID must hold integers after trimming, since int.Parse throws on anything
        /// else.
        /// </summary>
        public void StartVoice()
        {
            "OnStartVoice"
                .Var(source)
                .Var(int.Parse(evType.text.Trim()))
                .Var(0)
                .Var(1f)
                .Var(1)
                .Var(inputField.text)
                .Var(int.Parse(wordID.text.Trim()))
                .End();
        }
        
        public void StopVoice()
        {
            "OnStopVoice".Var(false).Var("Input_Test.bin").Var(OnGetVoiceResult).End();
        }

        void Update()
        {
            if (report != null)
            {
                for (int i = 0; i < report.ReportPhones.Count; i++)
                {
                    phone.text += " 音素：" + report.ReportPhones[i].Phone.Append(" 评分： " + report.ReportPhones[i].PronAccuracy);
                    Debug.Log(str);
                }

                // Clearing report means each report's phones are appended to the text only once.
                report = null;
            }
        }

        public void GetVoice()
        {
            source.Play();
        }

        /// <summary>
        /// The received report is not stored here; the callback only empties the three text fields.
        /// </summary>
        void OnGetVoiceResult(IAssessmentReport obj)
        {
             score.text = null;
             parsePhone.text = null;
             content.text = null;
        }
    }
}
