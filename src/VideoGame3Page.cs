/*
 * A pop-up review page driven by int step notices. OnOpen subscribes the NextStep handler. Steps
 * 1–3 slide the word table up, load and reveal the first word set, then slide it away. Steps 4–6
 * switch to the second lists and reveal that set the same way. Step 6 closes the page once the
 * table has left. GetDic asks AllLettersData for review words of the mission's review group.
 * GetRes builds sprites from asset bundles. ShowWords assigns them to image slots by index and
 * starts the staggered pop-in coroutines.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 视频课2 第3 页
/// </summary>
public class VideoGame3Page : UIPage
{
    public Transform picParent;
    public GameObject picGo5;
    public GameObject picGo3;
    public AnimationCurve curve;
    public List<Image> picList;
    public List<Image> picNameList;

    public List<Image> picList2;
    public List<Image> picNameList2;

    /// <summary>
    /// Maps a bundle number to the word ids inside it; GetDic rebuilds it for each word set.
    /// </summary>
    public Dictionary<int, List<int>> wordDic;

    /// <summary>
    /// Filled by GetRes in dictionary order. ShowWords reads it by slot index, so it needs at least
    /// as many entries as picList and picNameList.
    /// </summary>
    private List<VideoGame3PageResItem> _resList;
    

    public override UIShowMode PanelShowMode
    {
        get
        {
            return UIShowMode.PopUp;
        }
    }
    protected override void Init()
    {
        base.Init();
        CloseAllPicShow();
        // A zero-duration tween parks the table below the screen at y -300 right away.
        picParent.DOLocalMoveY(-300, 0);
    }

    /// <summary>
    /// Zero-duration tweens hide every slot instantly: pictures shrink to nothing and drop to y
    /// -200, names only shrink.
    /// </summary>
    void CloseAllPicShow()
    {
        for (int i = 0; i < picList.Count; i++)
        {
            picList[i].transform.DOScale(Vector3.zero, 0);
            picList[i].transform.DOLocalMoveY(-200, 0);
        }
        for (int i = 0; i < picNameList.Count; i++)
        {
            picNameList[i].transform.DOScale(Vector3.zero, 0);
        }
    }

    private void TableInScreen()
    {
        picParent.DOLocalMoveY(0, 0.5f);
    }
    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        base.OnOpen(sender, arg);
        mNoticeMgr.Register(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
    }
    private void OnDestroy()
    {
        mNoticeMgr.Unregister(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
    }
    private void NextStep(ref INotice param)
    {
        Debug.Log("复习框消息收到");
        if (param is CommonValueNotice<int>)
        {
            CommonValueNotice<int> _notice = param as CommonValueNotice<int>;
            _step = _notice.Value;
            Debug.Log("复习框 STEP :" + _step);
            switch (_step)
            {
                case 1: //弹出6个单词
                    TableInScreen();
                    break;
                case 2: //6个单词出现
                    // The count goes to GetReviewList through GetDic.
                    GetRes(5);
                    ShowWords();
                    break;
                case 3: //收起6个单词
                    picParent.DOLocalMoveY(-300, 0.5f);
                    break;
                case 4://弹出4个单词
                    picGo3.SetActive(true);
                    picGo5.SetActive(false);
                    // The list fields now point at the second set, so CloseAllPicShow and
                    // ShowWords act on those slots from here on.
                    picList =picList2;
                    picNameList = picNameList2;
                    CloseAllPicShow();
                    TableInScreen();
                    break;
                case 5: //4个单词出现
                    GetRes(3);
                    ShowWords();
                    break;
                case 6: //收起4个单词
                    // The page closes only after the slide-out ends. Unsubscribing right away
                    // makes any later step notice have no effect.
                    picParent.DOLocalMoveY(-300, 0.5f).OnComplete(() =>
                    {
                        Close(null, null);
                    });
                    mNoticeMgr.Unregister(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
                    break;
                default:
                    break;
            }
        }
    }

    private void GetRes(int num)
    {
        GetDic(num);
        _resList = new List<VideoGame3PageResItem>();
        foreach (var item in wordDic)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                var str1 = "word_";
                var str2 = "ws_pic_w_";
                var str3 = "ws_name_";
                var _resItem = new VideoGame3PageResItem();

                // For key 3 and word id 12: bundle "word_3/word_3.ab", picture "ws_pic_w_12", name
                // "ws_name_12".
                str1 = str1 + item.Key + "/" + str1 + item.Key + ".ab";
                str2 = str2 + item.Value[i];
                _resItem.WordPic = GetSprite(str1, str2);

                str3 = str3 + item.Value[i];
                _resItem.WordNamePic = GetSprite(str1, str3);

                _resList.Add(_resItem);
            }
        }
    }

    /// <summary>
    /// Wraps the whole bundle texture in a new centred-pivot sprite; each call makes a fresh
    /// sprite.
    /// </summary>
    private Sprite GetSprite(string abName, string picName)
    {
        var tex = Singletons<AssetBundlesManager>.Instance.GetAsset<Texture2D>(abName, picName);
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }


    /// <summary>
    /// Copies each review-list entry by key. Dictionary.Add throws if a key repeats.
    /// </summary>
    private void GetDic(int num)
    {
        wordDic = new Dictionary<int, List<int>>();
        ProxyEnMissions missions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
        var reviewList = Singletons<AllLettersData>.Instance.GetReviewList(num, missions.ReviewGroupId, 2);
        for (int i = 0; i < reviewList.Size; i++)
        {
            int _index = reviewList.Keys[i];
            wordDic.Add(_index, reviewList[_index]);
        }
    }

    public void ShowWords()
    {
        Debug.Log("单词出现！");
        for (int i = 0; i < picList.Count; i++)
        {
            picList[i].sprite = _resList[i].WordPic;
            picList[i].SetNativeSize();
        }
        for (int i = 0; i < picNameList.Count; i++)
        {
            picNameList[i].sprite = _resList[i].WordNamePic;
            picNameList[i].SetNativeSize();
        }

        // Both coroutines run side by side: a picture every 0.3 s and a name every 0.4 s.
        StartCoroutine(ShowPic(0.3f));
        StartCoroutine(ShowNamePic(0.4f));
    }

    /// <summary>
    /// Grows each name to 1.1 over 0.3 s, waiting f seconds between names.
    /// </summary>
    IEnumerator ShowNamePic(float f)
    {
        int index = 0;
        var size = new Vector3(1.1f, 1.1f, 1);
        while (index < picNameList.Count)
        {
            picNameList[index].transform.DOScale(size, 0.3f); yield return new WaitForSeconds(f);
            index++;
        }
    }

    /// <summary>
    /// Raises each picture to y 50 and scales it to 0.4, with curve as the easing, then waits time
    /// seconds before the next.
    /// </summary>
    IEnumerator ShowPic(float time)
    {
        int index = 0;
        var size = new Vector3(0.4f, 0.4f, 1);
        while (index < picList.Count)
        {
            picList[index].transform.DOLocalMoveY(50, 0.3f).SetEase(curve);
            picList[index].transform.DOScale(size, 0.3f).SetEase(curve);
            index++;
            yield return new WaitForSeconds(time);
        }
    }

    public class VideoGame3PageResItem
    {
        public Sprite WordPic;
        public Sprite WordNamePic;
    }

    /// <summary>
    /// Last step value received through NextStep.
    /// </summary>
    private int _step;


}
