/*
 * Runs a review lesson as a chain of videos, callbacks and notices. It first reads four display
 * delays for the current word from the review table. Depending on the current game sort, it then
 * plays an introduction, starts the embedded games directly, or skips straight to the game-end
 * video. Each embedded game reports back through OnGameCurtainEnd, and once wordIndex reaches 2
 * the flow shows the game-end video and runs two quiz rounds over ids from AllLettersData. Round
 * one plays a word video per id and round two a ws video per wsIdList entry; both share wordIndex,
 * errorNum, isTimeOut and a 10-second timer. Timed notices 1 to 6 on NOTICE_VIDEO_GAME_NEXT cue
 * the hint box, and VideoGameEnd closes the module.
 */
using Jalnera.Framework.Tools;
using DG.Tweening;
using System.Collections;
using Jalnera.Game;
using System.Collections.Generic;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;

namespace Jalnera.Game
{
    public class VideoGameFlowReview : VideoGameFlow
    {
        /// <summary>
        /// Gates InstanceVideoGame. It is set true when the introduction opens and cleared only on
        /// the sort-3 path, where InstanceVideoGame is called but must not create the game.
        /// </summary>
        private bool isInstance = false;

        private ModelConfigBase reviewConfig;
        /// <summary>
        /// Delays in seconds, read once per lesson in StartVideoLession. The _5 pair times notices
        /// 1 to 3 during the introduction and the _3 pair times notices 4 to 6 during the game-end
        /// video.
        /// </summary>
        private float wsShowTime_5 = 0f;
        private float wsHideTime_5 = 0f;

        private float wsShowTime_3 = 0f;
        private float wsHideTime_3 = 0f;

        /// <summary>
        /// When true, StartVideoGame calls UnLoadPerRes(1) before starting. It is set only when
        /// OnGameFinish ends the embedded games, so the sort-3 path leaves it false.
        /// </summary>
        private bool isUnLoadRes = false;

        /// <summary>
        /// The game sort read in TeacherIntroduce. VideoStart also checks it, so the hint notices
        /// are scheduled only for sort 1.
        /// </summary>
        private int curIndex = 0;
        /// <summary>
        /// Keys are the ids asked in round one; the flattened values become wsIdList for round two.
        /// </summary>
        private KeyValueList<int, List<int>> reviewList;

        private List<int> curReviewIds;
        /// <summary>
        /// Wrong answers in the current round; zero at round end earns AddStar(true).
        /// </summary>
        private int errorNum = 0;

        /// <summary>
        /// Set by a timeout and cleared at each new word, so a result handler can tell a simulated
        /// false from a real wrong click.
        /// </summary>
        private bool isTimeOut = false;

        /// <summary>
        /// Held in a field so the 4-second close timer started in VideoGameEnd stays referenced
        /// while it runs.
        /// </summary>
        private FramesTimer closeTimer;

        public override void VideoGameFlowStart(string currentWord, int videoGameReadyID, bool _isExperience = false)
        {
            base.VideoGameFlowStart(currentWord, videoGameReadyID, _isExperience);
        }

        protected override void StartVideoLession()
        {
            base.StartVideoLession();
            // Reused by ref for all four reads; each read overwrites it before float.Parse, which
            // throws if the table value is not a number.
            var value = "";
            //初始化表值
            reviewConfig = mProxyEnMissions.GetTabelModel(Consts.TABLE_VIDEO_GAME_REVIEW);
            reviewConfig.GetValue(ref value, curWordId,  "ws_five_show_time");
            wsShowTime_5 = float.Parse(value);

            reviewConfig.GetValue(ref value, curWordId, "ws_five_hide_time");
            wsHideTime_5 = float.Parse(value);

            //初始化表值
            reviewConfig.GetValue(ref value,  curWordId,  "ws_three_show_time");
            wsShowTime_3 = float.Parse(value);

            reviewConfig.GetValue(ref value, curWordId, "ws_three_hide_time");
            wsHideTime_3 = float.Parse(value);

            Debug.Log("Start Review Game Flow");
            isUnLoadRes = false;
            TeacherIntroduce();
        }

        protected override void SetRandomVideos()
        {
            base.SetRandomVideos();
            correctVideos.Add("SC008_review_correct_1");
            correctVideos.Add("SC008_review_correct_2");
            correctVideos.Add("SC008_review_correct_3");
            correctVideos.Add("SC008_review_correct_4");
            correctVideos.Add("SC008_review_correct_5");

            getStarVideos.Add("SC008_review_give_star_1");
            getStarVideos.Add("SC008_review_give_star_2");

            mistakeVideos.Add("SC009_review_mistake_1");
            mistakeVideos.Add("SC009_review_mistake_2");
            mistakeVideos.Add("SC009_review_mistake_3");
            mistakeVideos.Add("SC009_review_mistake_4");
        }

        /// <summary>
        /// 老师介绍游戏玩法
        /// </summary>
        private void TeacherIntroduce()
        {
            // The sort-3 branch below clears this again before calling InstanceVideoGame.
            isInstance = true;
            //打开文字提示
            VideoGame3PageUIArg uArg = new VideoGame3PageUIArg();
            UIService<UIManager>.Instance.OpenUI(this, uArg);

            // Sort 1 plays the introduction first, sort 2 goes straight to the games, and sort 3
            // skips the games. Any other value only leaves the page open.
            curIndex = mProxyEnMissions.GetCurGameSort();
            if (curIndex == 1)
            {
                m_VideoGameManager.FullScreenPlayerController.IsCanPlay = false;
                // TeacherPronounce runs as this video's completion callback.
                PlayVideo("SC002_introduction", true, TeacherPronounce);
                m_VideoGameManager.FullScreenPlayerController.IsMute = true;
            }
            //其他游戏进入流程
            else if(curIndex == 2)
            {
                TeacherPronounce();
                // Set after TeacherPronounce has zeroed wordIndex, so this value survives. In
                // experience runs OnGameFinish increments it from 2 to 3, which ends the games at
                // once.
                wordIndex = 2;
            }
            //课程流程已结束
            else if (curIndex == 3)
            {
                isUnLoadRes = false;
                // The step is advanced here and in OnGameFinish's end branch, and both paths reach
                // GameFinish.
                mGameInstanceManager.CurLessonStep++;

                isInstance = false;
                InstanceVideoGame();

                GameFinish();
            }
        }

        protected override void VideoStart()
        {
            base.VideoStart();
            if (curIndex == 1)
            {
                // Three timers start together. The hint hides at wsShowTime_5 + 3 s, notice 1
                // fires at wsShowTime_5 with notice 2 two seconds later, and notice 3 fires at
                // wsHideTime_5. With show 4 and hide 9, that gives 1 at 4 s, 2 at 6 s, the hide
                // call at 7 s and 3 at 9 s.
                StartCoroutine(HintWsHide());
                StartCoroutine(WaitNext(1, wsShowTime_5,()=> StartCoroutine(WaitNext(2,2f))));
                StartCoroutine(WaitNext(3, wsHideTime_5));
            }
        }

        /// <summary>
        /// 隐藏字母框
        /// </summary>
        private IEnumerator HintWsHide()
        {
            yield return new WaitForSeconds(wsShowTime_5+3);
            HintExit(false, 4);
        }

        private void TeacherPronounce()
        {
            m_VideoGameManager.FullScreenPlayerController.CloseVideo();
            // Sends notice 3 at once; this is the same index VideoStart schedules at wsHideTime_5.
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
            notice.Call(Consts.NOTICE_VIDEO_GAME_NEXT, 3);
            Pooling<CommonValueNotice<int>>.To(notice);

            wordIndex = 0;
            m_VideoGameManager.IsVisable = false;

            // Registered before StartGame so this game's curtain end reaches OnGameFinish. It
            // stays registered across re-instanced games and is removed only when wordIndex
            // reaches 2.
            mNoticeManager.Register(NoticeEnum.OnGameCurtainEnd, OnGameFinish);
            mGameInstanceManager.StartGame(curVideoGameReadyId, isExperience);
        }

        /// <summary>
        /// 游戏部分结束
        /// </summary>
        private void OnGameFinish(ref INotice param)
        {
            // Counts finished embedded games. Experience runs count up from TeacherPronounce's 0;
            // other runs derive the count from the game sort, so sort 2 gives 1 (play another) and
            // sort 3 gives 2 (finish).
            if (isExperience)
            {
                wordIndex++;
            }
            else
            {
                wordIndex = mProxyEnMissions.GetCurGameSort() - 1;
            }

            m_VideoGameManager.IsVisable = true;
            m_VideoGameManager.loading.SetActive(true);

            //销毁游戏节点
            if(isExperience)
            {
                mGameInstanceManager.SetProxyEnMissionData((int)ProxyEnMissions.ProxyTypeEum.VideoGame, "5", "3002", 3, "300002", mProxyEnMissions.Words);
            }
            mGameInstanceManager.DestroyGamePrefab(curVideoGameReadyId, false);
            // Below 2 the game is rebuilt with CloseLoading as its callback, so the loading screen
            // shown above is hidden again. At 2 the flow moves on to the game-end video.
            if (wordIndex < 2)
            {
                //销毁意味着与ProxyMissions.xml关联的业务以及关系丢失，重新含实例化一次业务的逻辑关系网
                curVideoGameReadyId = mProxyEnMissions.MissionDataOperater.GetReadyId(mProxyEnMissions.StageIDs[0]);
                mGameInstanceManager.InstanceGame(curVideoGameReadyId, true, 0f, CloseLoading, isExperience);
            }
            else
            {
                isUnLoadRes = true;
                mGameInstanceManager.CurLessonStep++;
                mNoticeManager.Unregister(NoticeEnum.OnGameCurtainEnd, OnGameFinish);
                InstanceVideoGame();

                GameFinish();
            }
        }

        private void GameFinish()
        {
            Debug.Log("俩复习游戏结束");
            // Reset so ReviewGame_1's first increment gives 1, the first word.
            wordIndex = 0;
            m_VideoGameManager.loading.SetActive(false);
            m_VideoGameManager.IsVisable = true;
            OpenCamera();

            // StartVideoGame runs when this video ends. Notices 4 to 6 are timed from the same
            // moment, with notice 5 coming 2 s after notice 4.
            PlayVideo("SC005_review_game_end", true, StartVideoGame, false, null, true);
            StartCoroutine(WaitNext(4, wsShowTime_3, () => StartCoroutine(WaitNext(5, 2f))));
            StartCoroutine(WaitNext(6, wsHideTime_3,()=> { Debug.Log(""); }));

        }

        /// <summary>
        /// 广播消息
        /// </summary>
        /// <param name="index">广播名</param>
        /// <param name="t">执行时机</param>
        /// <returns></returns>
        private IEnumerator WaitNext(int index, float t, System.Action backcall = null)
        {
            Debug.Log("复习框消息准备:" + index);
            // Sends index only after t seconds, then runs backcall. Chaining a second WaitNext
            // through backcall makes its delay count from the end of the first.
            yield return new WaitForSeconds(t);
            Debug.Log("复习框消息:" + index);
            //通知展示字母框
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
            notice.Call(Consts.NOTICE_VIDEO_GAME_NEXT, index);
            Pooling<CommonValueNotice<int>>.To(notice);

            backcall?.Invoke();
        }

        /// <summary>
        /// 实例化视频游戏
        /// </summary>
        private void InstanceVideoGame()
        {
            //销毁前第二无法拿到名字
            if (isExperience)
            {
                mGameInstanceManager.SetProxyEnMissionData((int)ProxyEnMissions.ProxyTypeEum.VideoGame, "5", "5005", 5, "500005", mProxyEnMissions.Words);
            }
            curVideoGameReadyId = mProxyEnMissions.MissionDataOperater.GetReadyId(mProxyEnMissions.StageIDs[0]);
            if (isInstance)  //避免实例化两次游戏（第三波实例化了）
            {
                mGameInstanceManager.InstanceGame(curVideoGameReadyId, false, 0f, null, isExperience);
            }
        }

        /// <summary>
        /// 关闭加载动画
        /// </summary>
        private void CloseLoading()
        {
            m_VideoGameManager.IsVisable = false;
            m_VideoGameManager.loading.SetActive(false);
        }

       
        /// <summary>
        /// 视频游戏开始
        /// </summary>
        private void StartVideoGame()
        {
            // Closes the page opened in TeacherIntroduce before the quiz starts.
            UIService<UIManager>.Instance.DestroyView<UIPage>("VideoGame3Page", false);
            //展示资源加载，出现掉帧
            if (isUnLoadRes)
            {
                mGameInstanceManager.UnLoadPerRes(1);
            }
            mGameInstanceManager.StartGame(curVideoGameReadyId, false);

            //显示一组6个字母，再替换为一组新字母
            reviewList = Singletons<AllLettersData>.Instance.GetReviewList(3, mProxyEnMissions.ReviewGroupId,2);
            if (reviewList != null)
            {
                // Round one walks the keys in order. wsIdList flattens all value lists in order,
                // so [[4,5],[6]] gives [4,5,6], and round two reads it by position.
                curReviewIds = reviewList.Keys;
                wsIdList = new List<int>();
                for (int i = 0; i < reviewList.Values.Count; i++)
                {
                    var list = reviewList.Values[i];
                    for (int j = 0; j < list.Count; j++)
                    {
                        wsIdList.Add(list[j]);
                    }
                }
            }
            // Registered before the first word; ReviewGame_1 opens input only in its video
            // callback, so a result is not expected before errorNum is zeroed below.
            mNoticeManager.Register(NoticeEnum.ReviewGame_GetResult, GetGameResult);
            ReviewGame_1();       
            errorNum = 0;
        }
        /// <summary>
        /// 看音拼词复习的游戏
        /// </summary>
        private void ReviewGame_1()
        {
            //关闭上一题的计时器
            TimerEnd();
            // Ending the timer and clearing the flag before each word keeps a previous word's
            // timeout from affecting this one.
            isTimeOut = false;
            //切换场景显示出来
            GameNext();
            Singletons<MouseInputer>.Instance.CloseInput();
            
            wordIndex++;
            // Padding happens only on the first word. One id becomes three copies ([7] gives
            // [7,7,7]) and two ids gain the first again ([7,9] gives [7,9,7]). The padded count
            // sets the length of both rounds.
            if (wordIndex == 1)
            {
                //如果是1列只出现3、4个时重复
                switch (curReviewIds.Count)
                {
                    case 1:
                        curReviewIds.Add(curReviewIds[0]);
                        curReviewIds.Add(curReviewIds[0]);
                        break;
                    case 2:
                        curReviewIds.Add(curReviewIds[0]);
                        break;
                }
            }
            // If the list is shorter than wordIndex, the previous m_CurStudyWordId is kept.
            if(curReviewIds.Count >= wordIndex)
            {
                m_CurStudyWordId = curReviewIds[wordIndex - 1];
            }

            Debug.Log(m_CurStudyWordId);
            // The video name is the prefix plus "_" and the id, so id 12 plays
            // SC006_review_word_12.
            var wId = "_".Append(m_CurStudyWordId.ToString());
            PlayVideo("SC006_review_word" + wId, false, () => {
                //计时
                TimerTool(10f, TimeOut, TimerUpdate,true,0.05f);
                PlayIdleVideo();
                Singletons<MouseInputer>.Instance.OpenInput();
            }, false,null,true);
        }

        /*==============计时器===============*/
        private void TimerUpdate(float obj)
        {
        }

        private void TimeOut()
        {
            // The error is counted here, so GetGameResult does not count the result a timeout
            // sends a second time.
            isTimeOut = true;
            errorNum++;
            //超时点击无反应
            Singletons<MouseInputer>.Instance.CloseInput();
            Mistake(1);
            CommonValueNotice<bool> noticeParam = Pooling<CommonValueNotice<bool>>.From();
            //模拟一次错误点击
            noticeParam.Call(NoticeEnum.ReviewGame_GetResult, false);
            Pooling<CommonValueNotice<bool>>.To(noticeParam);
        }

        /// <summary>
        /// 接收点击的结果
        /// </summary>
        /// <param name="param"></param>
        private void GetGameResult(ref INotice param)
        {
            TimerEnd();
            // True counts as correct, and false adds an error only when it did not come from
            // TimeOut. Every result, right or wrong, moves on to the next word.
            if((param as CommonValueNotice<bool>).Value)
            {
                Correct(1);
            }
            else if (!isTimeOut)
            {
                errorNum++;
                Mistake(1);
            }

            // The round ends when wordIndex reaches the padded id count. No result handler is
            // registered between this unregister and the GetGame2Result registration after the two
            // videos.
            if (wordIndex == curReviewIds.Count)
            {
                wordIndex = 0;
                mNoticeManager.Unregister(NoticeEnum.ReviewGame_GetResult, GetGameResult);
                AddStar((errorNum == 0));
                PlayVideo(getStarVideos, false, ()=> {
                    GameNext();
                    // Cleared for round two; wordIndex is already 0.
                    errorNum = 0;
                    PlayVideo("SC008_review_another_game", false, () => {
                        mNoticeManager.Register(NoticeEnum.ReviewGame_GetResult, GetGame2Result);
                        ReviewGame_2();
                    },false,null,true);                  
                });
            }
            else
            {
                PlayVideo(correctVideos, false, ReviewGame_1); 
            }
        }

        /// <summary>
        /// 关闭游戏流程
        /// </summary>
        private void VideoGameEnd()
        {
            //加入通知结束笔画书写的通知
            Singletons<NoticeManager>.Instance.Register(NoticeEnum.OnGetNextStep, OnGetNextStep);

            // Only non-experience runs pass the game and later send AddStar for CurStudyGroupId.
            if(!isExperience)
            {
                //passGame
                mGameInstanceManager.PassGame(curVideoGameReadyId);
            }

            wordIndex = 0;
            PlayVideo("SC010_review_flow_end", true, () => {
                Debug.Log("复习课流程结束");               
                //销毁游戏节点
                mGameInstanceManager.DestroyGamePrefab(curVideoGameReadyId, false);
                //需要重新实例化课程中的流程节点包括preWorder、videoGameReady和videoGame1的数据流的逻辑控制
                //但是实例化的思路应该放在课程结束通知管理控制跳转下一马中的一部分再做实例化
                //通知VideoGameManager关闭视频游戏模块
                m_VideoGameManager.loading.SetActive(true);
                m_VideoGameManager.FullScreenPlayerController.CloseVideo();

                //视频结束最后一帧播了4s才结束，实际只有不到一秒黑屏
                closeTimer = new FramesTimer(4f);
                closeTimer.Start(() => {
                    // Runs from the timer callback, so the loading screen stays active until the
                    // module closes.
                    m_VideoGameManager.CloseVideoGame();

                }, null, 1f);

                if(!isExperience)
                {
                    //通知增加星星
                    CommonValueNotice<int> noticeParam = Pooling<CommonValueNotice<int>>.From();
                    noticeParam.Value = mProxyEnMissions.CurStudyGroupId;
                    noticeParam.SetSubCommand((int)ProxyEnMissions.ProxyTypeEum.StarControl);
                    mNoticeManager.SendCommand(NoticeEnum.BigModulStarControl, NoticeEnum.AddStar, noticeParam);
                    Pooling<CommonValueNotice<int>>.To(noticeParam);
                }     
            }, false, null, true);
        }

        /// <summary>
        /// 获取下一步信息
        /// </summary>
        /// <param name="param"></param>
        private void OnGetNextStep(ref INotice param)
        {
            // Unregisters itself before dispatching DelayedDestruction with false.
            Singletons<NoticeManager>.Instance.Unregister(NoticeEnum.OnGetNextStep, OnGetNextStep);
            NoticeManagerExtensions.Dispatch(NoticeEnum.DelayedDestruction, false);
        }

        /// <summary>
        /// 接收点击的结果
        /// </summary>
        /// <param name="param"></param>
        private void GetGame2Result(ref INotice param)
        {
            TimerEnd();         
            var value = (param as CommonValueNotice<bool>).Value;
            if (value)
            {
                Correct(1);
            }
            else            
            {
                // Every false counts here, because Game2TimeOut sends its simulated false without
                // counting. A timeout is therefore counted once.
                errorNum++;
                Mistake(1);
            }
            if (wordIndex == curReviewIds.Count)
            {
                // If the last word ended by timeout, one extra GameNext runs. The round ends after
                // curReviewIds.Count words, not wsIdList's length.
                if(!value && isTimeOut)
                {
                    GameNext();
                }
                mNoticeManager.Unregister(NoticeEnum.ReviewGame_GetResult, GetGame2Result);
                wordIndex = 0;
                AddStar((errorNum == 0));

                // The flow-end video is queued before the star video plays; VideoGameEnd then
                // plays it.
                SetNextPlayVideo("SC010_review_flow_end", true);
                PlayVideo(getStarVideos, false, VideoGameEnd);

            }
            else
            {
                PlayVideo(correctVideos, false, ReviewGame_2);
            }
        }

        /// <summary>
        /// 看图拼词复习的游戏
        /// </summary>
        private void ReviewGame_2()
        {
            isTimeOut = false;
            Singletons<MouseInputer>.Instance.CloseInput();
            // wordIndex restarts from 0 after round one, so the first word is wsIdList[0].
            // wsIdList must hold at least curReviewIds.Count ids, or the lookup throws.
            wordIndex++;
            StartCoroutine(PlayReviewWsVideo());
        }

        private IEnumerator PlayReviewWsVideo()
        {
            // The first word waits 2 s before GameNext. Later words call GameNext first and then
            // wait 3 s.
            if (wordIndex == 1)
            {            
                yield return new WaitForSeconds(2f);
                GameNext();
            }
            else
            {
                GameNext();
                yield return new WaitForSeconds(3f);
            }
            m_CurStudyWordId = wsIdList[wordIndex - 1];
            var wId = "_".Append(m_CurStudyWordId.ToString());
            PlayVideo("SC007_review_ws" + wId, false, () => {
                TimerTool(10f, Game2TimeOut, TimerUpdate, true, 0.05f);
                PlayIdleVideo();
                Singletons<MouseInputer>.Instance.OpenInput();
            },false,null,true);
        }

        /// <summary>
        /// 超时未点击
        /// </summary>
        private void Game2TimeOut()
        {
            // Only flags the timeout for GetGame2Result's last-word check; the error is counted
            // there.
            isTimeOut = true;
            //超时点击无反应
            Singletons<MouseInputer>.Instance.CloseInput();
            CommonValueNotice<bool> noticeParam = Pooling<CommonValueNotice<bool>>.From();
            //模拟一次错误点击
            noticeParam.Call(NoticeEnum.ReviewGame_GetResult, false);
            Pooling<CommonValueNotice<bool>>.To(noticeParam);
        }

        protected override void GameFinish(ref INotice param)
        {
            base.GameFinish(ref param);
        }

        protected override void VideoGameFinish()
        {
            base.VideoGameFinish();
        }
    }
}
