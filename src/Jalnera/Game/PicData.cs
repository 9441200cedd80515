/*
 * Plain data holders for picture books: lesson-to-book links, per-lesson card entries, per-page
 * module data with its image and audio, and the cover and unlock state of each module book shown
 * in the list. Each Dispose drops asset references so the objects can be reused.
 */
using UnityEngine;
using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Game
{
  public class PicLessonsInfo
  {
    public int lp_id;
    public int lesson_id;
    public int picBook_id;
  }

  [Serializable]
  public class PicbookData : IDispose
  {
    public int pb_id;
    public int level;
    public Sprite mCardImg;
    public string mCardContent;

    public void Dispose()
    {
      mCardImg = null;
      mCardContent = string.Empty;
    }
  }

  [Serializable]
  public class PicbookModuleData : IDispose
  {
    public int pbtype_id;
    public int pb_id;
    public int level;
    public int index;
    public int wordId;
    public int contentType;
    public string bgId;
    public string voiceId;
    public string cardContent;
    public string cardTranslateContent;
    public bool IsEnd = false;
    public Sprite cardImg;
    public AudioClip audioClip;
    public AudioClip bgAudioClip;
    public AudioClip endAudioClip ;

    /// <summary>
    /// Only the page image and voice clip are released; bgAudioClip and endAudioClip keep their
    /// references.
    /// </summary>
    public void Dispose()
    {
      cardImg = null;
      audioClip = null;
    }
  }

  [Serializable]
  public class PicbookItemRes : ISlideData, IDispose
  {
    public int starCount;
    public bool isUnLock;
    public bool isSlideSave;
    /// <summary>
    /// PicturebookData overwrites this with the book number, so the default of 1 only stands before
    /// that assignment.
    /// </summary>
    public int bookIndex = 1;
    public int increaseCount;
    public int totalScore;
    public int starCountFormCSV;
    public Sprite fengmianNohuan;
    public Sprite fengmianHuan;

    public void Dispose()
    {
      fengmianNohuan = null;
      fengmianHuan = null;
    }
  }
}
