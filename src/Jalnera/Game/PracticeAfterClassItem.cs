/*
 * One letter's item in the after-class practice list. Init loads the letter image and its first
 * word icon from the letter's asset bundle; the buttons either open the homework page or start a
 * download. Progress shows on a fill bar in two stages: Update maps the page's nonzero
 * downloadProgress to 0–0.9. The refresh callback then sets 0.9 and saves to local storage, and
 * the local-save callback sets 1 and fades out the mask.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
public class PracticeAfterClassItem : MonoBehaviour
{
    public PracticeAfterClassPage practiceAfterClassPage { get; set; }

    public Image letterImg;
    public Image complete_Image;

    public Button download_button;
    public Button enterHomework_button;
    public Text download_Text;
    public Image downloadProgress;
    public Image downloadMask;
    public GameObject progressPlane;

    public bool isLoaded = false;
    //图标
    public Image iconImage;
    //字母id
    public string curWordId;

    private LetterData mCurLetterData;
    private string wordResPath;

    public bool isDownloading = false;
    private float progress = 0f;

    private void Start()
    {
        progressPlane.SetActive(false);
        download_button.onClick.AddListener(StartDownload);
        enterHomework_button.onClick.AddListener(OpenHomeworkPage);
    }

    public void Init(int wordId, PracticeAfterClassPage creater)
    {
        practiceAfterClassPage = creater;

        curWordId = wordId.ToString();
        // Bundle path built from the word id; it needs to be set before the sprites are loaded.
        wordResPath = "word_".Append(curWordId, "/word_", curWordId, ".ab");
        mCurLetterData = practiceAfterClassPage.mAllLettersData.GetLetterData(wordId);

        letterImg.sprite = GetSprite(wordResPath, "en_game_normal_uc_" + curWordId);
        letterImg.SetNativeSize();

        // Uses the first entry of wsIds, so the letter data must list at least one.
        iconImage.sprite = GetSprite(wordResPath, "ws_pic_w_" + mCurLetterData.wsIds[0]);
        iconImage.SetNativeSize();
    }

    private Sprite GetSprite(string abPath, string spriteName)
    {
        var tTexture2D = Singletons<AssetBundlesManager>.Instance.GetAsset<Texture2D>(abPath, spriteName);
        // Builds a sprite covering the whole texture with a centred pivot.
        return Sprite.Create(tTexture2D, new Rect(0f, 0f, tTexture2D.width, tTexture2D.height), new Vector2(0.5f, 0.5f));
    }

    void OpenHomeworkPage()
    {
        practiceAfterClassPage.OpenHomework(this, curWordId);
    }

    void StartDownload()
    {
        complete_Image.gameObject.SetActive(false);
        download_button.gameObject.SetActive(false);
        DownloadCurPractice();
    }

    public void DownloadCurPractice()
    {
        // Removing the listener stops the button from starting a second download.
        download_button.onClick.RemoveListener(StartDownload);
        isDownloading = true;
        download_Text.text = "下载中";
        progressPlane.SetActive(true);
        Progress = 0f;
        DownloadHomeworkPic();
    }


    void DownloadHomeworkPic()
    {
        practiceAfterClassPage.RefreshHomework(curWordId, DownLoadComplete);
    }

    void DownLoadComplete()
    {
        isLoaded = true;
        Progress = 0.9f;
        practiceAfterClassPage.DownloadCurPageToLocal(false, ToLocalComplete);
    }

    void ToLocalComplete()
    {
        downloadMask.DOFade(0, 0.3F).OnComplete(() =>
        {
            progressPlane.SetActive(false);
        });
        Progress = 1;
    }

    public float Progress
    {
        get
        {
            return progress;
        }
        set
        {
            progress = value;
            downloadProgress.fillAmount = progress;
        }
    }

    private void Update()
    {
        // isLoaded stops Update from overwriting the 0.9 and 1 set by the completion callbacks.
        if (practiceAfterClassPage != null && isDownloading && !isLoaded && practiceAfterClassPage.downloadProgress != 0)
        {
            Progress = practiceAfterClassPage.downloadProgress * 0.9f;
            Debug.Log(Progress);
        }
    }
}
}
