/*
 * Drives a loading screen whose bar blends real load progress with a scripted series of content
 * panels. StartLoading resets state and starts the intro. SetProgress maps real progress onto the
 * first 85% of the bar, and each panel that finishes after loading is done adds a small extra
 * share. Enter tweens the bar to 1 over five seconds, and reaching 1 runs the completion callback
 * and EndLoading. EndLoading destroys the page, sends the loading-end notice and returns the time
 * since StartLoading.
 */
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

namespace Jalnera.Game
{
    public class LoadingPage : MonoBehaviour
    {
        public RectTransform progress;
        public List<VideoGameLoadingContent> loading_content_list;
        /// <summary>
        /// x and y are the bar's start and end x positions, not a 2D point.
        /// </summary>
        public Vector2 progressMoveValue = new Vector2(-687, 280);
        public Image startCheakText;
        public Image readyGoText;
        private float m_CurLoadingProgress;
        public float CurLoadingProgress
        {
            get => m_CurLoadingProgress;

            set
            {
                m_CurLoadingProgress = value;
                if (progress != null)
                {
                    // The bar's x moves linearly; with -687 and 280, a progress of 0.5 puts it at
                    // -687 + 0.5 × 967 = -203.5.
                    var value1 = m_CurLoadingProgress * totalValueMove;
                    progress.anchoredPosition = new Vector2(progressMoveValue.x + value1, 0);
                }

                if (m_CurLoadingProgress >= 1)
                {
                    // The callback runs before EndLoading because ResetData clears it.
                    loadingComplete?.Invoke();
                    EndLoading();
                }
            }
        }
        public string ProcessPercentage => (m_CurLoadingProgress * 100).ToString("F2") + "%";
        private bool isStartReady = false;
        public Image test;

        public SkeletonGraphic teacher = null;

        private IEnumerator StartShow()
        {
            contentIndex = 0;
            yield return new WaitForSeconds(1.5f);

            // Each panel calls NextContent when it finishes, which chains the panels one after
            // another.
            startCheakText.GetComponentInChildren<Text>().DOFade(0, 1f).OnComplete(ContentShow);
        }

        private int contentIndex = 0;
        private bool isStopContent = false;
        private void ContentShow()
        {
            loading_content_list[contentIndex].InitContent(NextContent);
        }

        private void NextContent()
        {
            if (!isStopContent)
            {
                if (contentIndex == loading_content_list.Count - 1)
                {
                    ReadyGo();
                }
                else
                {
                    if (isLoaded)
                    {
                        // Once loading is done, each panel adds 0.15 divided by the panel count,
                        // moving the bar past the 0.85 that real progress can reach.
                        CurLoadingProgress += 0.15f /loading_content_list.Count;
                    }
                    contentIndex++;
                    ContentShow();
                }
            }
            else
            {
                Enter();
            }
        }

        private void ReadyGo()
        {
            isStartReady = true;
            // 0.85 is where real progress tops out, so reaching it means loading is done;
            // otherwise, while loading continues, the panels loop from the first one.
            if (m_CurLoadingProgress >= 0.85f)
            {
                Enter();
            }
            else
            {
                if (!isLoaded)
                {
                    contentIndex = 0;
                    ContentShow();
                }
            }
        }
        private float totalValueMove;
        private void Enter()
        {
            isStopContent = true;
            // Tweening through the property moves the bar every frame and ends the loading when
            // the value reaches 1.
            DOTween.To(()=> { return CurLoadingProgress; }, x=> {CurLoadingProgress = x; }, 1, 5).SetEase(Ease.Linear);

            readyGoText.GetComponentInChildren<Text>().DOFade(1, 1f);
        }

        private UnityAction loadingComplete;
        public void StartLoading(UnityAction _loadingComplete)
        {
            ResetData();
            totalValueMove = progressMoveValue.y - progressMoveValue.x;
            loadingComplete = _loadingComplete;
            gameObject.SetActive(true);
            StartCoroutine(StartShow());
            isStartTimer = true;
        }

        public float EndLoading()
        {
            ResetData();
            Destroy(gameObject);
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_LOADING_END, false);
            // ResetData stops the timer, but t is cleared only in the next Update, so the elapsed
            // loading time is still returned here.
            return t;
        }

        private bool isLoaded = false;
        private float trueLoadProgress = 0;
        public void SetProgress(int total, int cur)
        {
            // Real progress fills 85% of the bar; for example, 10 of 20 gives 0.5 and a bar value
            // of 0.425.
            trueLoadProgress = (float)cur / total;
            CurLoadingProgress = trueLoadProgress * 0.85f;

            if (Mathf.Abs(trueLoadProgress - 1) < 0.001f)
            {
                isLoaded = true;

                if (isStartReady)
                {
                    // If the last panel has already been reached, the next panel that finishes
                    // calls Enter.
                    isStopContent = true;
                }
            }
        }

        private void ResetData()
        {
            loadingComplete = null;
            CurLoadingProgress = 0;
            trueLoadProgress = 0;
            isStartReady = false;
            isLoaded = false;
            isStartTimer = false;
            isStopContent = false;
        }


        private float t = 0;
        public bool  isStartTimer = false;
        void Update()
        {
            if (isStartTimer)
            {
                // Accumulates time only between StartLoading and ResetData.
                t += Time.deltaTime;
            }
            else
            {
                t = 0;
            }
        }
    }
}
