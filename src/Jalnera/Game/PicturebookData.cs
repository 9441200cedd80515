/*
 * Builds picture-book data from CSV tables fetched through ProxyEnMissions and serves it on
 * request. The lesson path runs Init, which reads the lesson and card tables into AllPicbookRes
 * and picRes and sets curResAbName through LoadABRes; LoadOneBook then fills card sprites from
 * that bundle. The module path runs LoadPicbookModuleConfigAndLoadAB to build page lists and cover
 * items, then sets unlock flags from VIP status or course progress, and GetOneModuleBookData loads
 * a book's sprites and clips on first request. Both paths read page assets from curResAbName,
 * which is only set once LoadABRes has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Loaders;

namespace Jalnera.Game
{
  /// <summary>
  /// Holds both the lesson picture-book tables (Init/LoadOneBook) and the integrated module books
  /// (LoadPicbookModuleConfigAndLoadAB onward); Dispose walks those that have been built.
  /// </summary>
  public class PicturebookData : Singletons<PicturebookData>
  {
    //--lesson表格对象
    private ModelConfigBase mPicbookLessonModel;
    //--绘本表格对象
    private ModelConfigBase mPicbookModuleMainModel;
    //--单本绘本
    private ModelConfigBase mPicbookModuleCardModel;

    //--习题领域数据扩展类
    private ProxyEnMissions mProxyEnMissions;

    //--用户个人信息数据扩展类
    private ProfileProxy mProfileProxy;

    //--绘本总列表
    public KeyValueList<int, List<PicbookData>> AllPicbookRes { get; private set; }
    /// <summary>
    /// Keyed like AllPicbookRes by book number from 1; each list holds the asset suffixes read from
    /// the "lis" column.
    /// </summary>
    public KeyValueList<int, List<string>> picRes = null;

    //--单本绘本数据列表
    private List<PicbookData> dataList = null;
    private List<string> tempCardRes = null;
    //--当前绘本的index
    private int currentModuleCardIndex;

    //--是否已经存在
    private bool isNotFirstLoad = false;

    //--用户是否是VIP
    private bool isVipUser = false;

    /// <summary>
    /// Keyed by book number; each value is that book's page list in page order.
    /// </summary>
    public KeyValueList<int, List<PicbookModuleData>> allPicbookModuleResDic = null;
    //--绘本类别图片列表 畅享版
    private List<PicbookModuleData> moduleDataList = null;
    //--绘本类别图片列表 整合版
    private List<PicbookItemRes> moduleiListItemData = null;

    //--当前课程的进度信息列表
    private List<ChildCourseProgressInfo> courseProgressInfos;

    //--绘本总数
    public int bookCount = 0;
    /// <summary>
    /// Total read from row 101 of the module main table; the cover list can hold fewer entries than
    /// this (see the build loop).
    /// </summary>
    public int moduleBookCount = 0;

    //--显示解锁状态的绑定器
    private DataBinder mPicbookUnlockData;

    //--当前资源AB包名字
    private string curResAbName;

    /// <summary>
    /// 初始化单元数据
    /// </summary>
    public void Init(int _lessonId)
    {
      AllPicbookRes = new KeyValueList<int, List<PicbookData>>();
      picRes = new KeyValueList<int, List<string>>();
      mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
      LoadConfig(_lessonId);
    }
    /// <summary>
    /// 加载CSV配置数据
    /// </summary>
    private void LoadConfig(int _lessonId)
    {
      //--初始化课程表格
      mPicbookLessonModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICTURE_BOOK_LESSION_CONFIG);
      //--初始化绘本配置表格
      ModelConfigBase c_picbooks = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICTURE_BOOK_CARD_CONFIG);
      // If either table is missing, the maps stay empty and LoadABRes is skipped, so curResAbName
      // keeps its previous value.
      if (mPicbookLessonModel == null || c_picbooks == null)
      {
        Debug.Log("{0}: 配置为空");
        return;
      }

      //--获取绘本总数
      int _picbookCount = 0;
      int _keyStart = 0;
      // Row 101 holds the total book count; per-book rows are keyed 1, 2, and so on.
      mPicbookLessonModel.GetValue(ref _picbookCount, 101.ToString(), "book_count");
      bookCount = _picbookCount;

      //--初始化绘本数据结构
      for (int i = 0; i < _picbookCount; i++)
      {
        dataList = new List<PicbookData>();
        _keyStart = i + 1;
        //--获取子绘本数目
        int _picbookCardCount = 0;
        c_picbooks.GetValue(ref _picbookCardCount, _keyStart.ToString(), "book_len");
        // Every entry of a book reads the same row key, so all book_len entries share one level
        // and id.
        for (int j = 0; j < _picbookCardCount; j++)
        {
          var _picData = new PicbookData();
          c_picbooks.GetValue(ref _picData.level, _keyStart.ToString(), "level");
          c_picbooks.GetValue(ref _picData.pb_id, _keyStart.ToString(), "id");
          dataList.Add(_picData);
        }
        tempCardRes = new List<string>();
        // The list is passed by ref, so GetValue may fill it or replace it; the list stored is
        // whatever tempCardRes refers to afterwards.
        c_picbooks.GetValue(ref (tempCardRes), _keyStart.ToString(), "lis", true);
        picRes.Put(_keyStart,tempCardRes);
        AllPicbookRes.Put(_keyStart, dataList);
      }

      LoadABRes(_lessonId);
    }

    /// <summary>
    /// 加载AB图片
    /// </summary>
    public void LoadABRes(int _lessonId, Action<SimpleLoader> loaded = null)
    {
      var _simpleLoader = new SimpleLoader();
      if (loaded != null)
      {
        _simpleLoader.OnLoaded += loaded;
      }
      _simpleLoader.AddABUpdate(Consts.GetUIABName("ui_picture_book_card", true), Consts.TailWithDotAB("ui_picture_book_card"), false, true);
      // Example: lesson 7 gives "pb_res_7.ab" and the path "picbook_card_res/pb_res_7.ab", which
      // LoadOneBook and LoadPicbookModuleRes read from.
      string patchModuleCard = "pb_res_" + _lessonId + ".ab";
      curResAbName = "picbook_card_res/" + patchModuleCard;
      _simpleLoader.AddABUpdate(curResAbName, patchModuleCard, true, true);
    }

    /// <summary>
    /// 加载单本绘本数据
    /// </summary>
    /// <param name="_lessonId"></param>
    public bool LoadOneBook(int _lessonId)
    {
      string patchFirst = "pb_";
      // Looks up the given id among the book-number keys built by LoadConfig; the return value
      // tells the caller whether sprites were assigned.
      if (AllPicbookRes.IsContainsKey(_lessonId))
      {
        for (int i = 0; i < AllPicbookRes[_lessonId].Count; i++)
        {
          // Example: id 2 with suffix "05" gives "pb_2_05"; the suffix list is indexed in step
          // with the card list, so it must be at least as long.
          patchFirst = patchFirst + _lessonId + "_" + picRes[_lessonId][i];
          AllPicbookRes[_lessonId][i].mCardImg = GetSprite(curResAbName, patchFirst);
          // Reset so the next card's name starts from the prefix again instead of extending this
          // one.
          patchFirst = "pb_";
        }
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="abName"></param>
    /// <param name="picName"></param>
    /// <returns></returns>
    Sprite GetSprite(string abName, string picName)
    {
      Sprite sprite = AssetBundlesManager.Instance.GetAsset<Sprite>(abName, picName);
      return sprite;
    }

    #region 绘本模块整合逻辑

    /// <summary>
    /// 进入绘本状态
    /// </summary>
    public void EnterPicbookState()
    {

    }

    /// <summary>
    /// Drops the module tables and lists so the next LoadPicbookModuleConfigAndLoadAB rebuilds
    /// them; the lesson-side maps are left alone.
    /// </summary>
    public void ExitPicbookState()
    {
      mProxyEnMissions = null;
      mPicbookModuleMainModel = null;
      mPicbookModuleCardModel = null;
      isNotFirstLoad = false;
      Utils.Reclaim(ref moduleiListItemData, true, true);
      // When the map is null the bound is a null int?, and i < null is false, so the loop is
      // skipped.
      for (int i = 0; i < allPicbookModuleResDic?.Keys.Count; i++)
      {
        List<PicbookModuleData> _listData = allPicbookModuleResDic[i];
        Utils.Reclaim(ref _listData, true, true);
      }
      allPicbookModuleResDic = null;
      if (mPicbookUnlockData != null)
      {
        mPicbookUnlockData.NotifyEvent.RemoveAllListeners();
      }
      
    }

    /// <summary>
    /// 加载音频
    /// </summary>
    /// <param name="abName"></param>
    /// <param name="picName"></param>
    /// <returns></returns>
    AudioClip GetAudio(string abName, string picName)
    {
      AudioClip audio = AssetBundlesManager.Instance.GetAsset<AudioClip>(abName, picName);
      return audio;
    }

    /// <summary>
    /// Creates a fresh map and cover list on each call, so a repeated build replaces the earlier
    /// data rather than appending to it.
    /// </summary>
    private void GetModuleProxy()
    {
      mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
      allPicbookModuleResDic = new KeyValueList<int, List<PicbookModuleData>>();
      moduleiListItemData = new List<PicbookItemRes>();

      mPicbookModuleMainModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_MODULE_MAIN_CONFIG);
      mPicbookModuleCardModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_MODULE_CARD_CONFIG);
    }

    private void UpdatePookUnlock()
    {
      mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
      // VIP users get every cover unlocked; other users are unlocked from the progress records
      // returned for argument 2.
      isVipUser = mProfileProxy.HasVipPermissions;

      if (isVipUser)
      {
        UnlockAllBookState();
      }
      else
      {
        ProxyEnMissions _proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
        courseProgressInfos  = _proxyEnMissions.GetChildCourseProgressData(2);
        UpdateUnlockState();
      }

      // Entry 1 is always unlocked after the VIP or progress pass; the reordered list puts the
      // last book there, left of book 1 (see the loop below).
      moduleiListItemData[1].isUnLock = true;
    }

    //--应点击事件传递 这里当函数调用
    public void LoadPicbookModuleConfigAndLoadAB()
    {
      // isFirst covers the leading passes that place books N-1 and N first; isNobg records that
      // both are placed so the third pass can restart the count.
      var isNobg = false;
      bool isFirst = true;

      GetModuleProxy();

      if (mPicbookModuleMainModel != null && mPicbookModuleCardModel != null)
      {
        //--绘本个数
        var bookCount = 0;
        //--绘本中子图片个数
        var cardCount = 0;
        mPicbookModuleMainModel.GetValue(ref bookCount, 101.ToString(), "bookPages_count");
        moduleBookCount = bookCount; 

        string patchName;
        // Trace for N = 5 from row 101: i=0 gives book 4, i=1 gives book 5, i=2 rewinds i to 0 and
        // gives book 1, then i=1 and i=2 give books 2 and 3, and i=3 hits the break, so the covers
        // run 4, 5, 1, 2, 3. For N = 4 the break comes at i=2 before the rewind, leaving only
        // covers 3 and 4.
        for (int i = 0; i < bookCount; i++)
        {
          if (i == bookCount - 2)
          {
            break;
          }

          patchName = "pb_";
          moduleDataList = new List<PicbookModuleData>();
          var itemData = new PicbookItemRes();

          //--这里是将绘本列表置于末位 原因：服务器完成进度目前0 所以需要第一本最后出现
          if (isFirst)
          {
            if (i == 0)
            {
              cardCount = bookCount - 1;
            } 

            if (i == 1)
            {
              cardCount = bookCount;
              isNobg = true;
            }
          }

          if (i == 2 && isNobg)
          {
            isNobg = false;
            isFirst = false;
            // Rewinding i restarts the count; after the loop's i++ the next pass has i=1 and
            // cardCount 2.
            i = 0;
            cardCount = i + 1;
          }
          else if (!isFirst)
          {
            cardCount = i + 1;
          }

          itemData.bookIndex = cardCount;

          string bookID;
          // Book IDs are three digits: book 3 gives "103" and book 12 gives "112".
          if (cardCount < 10)
          {
            bookID = "10" + cardCount;
          }
          else
          {
            bookID = "1" + cardCount;
          }

          //--获取 某一类绘本的子图片张数
          int cardPicCount = 0;
          int cardIncreaseCount = 0;
          int starCountFormCSV = 0;
          // Per-book values come from the row keyed by the book number, separate from row 101,
          // which holds the total.
          mPicbookModuleMainModel.GetValue(ref cardPicCount, cardCount.ToString(), "bookPages_count");
          //--当前绘本向前的位移量
          mPicbookModuleMainModel.GetValue(ref cardIncreaseCount, cardCount.ToString(), "book_increase");
          mPicbookModuleMainModel.GetValue(ref starCountFormCSV, cardCount.ToString(), "star_count");

          //--添加换图的绘本封面
          patchName = patchName + cardCount + "_" + "0" + "_" + "huan";
          itemData.fengmianHuan = GetSprite(Consts.GetUIABName("ui_picture_book_card", true),patchName);

          //--添加没有换图的绘本封面
          patchName = "pb_";
          patchName = patchName + cardCount + "_" + "0" + "_" + "0";
          itemData.fengmianNohuan = GetSprite(Consts.GetUIABName("ui_picture_book_card", true), patchName);

          // Only book 1 starts unlocked here; UpdatePookUnlock sets the rest afterwards.
          itemData.isUnLock = (cardCount == 1) ? true : false;
          itemData.increaseCount = cardIncreaseCount;
          itemData.starCountFormCSV = starCountFormCSV;
          moduleiListItemData.Add(itemData);

          // SetBookContain fills moduleDataList, created for this pass, and that same list is then
          // stored under the book number.
          SetBookContain(bookID, cardPicCount);
          allPicbookModuleResDic.Put(cardCount, moduleDataList);
        }

        // Runs after every cover exists, because the unlock passes index into moduleiListItemData.
        UpdatePookUnlock();
      }
    }

    /// <summary>
    /// Rotates the cover list right by one, so [a, b, c] becomes [c, a, b]; an empty list fails at
    /// the Count - 1 index.
    /// </summary>
    private void ChangeIndexModuleiList()
    {
      var listCount = moduleiListItemData.Count;
      var first = moduleiListItemData[listCount - 1];
      for (int i = listCount - 1; i > 0; i--)
      {
        moduleiListItemData[i] = moduleiListItemData[i - 1];
      }
      moduleiListItemData[0] = first;
    }

    //--需确定的参数
    //--id 为绘本类
    //--cardPicCount 为绘本类子图片数
    private void SetBookContain(string id, int cardPicCount)
    {
      string back = id;
      for (int i = 0; i < cardPicCount; i++)
      {
        back = id;
        // Page rows are the book ID plus a two-digit page number: book "103" gives "10301" for
        // page 1 and "10312" for page 12.
        int s = i + 1;
        if (s < 10)
        {
          back = back + "0" + s;
        }
        else
        {
          back = back + s;
        }

        var picData = new PicbookModuleData();
        mPicbookModuleCardModel.GetValue(ref picData.level, back, "level");
        mPicbookModuleCardModel.GetValue(ref (picData.bgId), back, "book_bg");
        mPicbookModuleCardModel.GetValue(ref picData.pb_id, back, "book_id");
        mPicbookModuleCardModel.GetValue(ref picData.IsEnd, back, "is_end");
        mPicbookModuleCardModel.GetValue(ref picData.wordId, back, "book_wordId");
        mPicbookModuleCardModel.GetValue(ref (picData.voiceId), back, "book_voice");

        mPicbookModuleCardModel.GetValue(ref picData.pbtype_id, back, "pbType_id");
        mPicbookModuleCardModel.GetValue(ref picData.contentType, back, "content_type");
        mPicbookModuleCardModel.GetValue(ref (picData.cardContent), back, "book_content");
        mPicbookModuleCardModel.GetValue(ref (picData.cardTranslateContent), back, "book_translate");

        // Appends to the current moduleDataList, so the caller must create that list before
        // calling.
        moduleDataList.Add(picData);
      }
    }

    /// <summary>
    /// 加载绘本资源
    /// </summary>
    /// <param name="bookIndex"></param>
    public bool LoadPicbookModuleRes(int bookIndex)
    {
      string patchFirst = "pb_";
      // Returns false without loading anything when that book number was never built.
      if (allPicbookModuleResDic.IsContainsKey(bookIndex))
      {
        //--这里只是加载绘本这一类型的某一本书的所有图片
        //--pageIndex表示这一类型绘本书的页数下标
        for (int pageIndex = 0; pageIndex < allPicbookModuleResDic[bookIndex].Count; pageIndex++)
        {
          var data = allPicbookModuleResDic[bookIndex][pageIndex];
          // Example: pbtype_id 3 and pb_id 7 give "pb_3_7"; the audio names reuse the type id with
          // the voice or background id.
          patchFirst = patchFirst + data.pbtype_id + "_" + data.pb_id.ToString();
          data.cardImg = GetSprite(curResAbName, patchFirst);

          //--判断此张绘本有无录音,没有就不加载了
          if (data.contentType > 0)
          {
            //--这里首先加载的是绘本的音频资源
            patchFirst = "pb_audio_";
            patchFirst = patchFirst + data.pbtype_id + "_" + data.voiceId;
            data.audioClip = GetAudio(curResAbName, patchFirst);
          }

          // The background clip loads for every page, while the voice clip above loads only when
          // contentType is positive; otherwise audioClip stays null.
          patchFirst = "pb_audio_bg_";
          patchFirst = patchFirst + data.pbtype_id + "_" + data.bgId;
          data.bgAudioClip = GetAudio(curResAbName, patchFirst);

          // Reset so the next page's image name starts from "pb_" again.
          patchFirst = "pb_";
          if (data.IsEnd)
          {
            data.endAudioClip = GetAudio(curResAbName, "pb_audio_end");
          }
        }
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// 获得整本绘本的数据
    /// </summary>
    /// <param name="bookIndex"></param>
    /// <returns></returns>
    public List<PicbookModuleData> GetOneModuleBookData(int bookIndex,Action action)
    {
      var jude = new List<PicbookModuleData>();
      // A non-null image on the first page marks the book as already loaded, so its assets are
      // fetched only once. The action runs only when a filled list is returned; if loading fails,
      // the caller gets an empty list and no callback.
      if (allPicbookModuleResDic[bookIndex][0].cardImg != null)
      {
        jude = allPicbookModuleResDic[bookIndex];
        if (action != null)
        {
          action.Invoke();
        }
      }
      else
      {
        if (LoadPicbookModuleRes(bookIndex))
        {
          jude = allPicbookModuleResDic[bookIndex];
          if (action != null)
          {
            action.Invoke();
          }
        }
      }
      return jude;
    }

    /// <summary>
    /// 获取首页绘本按钮数据列表
    /// </summary>
    /// <returns></returns>
    public List<PicbookItemRes> GetListItemData()
    {
      // Returns null rather than an empty list when nothing has been built, so callers must check
      // for null.
      if (moduleiListItemData!= null && moduleiListItemData.Count > 0)
        return moduleiListItemData;
      else
        return null;
    }

    /// <summary>
    /// 尽解锁所有的绘本
    /// </summary>
    private void UnlockAllBookState()
    {
      for (int i = 0, count = moduleiListItemData.Count; i < count; i++)
      {
        moduleiListItemData[i].isUnLock = true;
      }
    }

    private void UpdateUnlockState()
    {
      //--根据习题领域这里判断后面的是否需要解锁
      int _unlockCount = 0;
      // Counts completed progress records with word_type 4. No records, or none completed, still
      // gives 1, and the count is capped at the total N from row 101.
      if (courseProgressInfos == null)
      {
        _unlockCount = 0;
      }
      else
      {
        for (int i = 0; i < courseProgressInfos.Count;i++)
        {
          var _cpInfo = courseProgressInfos[i];
          if (_cpInfo.word_type == 4 && _cpInfo.IsCompleted)
          {
            _unlockCount += 1;
          }
        }
      }
      if (_unlockCount == 0)
      {
        _unlockCount = 1;
      }

      int _bookCount = 0;
      mPicbookModuleMainModel.GetValue(ref _bookCount, 101.ToString(), "bookPages_count");
      if (_unlockCount > _bookCount)
      {
        _unlockCount = _bookCount;
      }

      // The helper is chosen by comparing the capped count u with N; for N of at least 5 each
      // helper maps u onto positions in the reordered list [N-1, N, 1, ..., N-2].
      if (_unlockCount == _bookCount - 1)
      {
        UpdateLessthanMaxData(_unlockCount);
      }
      else if(_unlockCount == _bookCount)
      {
        UpdateEqualMaxData(_unlockCount);
      }
      else
      {
        UpdateNoMaxData(_unlockCount);
      }
    }

    //--小于最大个数的情况(排除当首位为1的情况)
    private void UpdateLessthanMaxData(int _unlockCount)
    {
      var _endBoundary = 0;
      // For u = N-1, passes 1 to u-1 unlock positions 2 to u (books 1 to N-2), and the last pass
      // unlocks position 0 (book N-1); with N = 5 the passes hit positions 2, 3, 4 and 0.
      for (int i = 1; i <= _unlockCount; i++)
      {
        if (i == _unlockCount)
        {
          _endBoundary = 0;
        }
        else
        {
          _endBoundary = i + 1;
        }
        // Clamping keeps the index inside the list when it holds fewer than N entries; the same
        // guard appears in the other two helpers.
        if (_endBoundary >= moduleiListItemData.Count)
        {
          _endBoundary = moduleiListItemData.Count - 1;
        }
        var yy = moduleiListItemData[_endBoundary];
        if (!yy.isUnLock)
        {
          yy.isUnLock = true;
        }
      }
    }

    //--相等个数的情况
    private void UpdateEqualMaxData(int _unlockCount)
    {
      var _endBoundary = 0;
      // For u = N, positions 2 to N-1 open as above, pass u-1 opens position 0 and pass u opens
      // position 1, so every book opens; with N = 5 the passes hit 2, 3, 4, 0 and 1.
      for (int i = 1; i <= _unlockCount; i++)
      {
        if (i == _unlockCount-1)
        {
          _endBoundary = 0;
        }
        else if (i == _unlockCount)
        {
          _endBoundary = 1;
        }
        else
        {
          _endBoundary = i + 1;
        }
        if (_endBoundary >= moduleiListItemData.Count)
        {
          _endBoundary = moduleiListItemData.Count - 1;
        }
        var yy = moduleiListItemData[_endBoundary];
        if (!yy.isUnLock)
        {
          yy.isUnLock = true;
        }
      }
    }

    //--大于的情况
    private void UpdateNoMaxData(int _unlockCount)
    {
      var _endBoundary = 0;
      // For u below N-1, pass i unlocks position i+1, so books 1 to u open; with N = 5 and u = 2,
      // positions 2 and 3 (books 1 and 2) open.
      for (int i = 1; i <= _unlockCount; i++)
      {
        if (i == 1)
        {
          _endBoundary = 2;
        }
        else
        {
          _endBoundary = i + 1;
        }
        if (_endBoundary >= moduleiListItemData.Count)
        {
          _endBoundary = moduleiListItemData.Count - 1;
        }
        var yy = moduleiListItemData[_endBoundary];
        if (!yy.isUnLock)
        {
          yy.isUnLock = true;
        }
      }
    }

    #endregion

    /// <summary>
    /// Reclaims the module lists, drops the table references, then walks each map over indices 0 up
    /// to its key count before setting the maps to null.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      Utils.Reclaim(ref moduleDataList, true, true);
      Utils.Reclaim(ref moduleiListItemData, true, true);

      mPicbookLessonModel = null;
      mProxyEnMissions = null;
      mPicbookModuleMainModel = null;
      mPicbookModuleCardModel = null;
      isNotFirstLoad = false;

      for (int i = 0; i < allPicbookModuleResDic?.Keys.Count; i++)
      {
        List<PicbookModuleData> _listData = allPicbookModuleResDic[i];
        Utils.Reclaim(ref _listData, true, true);
      }

      for (int i = 0; i < AllPicbookRes?.Keys.Count;i++)
      {
        List<PicbookData> _listData = AllPicbookRes[i];
        Utils.Reclaim(ref _listData, true, true);
      }

      for (int i = 0; i < picRes?.Keys.Count;i++)
      {
        List<string> _listData = picRes[i];
        Utils.Reclaim(ref _listData, true, true);
      }

      allPicbookModuleResDic = null;
      AllPicbookRes = null;
      picRes = null;
    }
  }
}
