/*
 * Runs the after-class practice page. It builds one item per letter, drives a download-all button
 * that toggles between pause and continue, and shows the homework papers for a chosen word.
 * RefreshHomework starts an asset-bundle loader, and HomeworkLoaded pulls four paper textures out
 * of that bundle into allPaperList and onto four images. DownloadCurPageToLocal first secures
 * storage permission, then saves those same textures to the phone album. A half-transparent mask
 * covers the page during loading and saving and is faded away afterwards.
 */
using DG.Tweening;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class PracticeAfterClassPage : UIPage
    {
        public Button back_Button;
        public Button allDownload_Button;
        public Text allDownload_Text;
        public Image allDownload_Mask;
        public RectTransform content;
        /// <summary>
        /// Size of practiceAfterClassItems. It bounds AllDownload's loop and is the denominator of
        /// DownloadProgress.
        /// </summary>
        private int totalCount = 0;
        private int letterCount = 0;
        private List<PracticeAfterClassItem> practiceAfterClassItems = new List<PracticeAfterClassItem>();
        public PracticeAfterClassItem paciPrefab;
        public AllLettersData mAllLettersData;
        public RectTransform homework;
        public Image homeworkMask;
        public Button downloadCurPage_button;
        public Image homework_paper_1;
        public Image homework_paper_2;
        public Image homework_paper_3;
        public Image homework_paper_4;
        /// <summary>
        /// True while the homework panel is shown. Back uses it to close the panel instead of the
        /// page.
        /// </summary>
        private bool isOpenHomework = false;
        /// <summary>
        /// Toggled by Pause and Continue. AllDownloadPause reads it to decide which of the two to
        /// call.
        /// </summary>
        public bool isDownloading = false;
        /// <summary>
        /// Count of finished items in the download sequence, and also the index of the next item to
        /// enable.
        /// </summary>
        private int curProgress = 0;
        /// <summary>
        /// Item whose homework panel is open. Its complete_Image is hidden once the papers are
        /// saved.
        /// </summary>
        private PracticeAfterClassItem curItem = null;
        private string curWordId;
        private string homeworkAbPath;
        private string wordHomeworkAbPath;
        /// <summary>
        /// Callback handed to RefreshHomework and invoked from HomeworkLoaded after the papers are
        /// in place.
        /// </summary>
        private Action homeworkDownloaded = null;
        private SimpleLoader homeworkLoader;

        /// <summary>
        /// Per-frame copy of the homework loader's progress, set to 1 once loading ends. This is
        /// separate from the DownloadProgress property, which drives the mask fill.
        /// </summary>
        public float downloadProgress = 0;
        private bool isStartLoad = false;
        /// <summary>
        /// Textures of the most recently loaded homework. DownloadPicToLocal saves them.
        /// </summary>
        private List<Texture2D> allPaperList;
        protected override void Init()
        {
            base.Init();
            mAllLettersData = Singletons<AllLettersData>.Instance;
            if (!mAllLettersData.IsInit)
            {
                mAllLettersData.Init();
            }
            letterCount = UnityEngine.Random.Range(0, 27);
            // The item count is taken from the letter data, so CreateItem makes one item per
            // letter entry.
            letterCount = mAllLettersData.AllLetterData.Count;
        }
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Items are created on the first open only; later opens reuse them.
            if (practiceAfterClassItems.Count == 0)
            {
                CreateItem();
            }

            // Listeners are added on every open and removed in OnClose, so each open/close pair
            // leaves one listener per button.
            back_Button.onClick.AddListener(Back);
            allDownload_Button.onClick.AddListener(AllDownload);
            // OnClose clears this listener too, so the lambda is added once per open.
            downloadCurPage_button.onClick.AddListener(() =>
            {
                DownloadCurPageToLocal(true);
            });
        }
        /// <summary>
        /// Instantiates each item under content and gives it its letter id and this page.
        /// totalCount then matches the list.
        /// </summary>
        void CreateItem()
        {
            for (int i = 0; i < letterCount; i++)
            {
                PracticeAfterClassItem item = Instantiate(paciPrefab, content);
                item.Init(mAllLettersData.AllLetterData[i].letterId, this);
                practiceAfterClassItems.Add(item);
            }
            totalCount = practiceAfterClassItems.Count;
        }
        /// <summary>
        /// 获取作业纸
        /// </summary>
        void GetAllPractice()
        {
            // childCount only bounds the scan. Children without a PracticeAfterClassItem, or
            // already loaded, are skipped. Matches are appended to the existing list rather than
            // replacing it, and totalCount is then reset to the list size.
            totalCount = content.childCount;
            for (int i = 0; i < totalCount; i++)
            {
                PracticeAfterClassItem practiceAfterClass = content.GetChild(i).GetComponent<PracticeAfterClassItem>();
                if (practiceAfterClass != null)
                {
                    if (!practiceAfterClass.isLoaded)
                    {
                        practiceAfterClass.practiceAfterClassPage = this;
                        practiceAfterClassItems.Add(practiceAfterClass);
                    }
                }
            }
            totalCount = practiceAfterClassItems.Count;
        }
        void AllDownload()
        {
            // Swaps the listener so the next click on this button goes to AllDownloadPause
            // instead.
            allDownload_Button.onClick.RemoveListener(AllDownload);
            allDownload_Button.onClick.AddListener(AllDownloadPause);
            if (totalCount > 0)
            {
                for (int i = 0; i < totalCount; i++)
                {
                    if (i == 0)
                    {
                        if (!practiceAfterClassItems[i].isLoaded)
                        {
                        }
                    }
                    else
                    {
                        // An item is marked waiting only if it is neither loaded nor
                        // downloading. Index 0 is skipped and keeps its button live.
                        if (!practiceAfterClassItems[i].isLoaded && !practiceAfterClassItems[i].isDownloading)
                        {
                            practiceAfterClassItems[i].download_Text.text = "等候下载";
                            practiceAfterClassItems[i].download_button.interactable = false;
                        }
                    }
                }
                // With isDownloading now true, the first click through AllDownloadPause pauses.
                allDownload_Text.text = "下载中";
                isDownloading = true;
            }
            else // 没有可下载的作业纸
            {
                // An empty list is treated as finished at once.
                allDownload_Button.interactable = false;
                allDownload_Text.text = "下载完成";
            }
        }
        /// <summary>
        /// Toggles on the current flag: downloading leads to Pause, otherwise to Continue.
        /// </summary>
        public void AllDownloadPause()
        {
            if (isDownloading)
            {
                Pause();
            }
            else
            {
                Continue();
            }
        }
        /// <summary>
        /// Pause and Continue change only the flag and the button label here.
        /// </summary>
        public void Pause()
        {
            Debug.Log("暂停下载");
            isDownloading = false;
            allDownload_Text.text = "暂停";
        }
        public void Continue()
        {
            Debug.Log("继续下载");
            isDownloading = true;
            allDownload_Text.text = "下载中";
        }
        /// <summary>
        /// Advances the sequence by one and updates the mask fill. At the end it disables the
        /// button. Otherwise it skips already-loaded items by recursing and enables the first item
        /// that is not loaded.
        /// </summary>
        private void DownloadComplaete()
        {
            curProgress++;

            // Example: with totalCount 4, the second completion makes curProgress 2 and the fill
            // 0.5. If item 2 is already loaded, the recursion moves to 3 (fill 0.75) and enables
            // item 3's button.
            DownloadProgress = (float)curProgress / (float)totalCount;

            if (curProgress == totalCount)
            {
                allDownload_Button.interactable = false;
                allDownload_Text.text = "下载完成";
            }
            else
            {
                if (practiceAfterClassItems[curProgress].isLoaded)
                {
                    DownloadComplaete(); // 下载完成
                    return;
                }
                practiceAfterClassItems[curProgress].download_button.interactable = true;
            }
        }
        /// <summary>
        /// Shows the mask (fading to 0.6 over 0.1 s) and the panel, then starts loading this word's
        /// papers with no completion callback.
        /// </summary>
        public void OpenHomework(PracticeAfterClassItem sender, string wordId)
        {
            curItem = sender;
            curWordId = wordId;
            homeworkMask.DOFade(0.6f, 0.1f);
            homeworkMask.gameObject.SetActive(true);
            homework.gameObject.SetActive(true);
            RefreshHomework(curWordId, null);
            isOpenHomework = true;
        }
        public void DownloadCurPageToLocal(bool isPopHint, Action toLocal = null)
        {
            // Without storage permission it is requested first, and saving begins only once the
            // answer has granted it; a denial saves nothing.
            INativeSDK nativeSDK = Singletons<SDKManager>.Instance.GetSDK<INativeSDK>();

            // If no native SDK is registered, the permission check is skipped and saving goes
            // ahead.
            if (nativeSDK != null)
            {
                if (!nativeSDK.HasPermisison(PermissionRequestCode.READ_EXTERNAL_STORAGE))
                {
                    nativeSDK.RequestPermission(result =>
                    {
                        if (nativeSDK.HasPermisison(PermissionRequestCode.READ_EXTERNAL_STORAGE))
                        {
                            // Re-entering with the same arguments runs the permission check again,
                            // now satisfied, and so reaches the save.
                            DownloadCurPageToLocal(isPopHint, toLocal);
                        }
                    }, PermissionRequestCode.READ_EXTERNAL_STORAGE);
                    return;
                }
            }

            // The mask covers the page while saving. SaveComplete, reached through the message
            // box, fades it out again.
            homeworkMask.DOFade(0.6f, 0.1f);
            homeworkMask.gameObject.SetActive(true);
            StartCoroutine(DownloadPicToLocal(isPopHint, toLocal));
        }
        /// <summary>
        /// Saves each loaded texture to the album, pausing 0.5 s between saves. With no papers
        /// loaded it does nothing, and toLocal is not called.
        /// </summary>
        IEnumerator DownloadPicToLocal(bool isPopHint, Action toLocal)
        {
            if(allPaperList != null && allPaperList.Count > 0)
            {
                for (int i = 0; i < allPaperList.Count; i++)
                {
                    Debug.Log("图片下载到本地:" + allPaperList[i].name);
                    Singletons<SaveImg>.Instance.SaveImgToPhotos(allPaperList[i]);
                    yield return new WaitForSeconds(0.5f);
                }
                if (isPopHint)
                {
                    // The message box's callback is SaveComplete, which fades the mask out.
                    UIUtils.OpenMessageBox(this, "作业纸", "作业纸已保存到手机相册", SaveComplete);
                }
                else
                {
                    Debug.Log("作业纸已保存到手机相册");
                }
                if (curItem != null)
                {
                    // Hides the item's complete image once its papers are saved.
                    curItem.complete_Image.gameObject.SetActive(false);
                }
                if(toLocal != null)
                {
                    toLocal();
                }
            }
        }
        void SaveComplete()
        {
            Debug.Log("作业纸已保存到手机相册");
            homeworkMask.DOFade(0, 0.3f).OnComplete(() =>
            {
                homeworkMask.gameObject.SetActive(false);
            });
        }
        /// <summary>
        /// Starts loading one word's homework bundle. The four images are cleared first so the
        /// previous word's pages are not shown while loading.
        /// </summary>
        public void RefreshHomework(string wordId, Action downloadComplete)
        {
            homework_paper_1.sprite = null;
            homework_paper_2.sprite = null;
            homework_paper_3.sprite = null;
            homework_paper_4.sprite = null;
            homeworkDownloaded = downloadComplete;
            curWordId = wordId;
            // For wordId "12", the bundle name is "homework_paper_12.ab" and the path is
            // "homework_paper/homework_paper_12.ab".
            wordHomeworkAbPath = "homework_paper_" + curWordId + ".ab";
            homeworkAbPath = "homework_paper/" + wordHomeworkAbPath;
            // A new loader is created on every call. HomeworkLoaded is subscribed to it, and
            // isStartLoad lets Update poll its progress.
            homeworkLoader = new SimpleLoader {
                IsAutoRelease = true
            };
            homeworkLoader.OnLoaded += HomeworkLoaded;
            homeworkLoader.AddABUpdate(homeworkAbPath, wordHomeworkAbPath);
            isStartLoad = true;
        }

        /// <summary>
        /// Called by the loader when the bundle is ready. It unsubscribes itself, so a loader fires
        /// this handler once.
        /// </summary>
        void HomeworkLoaded(SimpleLoader obj)
        {
            obj.OnLoaded -= HomeworkLoaded;
            isStartLoad = false;
            if (allPaperList != null)
            {
                allPaperList.Clear();
            }
            else
            {
                allPaperList = new List<Texture2D>();
            }
            // Asset names follow the pattern "homework_paper_<n>_<wordId>" for pages 1 to 4, read
            // from the current curWordId.
            allPaperList.Add(GetTexture(homeworkAbPath, "homework_paper_1_" + curWordId));
            allPaperList.Add(GetTexture(homeworkAbPath, "homework_paper_2_" + curWordId));
            allPaperList.Add(GetTexture(homeworkAbPath, "homework_paper_3_" + curWordId));
            allPaperList.Add(GetTexture(homeworkAbPath, "homework_paper_4_" + curWordId));
            // GetSprite fetches the same textures again and wraps each in a sprite.
            homework_paper_1.sprite = GetSprite(homeworkAbPath, "homework_paper_1_" + curWordId);
            homework_paper_2.sprite = GetSprite(homeworkAbPath, "homework_paper_2_" + curWordId);
            homework_paper_3.sprite = GetSprite(homeworkAbPath, "homework_paper_3_" + curWordId);
            homework_paper_4.sprite = GetSprite(homeworkAbPath, "homework_paper_4_" + curWordId);
            // Runs the caller's callback only after allPaperList and the images are filled.
            if (homeworkDownloaded != null)
            {
                homeworkDownloaded();
            }
            downloadProgress = 1;
            // The mask fades to 0 over 0.3 s and is deactivated when the fade completes.
            homeworkMask.DOFade(0, 0.3f).OnComplete(() =>
            {
                homeworkMask.gameObject.SetActive(false);
            });

        }
        /// <summary>
        /// Back first closes an open homework panel and only closes the page when no panel is open.
        /// </summary>
        void Back()
        {
            if (isOpenHomework)
            {
                isOpenHomework = false;
                homework.gameObject.SetActive(false);
            }
            else
            {
                Close();
            }
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            back_Button.onClick.RemoveAllListeners();
            // Removing all listeners also drops AllDownloadPause, so the next open starts again
            // with AllDownload.
            allDownload_Button.onClick.RemoveAllListeners();
            downloadCurPage_button.onClick.RemoveAllListeners();
        }
        Sprite GetSprite(string abPath, string spriteName)
        {
            Texture2D texture2D = GetTexture(abPath, spriteName);
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite sprited = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            return sprited;
        }

        Texture2D GetTexture(string abPath, string spriteName)
        {
            Texture2D texture2D = Singletons<AssetBundlesManager>.Instance.GetAsset<Texture2D>(abPath, spriteName);
            return texture2D;
        }

        private float mDownloadProgress = 0;
        /// <summary>
        /// The setter mirrors the value, from 0 to 1, into the fill amount of allDownload_Mask when
        /// a mask is assigned.
        /// </summary>
        public float DownloadProgress
        {
            get { return mDownloadProgress; }
            set
            {
                mDownloadProgress = value;
                if (allDownload_Mask != null)
                {
                    allDownload_Mask.fillAmount = mDownloadProgress;
                }
            }
        }
        /// <summary>
        /// Polls the loader each frame while a homework load is running.
        /// </summary>
        private void Update()
        {
            if (isStartLoad)
            {
                if (homeworkLoader != null)
                {
                    downloadProgress = homeworkLoader.DownloadProgress;
                }
            }
        }
    }
}
