/*
 * Shows song lyrics one line at a time, with a mask that reveals the sung part and a waiting
 * spinner. Init asks through IOCManager for the lyrics config name, loads that JSON from the song
 * config bundle and parses each entry into LyricsInfo; with no name, mJsonIsNul makes StartPlay do
 * nothing. On the ReadShowPlayer notice, StartPlay queues one LyricsQueueItem per line and commits
 * the queue. Before each item commits, the line's text is set and the mask and spinner move to its
 * left edge.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
public class LyricsSubtitle : MonoBehaviour
{
    #region Field  
    List<LyricsInfo> LyricsList = new List<LyricsInfo>();
    /// <summary>
    /// 进度条
    /// </summary>
    [SerializeField] private Text m_CurWordText;
    /// <summary>
    /// 文本[遮罩]
    /// </summary>
    [SerializeField] private Text m_MaskText;
    /// <summary>
    /// 歌词进度遮罩
    /// </summary>
    [SerializeField] private RectTransform m_MaskTranform;
    /// <summary>
    /// 歌词字体
    /// </summary>
    [SerializeField] private RectTransform m_CurWord;
    /// <summary>
    /// 等待圈spine
    /// </summary>
    [SerializeField] private Spine.Unity.SkeletonGraphic m_WaitAni;
    public int i = 0;
    public float mMaskDeviationX=20;
    public float mWaitSpineDeviationX=90;
    public static LyricsSubtitle instance;

    private int mBasisWidth = 1626;
    private float mSizeNum;

    string mLyricsConfName;
    bool mJsonIsNul = false;
    #endregion

    #region Method
    private void Start()
    {
        IOCManager.AddNotices(StartPlay);
        m_WaitAni.gameObject.SetActive(false);
    }
    public void Purge()
    {
        // Pairs with the registration in Start; call it before this object goes away so the notice
        // stops reaching StartPlay.
        IOCManager.RemoveNotices(NoticeName.ReadShowPlayer, StartPlay);
    }
    public void Init()
    {
        mLyricsConfName = IOCManager.Emit<string>("GetLyricsConfigName", mLyricsConfName, "GetStringNotice");
        // A null or empty name means this song has no lyrics; StartPlay then returns at once.
        if (string.IsNullOrEmpty(mLyricsConfName))
        {
            mJsonIsNul = true;
            return;
        }
        mJsonIsNul = false;
        JSONObject json = AssetBundlesManager.Instance.GetConfig("en_child_song_config/en_child_song_config.ab", mLyricsConfName + ".json");
        Init(ref json);
    }
    // 初始化
    private void Init(ref JSONObject json)
    {
        // Example: a 1920-wide UI root gives 1920 / 1626 ≈ 1.18, which is applied to both texts
        // and used in the mask offset.
        mSizeNum = (UIManager.Instance.UIRootTransform as RectTransform).sizeDelta.x / mBasisWidth;
        m_MaskText.transform.localScale = Vector3.one * mSizeNum;
        m_CurWordText.transform.localScale = Vector3.one * mSizeNum;
        int len = json.list.Count;
        LyricsList.Clear();
        for (int i = 0; i < len; i++)
        {
            LyricsInfo lyricsInfo = JsonUtility.FromJson<LyricsInfo>(json[i].ToString());
            LyricsList.Add(lyricsInfo);
        }
    }
    /// <summary>
    ///  开始播放
    ///  当前歌词的结束时间正好是下一个歌词的开始，如果出现相同时间的情况，循环次序会出问题
    /// </summary>  
    [RegisterNotification(NoticeName.ReadShowPlayer)]
    private void StartPlay(ref INotice param)
    {
        if (mJsonIsNul) return;
        int lenLyricsList = LyricsList.Count;
        LyricsInfo lyricsInfo;
        LyricsQueueItem lyricsQueueItem;
        QueueExecuter queueExecuter = new QueueExecuter(true);
        for (int i = 0; i < lenLyricsList; i++)
        {
            lyricsInfo = LyricsList[i];
            // Every item gets the same mask, word and spinner references, so all lines share and
            // overwrite one set of UI objects.
            lyricsQueueItem = new LyricsQueueItem(ref m_MaskTranform, ref m_CurWord, ref m_WaitAni, lyricsInfo);
            lyricsQueueItem.OnBeforeCommit += this.OnBeforeLyricsItemCommit;
            queueExecuter.Add(lyricsQueueItem);
        }
        queueExecuter.Commit();
    }
    private void OnBeforeLyricsItemCommit(string curLyrics)
    {
        // The text is set first so the word is resized before the mask position is taken from its
        // width.
        SetLyricsText(ref curLyrics);
        ChangeMaskTransform();
        ChangeWaitAniTransform();
    }
    private void ChangeMaskTransform()
    {
        // The mask width is reset to zero and its left edge is placed at the word's scaled left
        // edge minus mMaskDeviationX. A 400-wide word at scale 1 gives x = -200 - 20 = -220.
        m_MaskTranform.sizeDelta = new Vector2(0, m_MaskTranform.sizeDelta.y);
        m_MaskTranform.localPosition = new Vector2(-m_CurWord.sizeDelta.x / 2 * mSizeNum - mMaskDeviationX, m_MaskTranform.localPosition.y);
    }
    private void ChangeWaitAniTransform()
    {
        // The spinner sits mWaitSpineDeviationX to the right of the mask; with the example above,
        // -220 + 90 = -130.
        m_WaitAni.transform.localPosition = new Vector2(m_MaskTranform.localPosition.x + mWaitSpineDeviationX, m_WaitAni.transform.localPosition.y);
    }
    private void SetLyricsText(ref string lyrics)
    {
        m_CurWordText.text = lyrics;
        m_MaskText.text = lyrics;
        // SetLayoutHorizontal resizes the text now rather than at the next layout pass.
        m_CurWordText.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }
    /// <summary>
    /// 读取json文件
    /// </summary>
    /// <returns></returns>
    private JSONObject Readjson()
    {
        string str = System.IO.File.OpenText(UnityEngine.Application.dataPath + "/AB_Res/datas/en_child_song_config/2ztest.json").ReadToEnd();// 获取参数表数据
        JSONObject tempObj = new JSONObject(str, -2, false, false);
        return tempObj;
    }

    /// <summary>
    /// 测试使用
    /// 歌词转圈结束就开始显示。
    /// </summary>
    /// <param name="duration">转圈时间决定显示时间</param>
    void StartRuning(float duration)
    {
        // Grows the mask linearly to the word's full width over duration, revealing the whole
        // line.
        m_MaskTranform.DOSizeDelta(new Vector2(m_CurWord.sizeDelta.x, m_MaskTranform.sizeDelta.y), duration).SetEase(Ease.Linear);
    }

    #endregion
}
/// <summary>
/// 歌词明细信息
/// </summary>
public class LyricsInfo
{
    /// <summary>
    /// 动画类型0、1（无动画、打拍子）
    /// </summary>
    public int effectType;
    /// <summary>
    /// Filled by JsonUtility.FromJson, which matches JSON keys to these public field names exactly.
    /// </summary>
    public float Duration;
    public float Delay;
    /// <summary>
    /// 歌词（显示文字）
    /// </summary>
    public string CurLyrics;
}
