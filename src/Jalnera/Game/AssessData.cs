/*
 * Holds speech-assessment results. AssessmentReport carries overall pronunciation scores, lists of
 * per-word and per-phone reports and the recorded audio bytes, while ReportWord and
 * ReportPhoneInfo hold the finer-grained entries. Each type resets itself through Init, Revert and
 * Dispose, and list members are handed back through Utils.Reclaim. Audio moves both ways:
 * GetClipFromWebToBytes encodes a clip into RecordingSoundByte, and GetAudioClip decodes those
 * bytes and then flags the scene's VoiceGetAudioCom to request AudioUrl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
  /// <summary>
  /// 音频片段的评测报告
  /// </summary>
  [Serializable]
  public class AssessmentReport : IAssessmentReport
  {
    public string AudioUrl { get; set; }
    public byte[] RecordingSoundByte { get; set; }
    public int MismatchCount { get; set; }
    public int EvalType { get; set; }
    public float SuggestedScore { get; set; }
    public float PronAccuracy { get; set; }
    public float PronCompletion { get; set; }
    public float PronFluency { get; set; }
    public float speechRate { get; set; }
    public int pauseCount { get; set; }
    public int MatchTag { get; set; }
    public List<ReportWord> ReportWords { get; set; }
    public List<ReportPhoneInfo> ReportPhones { get; set; }
    public List<ParseWordPhone> ParseWordPhone {get;set;}

    /// <summary>
    /// Zeroes the scores and reclaims both lists; MismatchCount, EvalType, SuggestedScore, AudioUrl
    /// and ParseWordPhone are left as they are.
    /// </summary>
    private void Release()
    {
      PronAccuracy = 0;
      PronCompletion = 0;
      PronFluency = 0;
      speechRate = 0;
      pauseCount = 0;
      MatchTag = 0;

      // Properties cannot be passed by ref, so the lists go through locals; whatever Reclaim
      // writes to a local stays there, and the properties keep their current references.
      var _reportWords = ReportWords;
      var _reportPhones = ReportPhones;

      //--回收
      Utils.Reclaim(ref _reportWords, true, true);
      Utils.Reclaim(ref _reportPhones, true, true);
      RecordingSoundByte = null;
    }

    public void Dispose()
    {
      Release();
    }

    public void Revert()
    {
      Release();
    }

    public AudioClip GetAudioClip()
    {
      // The boolean argument is whether the bytes are null, so this message belongs to the case
      // that yields no clip.
      Singletons<Tester>.Instance.Log(-1, RecordingSoundByte == null, "log: recordingSoundByte cannot parse to audioclip!!");
      AudioClip _audioClip = null;
      if (RecordingSoundByte != null)
      {
        Singletons<Tester>.Instance.Log(-1, "log: recordingSoundByte success parse to audioclip!!! ~ _ ~");
        _audioClip = VoiceParseUnit.ToAudioClipFromBytes(RecordingSoundByte, "CurrentAudioClip");
      }
      // Runs on both paths, so a null return still leaves the component flagged to request
      // AudioUrl.
      DownClip();
      return _audioClip;
    }

    public void DownClip()
    {
      // GameObject.Find returns null when no active object has this name, so such an object must
      // be in the scene.
      VoiceGetAudioCom com = GameObject.Find("VoiceGetAudioCom").GetComponent<VoiceGetAudioCom>();
      com.AudioUrl = AudioUrl;
      com.needRequest = true;
    }

    public void Init()
    {
      PronAccuracy = 0;
      PronCompletion = 0;
      PronFluency = 0;
      speechRate = 0;
      pauseCount = 0;
      MatchTag = 0;
      // Unlike Release, Init allocates new empty lists, so entries can be added straight after it.
      ReportWords = new List<ReportWord>();
      ReportPhones = new List<ReportPhoneInfo>();
    }

    public void GetClipFromWebToBytes(AudioClip clip)
    {
      // Stores the encoded clip so a later GetAudioClip can rebuild it.
      RecordingSoundByte = VoiceParseUnit.FromAudioClip(clip, true);
    }
  }

  /// <summary>
  /// 音素评测报告
  /// </summary>
  [Serializable]
  public class ReportPhoneInfo : IReportPhoneInfo
  {
    public string Phone { get; set; }
    public float PronAccuracy { get; set; }
    public bool Mismatch { get; set; }

    public void Dispose()
    {
      ResetItem();
    }

    public void Init()
    {
      ResetItem();
    }

    public void Revert()
    {
      ResetItem();
    }

    private void ResetItem()
    {
      Phone = string.Empty;
      PronAccuracy = 0;
      Mismatch = false;
    }

  }

  /// <summary>
  /// 句子的评测报告
  /// </summary>
  [Serializable]
  public class ReportWord : IReportWord
  {
    public int MatchTag { get; set; }
    public float PronAccuracy { get; set; }
    public float PronFluency { get; set; }
    public string Content { get; set; }
    public List<ReportPhoneInfo> PhoneInfos { get; set; }
    public bool Mismatch { get; set; }

    public void Dispose()
    {
      ResItem();
    }

    public void Init()
    {
      ResetNoList();
      PhoneInfos = new List<ReportPhoneInfo>();
    }

    public void Revert()
    {
      ResItem();
    }

    /// <summary>
    /// Same local-copy pattern as AssessmentReport.Release: the reclaim acts through the local, not
    /// the property.
    /// </summary>
    private void ResItem()
    {
      ResetNoList();
      var _phones = PhoneInfos;
      Utils.Reclaim(ref _phones, true, true);
    }

    private void ResetNoList()
    {
      MatchTag = 0;
      PronAccuracy = 0;
      PronFluency = 0;
      Content = string.Empty;
      Mismatch = false;
    }
  }

  [Serializable]
  public class ParseWordPhone : IPoolItem
  {
    public string phone = string.Empty;
    public bool mismatch = false;
    public int weight = 0;
    public bool isParse = false;

    /// <summary>
    /// Only phone is cleared; mismatch, weight and isParse keep their values across Dispose and
    /// Revert.
    /// </summary>
    private void ResetItem()
    {
      phone = string.Empty;
    }

    public void Dispose()
    {
      ResetItem();
    }

    public void Revert()
    {
      ResetItem();
    }
  }
}
