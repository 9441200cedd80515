/*
 * Gathers the assets for a song's prelude from that song's asset bundle: word, animal and alphabet
 * sprites, the opening song clip, an alphabet sprite named from the song id, and a list of
 * background colours parsed from a JSON array. SongId must be set before GetAssets, because the
 * bundle name and some asset names are built from it. Sprites load through SetImageAsset, which
 * takes its asset name from mSubAssetName, so each call is preceded by setting that field.
 */
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using UnityEngine;

public class AdmirePrelusionConfig : MonoBehaviour
{
    #region 字段
    private int mSongId;
    /// <summary>
    /// Bundle and sub-asset names shared with SetImageAsset; GetAssets sets them before each load.
    /// </summary>
    private string mABurl = string.Empty;
    private string mSubAssetName = string.Empty;
    // 颜色顺序规则
    private int mColorSequentialRules;

    // 动物信息(背景图片)
    private Sprite mAnimalOne;
    private Sprite mAnimalTwo;
    private Sprite mAnimalThree;

    // 单词信息(拆成文字显示)
    private Sprite mWordOne;
    private Sprite mWordTwo;
    private Sprite mWordThree;

    // 第三阶段底色
    private Color mthreeBgOne;
    private Color mthreeBgTwo;
    private Color mthreeBgThree;

    // 第四阶段背景
    private Sprite mAlphabetOne;
    private Sprite mAlphabetTwo;
    private Sprite mAlphabetThree;

    // 第五阶段
    private Sprite mTwoAlphabet;
    private Sprite mTwoImage;

    /// <summary>
    /// Rebuilt on each GetAssets call and cleared first, so repeated calls do not append
    /// duplicates.
    /// </summary>
    private List<Color> mColorList = new List<Color>();

    // 背景音乐
    private AudioClip mOpeningSong;
    #endregion



    #region 方法
    public void GetAssets(JSONObject colorJson)
    {
        AssetBundlesManager assetBundlesManager = AssetBundlesManager.Instance;
        string mSongIdStr = mSongId.ToString();
        mABurl = "en_children_songs/song_".Append(mSongIdStr, ".ab");
        int leng = 0;

        // 单词信息(拆成文字显示)
        mSubAssetName = "word_1";
        SetImageAsset(ref mWordOne);

        mSubAssetName = "word_2";
        SetImageAsset(ref mWordTwo);

        mSubAssetName = "word_3";
        SetImageAsset(ref mWordThree);

        // 动物(背景图片)
        mSubAssetName = "image_1";
        SetImageAsset(ref mAnimalOne);

        mSubAssetName = "image_2";
        SetImageAsset(ref mAnimalTwo);

        mSubAssetName = "image_3";
        SetImageAsset(ref mAnimalThree);

        // 字母表底分
        mSubAssetName = "alphabet_1";
        SetImageAsset(ref mAlphabetOne);

        mSubAssetName = "alphabet_2";
        SetImageAsset(ref mAlphabetTwo);

        mSubAssetName = "alphabet_3";
        SetImageAsset(ref mAlphabetThree);

        // 底色
        leng = colorJson.Count;
        mColorList.Clear();
        for (int i = 0; i < leng; i++)
        {
            Color _color = new Color(colorJson[i][0].f / 255f, colorJson[i][1].f / 255f, colorJson[i][2].f / 255f);
            mColorList.Add(_color);
        }

        // 音乐
        string openingSong = "opening_song_".Append(mSongIdStr);
        mOpeningSong = assetBundlesManager.GetAsset<AudioClip>(mABurl, openingSong);

        mSubAssetName = "en_alphabet_".Append(mSongIdStr);
        SetImageAsset(ref mTwoAlphabet);
    }
    void SetImageAsset(ref Sprite target)
    {
        Sprite sprite = AssetBundlesManager.Instance.GetAsset<Sprite>(mABurl, mSubAssetName);
        // A missing asset leaves any sprite set by an earlier call in place instead of clearing
        // it.
        if (sprite != null) target = sprite;
    }
    #endregion
    #region Get Set
    /// <summary>
    /// Write-only; must be set before GetAssets.
    /// </summary>
    public int SongId { set => mSongId = value; }
    public int ColorSequentialRules { get => mColorSequentialRules; set => mColorSequentialRules=value; }
    public Color ThreeBgOne => mthreeBgOne;
    public Color ThreeBgTwo => mthreeBgTwo;
    public Color ThreeBgThree => mthreeBgThree;
    public Sprite AnimalOne => mAnimalOne;
    public Sprite AnimalTwo => mAnimalTwo;
    public Sprite AnimalThree => mAnimalThree;
    public Sprite WordOne => mWordOne;
    public Sprite WordTwo => mWordTwo;
    public Sprite WordThree => mWordThree;
    public Sprite AlphabetOne => mAlphabetOne;
    public Sprite AlphabetTwo => mAlphabetTwo;
    public Sprite AlphabetThree => mAlphabetThree;
    public List<Color> ColorList => mColorList;
    public AudioClip OpeningSong => mOpeningSong;
    public Sprite TwoImage => mTwoImage;
    public Sprite TwoAlphabet => mTwoAlphabet;
    #endregion
}
