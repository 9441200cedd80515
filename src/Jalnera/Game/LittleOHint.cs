/*
 * Shows timed hints during a video game round: either a small helper that pops up with a random
 * line of text, or a series of element pictures on a themed blackboard. The first hint notice
 * after a reset loads that step's timing list from a config table and starts one timer per entry.
 * Each timer, and each later hint notice, runs the next hint. The theme picks which character,
 * text and blackboard are used, and the level picks between the hint table and the review table.
 * The shared step counter picks which picture appears, and the exit notice resets that counter and
 * hides whichever kind of hint is showing.
 */
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

namespace Jalnera.Game
{
    public class LittleOHint : MonoBehaviour
    {
        /// <summary>
        /// There is one character and one text per theme, and GetCurTheme copies the matching pair
        /// into curLittleO and curText.
        /// </summary>
        public SkeletonAnimation magic;
        public SkeletonAnimation farm;
        public SkeletonAnimation zoo;
        public SkeletonAnimation sea;
        public SkeletonGraphic hintChild;
        public Text magic_text;
        public Text farm_text;
        public Text zoo_text;
        public Text sea_text;

        public Image review_blackboard;
        public Image curElementImg;
        public CanvasGroup elementImgGroup;

        /// <summary>
        /// These per-theme blackboards are shown at the first picture step of levels other than 4;
        /// level 4 shows review_blackboard instead.
        /// </summary>
        public SkeletonGraphic magic_blackboard;
        public SkeletonGraphic farm_blackboard;
        public SkeletonGraphic zoo_blackboard;
        public SkeletonGraphic sea_blackboard;

        private Text curText;
        private SkeletonAnimation curLittleO;
        private SkeletonGraphic curBlackboard;

        private ProxyEnMissions mProxyEnMissions;
        private int curGameTheme;
        private string m_ABName;
        private string m_ABUrl;
        private string curEleName;
        private string wordTrue;
        private int curLevel;
        private string stepName;
        /// <summary>
        /// This is the index of the last text line shown; -1 means none yet, so the first random
        /// pick is never rejected as a repeat.
        /// </summary>
        private int preContentStrIndex = -1;

        /// <summary>
        /// Chooses the small helper with text over the blackboard pictures, and is set from each
        /// LittleOHintNotice.
        /// </summary>
        public bool isSmallO = false;
        /// <summary>
        /// True only for a step_end config with exactly four times; in that case the first picture
        /// step shows the two-image group instead of the single image.
        /// </summary>
        public bool isImgGroup = false;


        /// <summary>
        /// Used at level 4 only: the ws ids in display order, read from the ws_id_sort column,
        /// which SetSpr indexes with step - 2.
        /// </summary>
        private List<int> reviewWsList;


        private FramesTimer mFramesTimer;
        /// <summary>
        /// Each entry is a delay in seconds counted from the first hint notice, and each entry gets
        /// its own timer.
        /// </summary>
        private List<float> stepTimes;
        private int stepindex = 0;
        /// <summary>
        /// Whether hintChild is on screen, which decides between the entry animation and the look
        /// animation.
        /// </summary>
        private bool isShow = false;
        private float nextTime = 0;
        public List<string> allContentStr;
        /// <summary>
        /// Set once the text fade-out has started, so that overlapping timers fade it only once; it
        /// is cleared when new text is shown.
        /// </summary>
        private bool isHide = false;
        private float t = 0;
        /// <summary>
        /// Hint counter shared by notices and timers: 1 means the config is loaded and timers are
        /// running, and 2 and above select the picture to show.
        /// </summary>
        private int step = 0;
        private KeyValueList<int, string> wsList;
        private string curEleGroupName;

        void Start()
        {
            // Parks the helper off screen until its first hint.
            hintChild.transform.localPosition = new Vector3(-2000, 0, 0);

            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>();
            if (mProxyEnMissions != null)
            {
                curGameTheme = mProxyEnMissions.VideoGameTheme;
                // Only the first true word is used, and it names the bundle holding this word's
                // pictures; for example, word 12 gives word_12/word_12.ab.
                wordTrue = mProxyEnMissions.TrueWords[0];
                m_ABName = "word_" + wordTrue + ".ab";
                m_ABUrl = "word_" + wordTrue + "/" + m_ABName;
            }
            else
            {
                // Without the proxy the farm theme is used and no timing config can be loaded.
                curGameTheme = 3;
            }

            step = 0;

            // Both handlers are removed in OnDestroy with the same delegates.
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT, NextHintStep);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT_EXIT, HintExit);
        }

        /// <summary>
        /// A LittleOHintNotice sets isSmallO; a notice without one keeps the current value.
        /// </summary>
        private void HintExit(ref Framework.Interfaces.INotice param)
        {
            LittleOHintNotice littleOHintNotice = param as LittleOHintNotice;

            if (littleOHintNotice != null)
            {
                isSmallO = littleOHintNotice.isSmallO;
            }
            ResetHint();

            stepindex = 0;
            if (isSmallO)
            {
                Exit();
            }
            else
            {
                if (review_blackboard != null)
                {
                    review_blackboard.gameObject.SetActive(false);
                }
                if (curElementImg != null)
                {
                    // A duration of 0 hides the pictures at once instead of fading them.
                    curElementImg.DOFade(0, 0);
                }
                if (elementImgGroup != null)
                {
                    elementImgGroup.DOFade(0, 0);
                }
                if (curBlackboard != null)
                {
                    curBlackboard?.gameObject.SetActive(false);
                }
            }
        }

        private void NextHintStep(ref Framework.Interfaces.INotice param)
        {
            step++;
            if (step == 1)
            {
                // The first notice of a cycle must be a LittleOHintNotice, because its fields are
                // read without a null check.
                LittleOHintNotice littleOHintNotice = param as LittleOHintNotice;
                stepName = littleOHintNotice.stepName;
                isSmallO = littleOHintNotice.isSmallO;
                curLevel = littleOHintNotice.level;

                GetCurTheme();
                GetTimeConfig();

                if (stepTimes.Count > 0)
                {
                    GetStepTime();
                }
                else
                {
                    // With no times configured, step goes back to 0, so the next notice is again
                    // treated as the first.
                    step = 0;
                }
            }
            else
            {
                if (isSmallO)
                {
                    SmallHint();
                }
                else
                {
                    // step has already advanced for this notice, so the picture is set directly.
                    StartCoroutine(SetSpr());
                }
            }
        }

        /// <summary>
        /// Fills stepTimes for the current word and stepName from the hint table, or from the
        /// review table at level 4, where it also reads the ws order row. Without a proxy the list
        /// is empty, which makes NextHintStep reset step.
        /// </summary>
        private void GetTimeConfig()
        {
            if (mProxyEnMissions == null)
            {
                stepTimes = new List<float>();
                return;
            }
            if (curLevel != 4)
            {
                ModelConfigBase mModelConfig = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEOGAMA_HINT);
                if (mModelConfig != null)
                {
                    string timelist = "";
                    mModelConfig.GetValue(ref timelist, wordTrue, stepName);
                    stepTimes = GetTimeList(timelist);
                    if (stepName == "step_end" && stepTimes.Count == 4)
                    {
                        isImgGroup = true;
                    }
                    else
                    {
                        isImgGroup = false;
                    }
                }
            }
            else
            {
                ModelConfigBase mModelConfig = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEO_GAME_REVIEW);
                if (mModelConfig != null)
                {
                    reviewWsList = new List<int>();
                    string timelist = "";
                    mModelConfig.GetValue(ref timelist, wordTrue, stepName);
                    stepTimes = GetTimeList(timelist);
                    // The same string variable is reused for the ws order row after the times have
                    // been parsed from it.
                    mModelConfig.GetValue(ref timelist, wordTrue, "ws_id_sort");
                    string[] wslist = timelist.Split(';');
                    int wslenght = wslist.Length;
                    for (int i = 0; i < wslenght; i++)
                    {
                        if (int.TryParse(wslist[i], out int ws_id))
                        {
                            reviewWsList.Add(ws_id);
                        }
                    }
                    isImgGroup = false;
                }
            }
        }

        /// <summary>
        /// Splits a semicolon list and keeps only the entries that parse as floats, so blank or bad
        /// entries are dropped: "3;7.5;;x;12" gives 3, 7.5 and 12.
        /// </summary>
        private List<float> GetTimeList(string _timelist)
        {
            List<float> list = new List<float>();
            string[] dates = _timelist.Split(';');
            int num = dates.Length;
            for (int i = 0; i < num; i++)
            {
                if (float.TryParse(dates[i], out float time))
                {
                    list.Add(time);
                }
            }
            return list;
        }

        /// <summary>
        /// Starts every timer at once, so each value is a delay from this call rather than a gap
        /// after the previous timer; 3, 7.5 and 12 fire the action at 3 s, 7.5 s and 12 s. A null
        /// list starts nothing.
        /// </summary>
        public void StartTiming(List<float> timingList, Action action)
        {
            if (timingList == null)
            {
                return;
            }

            int num = timingList.Count;
            for (int i = 0; i < num; i++)
            {
                StartCoroutine(TimeingAction(timingList[i], action));
            }
        }

        /// <summary>
        /// For the small helper, the current text starts fading two seconds early, so with _t = 7.5
        /// the fade begins at 5.5 s and the action still runs at 7.5 s.
        /// </summary>
        private IEnumerator TimeingAction(float _t, Action action)
        {
            if (isSmallO)
            {
                yield return new WaitForSeconds(_t - 2);

                if (!isHide)
                {
                    isHide = true;
                    curText.DOFade(0, 0.5f);
                }

                yield return new WaitForSeconds(2);
            }
            else
            {
                yield return new WaitForSeconds(_t);
            }
            action?.Invoke();
        }

        private void GetStepTime()
        {
            if (isSmallO)
            {
                StartTiming(stepTimes, SmallHint);
            }
            else
            {
                StartTiming(stepTimes, LetterHint);
            }
        }

        //第1阶段中小o小声提示时的方法
        private void SmallHint()
        {
            // New text is set first; then the helper either enters the screen or, if it is already
            // shown, plays its look animation.
            SetTextContent();
            if (isShow)
            {
                Hint();
            }
            else
            {
                StartHint();
            }
        }

        //第2阶段夸张提示时的方法
        private void LetterHint()
        {
            // LetterHint advances step itself, as the timer callbacks do not pass through
            // NextHintStep.
            step++;
            StartCoroutine(SetSpr());
        }

        private void SetTextContent()
        {
            // Needs at least one entry. A pick equal to the previous one is drawn again by
            // recursion while more than one line exists, so no line appears twice in a row.
            int contentLength = allContentStr.Count;
            int num = UnityEngine.Random.Range(0, contentLength);
            if (num == preContentStrIndex && contentLength > 1)
            {
                SetTextContent();
            }
            else
            {
                isHide = false;
                curText.DOFade(1, 0.5f);
                curText.text = allContentStr[num];
                preContentStrIndex = num;
            }
        }

        private void HintUpdate(float obj)
        {
            // obj scales nextTime to a time point, and the text fades out once that point lies
            // between 1 and 3; for example, nextTime 10 and obj 0.25 give t = 2.5, which hides the
            // text.
            t = nextTime * obj;

            float t2 = Mathf.Abs(t - 2);
            if (t2 < 1)
            {
                if (!isHide)
                {
                    isHide = true;
                    curText.DOFade(0, 0.5f);
                }
            }
        }

        private void SendHintNotice()
        {
            // Sends the hint notice, which reaches NextHintStep, then schedules the timers again
            // while stepindex is below the number of times.
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT);

            if (stepindex < stepTimes.Count)
            {
                GetStepTime();
            }
        }

        public void GetCurTheme()
        {
            // 1 is magic, 2 is sea, 3 is farm and 4 is zoo; any other value keeps the previous
            // selection.
            switch (curGameTheme)
            {
                case 1:
                    curLittleO = magic;
                    curText = magic_text;
                    curBlackboard = magic_blackboard;
                    break;

                case 2:
                    curLittleO = sea;
                    curText = sea_text;
                    curBlackboard = sea_blackboard;
                    break;

                case 3:
                    curLittleO = farm;
                    curText = farm_text;
                    curBlackboard = farm_blackboard;
                    break;

                case 4:
                    curLittleO = zoo;
                    curText = zoo_text;
                    curBlackboard = zoo_blackboard;
                    break;
            }
        }

        public void StartHint()
        {
            // The entry animation plays once and hands over to the standing loop when it
            // completes.
            hintChild.AnimationState.SetAnimation(0, "chuxian", false).Complete += SetChildIdle;
            // The move into view is deferred through GameUpdater.CallLater rather than done here.
            Singletons<GameUpdater>.Instance.CallLater(ResetPos);
            isShow = true;

        }

        private void ResetPos(int obj)
        {
            hintChild.transform.localPosition = Vector3.zero;
        }

        public void Hint()
        {
            hintChild.AnimationState.SetAnimation(0, "kan", false).Complete += SetChildIdle; ;
        }

        /// <summary>
        /// Plays the leave animation and parks the helper off screen when it completes; without an
        /// animation state, the helper is parked at once.
        /// </summary>
        public void Exit()
        {
            if (hintChild != null)
            {
                if (hintChild.AnimationState != null)
                {
                    hintChild.AnimationState.SetAnimation(0, "xiaoshi", false).Complete += HintComplete;
                }
                else
                {
                    hintChild.transform.localPosition = new Vector3(-2000, 0, 0);
                    isShow = false;
                }
            }
        }

        /// <summary>
        /// Handles completion of the leave animation; setting isShow to false makes the next small
        /// hint replay the entry animation.
        /// </summary>
        private void HintComplete(TrackEntry trackEntry)
        {
            hintChild.AnimationState.Complete -= HintComplete;
            hintChild.transform.localPosition = new Vector3(-2000, 0, 0);
            isShow = false;
        }

        /// <summary>
        /// Returns the theme character to its looping idle after a one-shot animation.
        /// </summary>
        public void SetIdle(TrackEntry trackEntry)
        {
            curLittleO.AnimationState.Complete -= SetIdle;
            curLittleO.AnimationState.SetAnimation(0, "moshushi_daiji", true);
        }

        public void SetChildIdle(TrackEntry trackEntry)
        {
            hintChild.AnimationState.Complete -= SetChildIdle;
            hintChild.AnimationState.SetAnimation(0, "stand", true);
        }

        private IEnumerator SetSpr()
        {
            // Step 1 is the config step and shows no picture.
            if (step != 1)
            {
                // Each picture starts transparent and is faded in at the end.
                curElementImg.color = new Color(1, 1, 1, 0);
                if (step == 2)
                {
                    if (curLevel == 4)
                    {
                        review_blackboard.gameObject.SetActive(true);
                    }
                    else
                    {
                        curBlackboard.gameObject.SetActive(true);
                        curEleName = GetEleName(-1);
                        curEleGroupName = GetEleName(4);

                        // The group's images get the step-4 picture and the current step's
                        // picture, but only when GetComponentsInChildren finds exactly two Images,
                        // counting any Image on the group itself.
                        Image[] images = elementImgGroup.GetComponentsInChildren<Image>();
                        if (images != null && images.Length == 2)
                        {
                            images[0].sprite = GetSpr(curEleGroupName);
                            images[0].SetNativeSize();

                            images[1].sprite = GetSpr(curEleName);
                            images[1].SetNativeSize();
                        }
                    }
                }
                else
                {
                    // From step 3 on, the previous picture fades out over 0.3 s before its sprite
                    // is swapped.
                    curElementImg.DOFade(0, 0.3f);
                    elementImgGroup.DOFade(0, 0.3f);
                    yield return new WaitForSeconds(0.3f);
                }

                if (curLevel != 4)
                {
                    curEleName = GetEleName(-1);
                    curElementImg.sprite = GetSpr(curEleName);
                    curElementImg.SetNativeSize();
                }
                else
                {
                    // Level 4 reads the review list at step - 2, so step 2 shows its first entry;
                    // steps past the end change no sprite but still fade in.
                    if (step - 2 < reviewWsList.Count)
                    {
                        int ws_id = reviewWsList[step - 2];
                        int letterId;
                        string imgName;

                        // A ws id of 0 marks the next entry's letter, which is shown as its tinted
                        // videogame_up_ picture. With the list 0, 15, 22, step 2 shows
                        // videogame_up_ for the letter of 15, and step 3 shows ws_pic_w_15 from
                        // that letter's bundle.
                        if (ws_id == 0)
                        {
                            letterId = Singletons<AllLettersData>.Instance.GetLetterIdFromWs(reviewWsList[step - 1]);
                            imgName = "videogame_up_" + letterId;
                            curElementImg.color = new Color(0.5568628f, 0.28235295f, 0.5019608f, 1);
                        }
                        else
                        {
                            letterId = Singletons<AllLettersData>.Instance.GetLetterIdFromWs(ws_id);
                            imgName = "ws_pic_w_" + ws_id;
                        }
                        string ab = "word_" + letterId + "/word_" + letterId + ".ab";
                        curElementImg.sprite = GetSpr(ab, imgName);
                        curElementImg.SetNativeSize();
                    }
                }

                // The group replaces the single image only at step 2 of an image-group config.
                if (step == 2 && isImgGroup)
                {
                    elementImgGroup.DOFade(1, 0.5f).SetDelay(0.5f);
                }
                else
                {
                    curElementImg.DOFade(1, 0.3f).SetDelay(0.3f);
                }
            }
        }

        /// <summary>
        /// Looks up a picture in the current word's bundle.
        /// </summary>
        private Sprite GetSpr(string _name)
        {
            string url = _name;
            return GetSpr(m_ABUrl, url);
        }

        /// <summary>
        /// Wraps the whole texture in a new sprite with a centred pivot on every call.
        /// </summary>
        private Sprite GetSpr(string _ab, string _name)
        {
            string url = _name;
            Texture2D texture = Singletons<AssetBundlesManager>.Instance.GetAsset<Texture2D>(_ab, url);
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Maps a step to a picture name for the lesson type; index -1 means the current step. Type
        /// 1 shows up, then down, then the lesson ws picture, and an image-group config inserts an
        /// extra up picture at step 3. Type 2 shows up, then the first three ws keys twice, at
        /// steps 3-5 and again at 6-8. Unmatched steps give an empty string.
        /// </summary>
        private string GetEleName(int index = -1)
        {
            // wordTrue must parse as an int, and type 2 needs at least three ws entries for steps
            // 5 and 8; an empty list only raises an alert outside release builds.
            wsList = Singletons<AllLettersData>.Instance.GetWsNameListFormWord(int.Parse(wordTrue), true);
            if (wsList.Size == 0)
            {
                if (!Singletons<Services>.Instance.IsRelease)
                {
                    Framework.UI.UIUtils.OpenAlert("数据错误", "未找到单词列表元素");
                }
            }

            string result = string.Empty;
            var curStep = index == -1 ? step : index;

            switch (curStep)
            {
                case 2:
                    if (mProxyEnMissions.CurLessonType == 1)
                    {
                        result = "videogame_up_" + wordTrue;
                    }
                    else if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "videogame_up_" + wordTrue;
                    }
                    break;

                case 3:
                    if (mProxyEnMissions.CurLessonType == 1)
                    {
                        if (isImgGroup)
                        {
                            result = "videogame_up_" + wordTrue;
                        }
                        else
                        {
                            result = "videogame_down_" + wordTrue;
                        }
                    }
                    else if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "ws_pic_w_" + wsList.Keys[0].ToString();
                    }
                    break;

                case 4:
                    if (mProxyEnMissions.CurLessonType == 1)
                    {
                        if (isImgGroup)
                        {
                            result = "videogame_down_" + wordTrue;
                        }
                        else
                        {
                            result = "ws_pic_w_" + mProxyEnMissions.LetterLessonWsID;
                        }
                    }
                    else if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "ws_pic_w_" + wsList.Keys[1].ToString();
                    }
                    break;

                case 5:
                    if (mProxyEnMissions.CurLessonType == 1)
                    {
                        if (isImgGroup)
                        {
                            result = "ws_pic_w_" + mProxyEnMissions.LetterLessonWsID;
                        }
                    }
                    else if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "ws_pic_w_" + wsList.Keys[2].ToString();
                    }
                    break;
                case 6:
                    if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "ws_pic_w_" + wsList.Keys[0].ToString();
                    }
                    break;
                case 7:
                    if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "ws_pic_w_" + wsList.Keys[1].ToString();
                    }
                    break;
                case 8:
                    if (mProxyEnMissions.CurLessonType == 2)
                    {
                        result = "ws_pic_w_" + wsList.Keys[2].ToString();
                    }
                    break;
            }
            return result;
        }

        private void OnDestroy()
        {
            ResetHint();

            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT, NextHintStep);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT_EXIT, HintExit);
        }

        /// <summary>
        /// Clearing step makes the next hint notice start a new cycle, and clearing isShow makes
        /// the next small hint play the entry animation.
        /// </summary>
        private void ResetHint()
        {
            step = 0;
            isShow = false;
        }

        private void Update()
        {
            // Pressing N sends the hint notice and E sends the exit notice, through the same path
            // as notices from other code.
            if (Input.GetKeyDown(KeyCode.N))
            {
                Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT);
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT_EXIT);
            }
        }

    }
}
