/*
 * Runs the normal game step of a lesson mission. InitState reads a GameNormalStateParam, binds the
 * mission proxy to the flow data operator, hides the video game page and waits for the
 * mission-transfer-on-top notice. That notice starts a game: it advances the lesson step,
 * instantiates the prefab for the first stage ID and listens for the next-game notice. OnFinish
 * releases that game, updates experience-lesson progress, then either reveals the video game page
 * and sends the finish notice or defers opening the game flow widget for the next game.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using Jalnera.Applications.Interfaces;
using Jalnera.AppointerIOC.Attributes;
using Debug = UnityEngine.Debug;

namespace Jalnera.Game
{
    public class MissionGameNormalState : FState, ITransableWaitLoadingState
    {
        /// <summary>
        /// Fetched once on the first InitState and reused on later entries.
        /// </summary>
        protected ProxyEnMissions proxy;

        protected GameNormalStateParam gameStateParam;
        protected ILessonVideoFlowDataOperater mDataOperater;

        /// <summary>
        /// Set by NormalGameStart and destroyed by OnFinish, so each game is destroyed exactly once
        /// per finish.
        /// </summary>
        private int curGamePrefabId;

        private UIPage videoGamePage;

        private GameInstanceManager mGameInstanceManager;

        /// <summary>
        /// First word at init; IsGameNormalFinish compares the current first word with it to detect
        /// that the lesson moved to a new word.
        /// </summary>
        private string preWordId;

        private bool isExperience = false;

        /// <summary>
        /// Ordered experience-lesson stage sequences: finishing one stage queues the next entry,
        /// and finishing the last entry ends the experience game.
        /// </summary>
        private List<int> letterStages = new List<int> { 500001, 100014, 100012, 100013,100010 };
        private List<int> phonicsStages = new List<int> { 500002, 100011, 100008, 100007, 100005, 100009 };

        /// <summary>
        /// InitState appends the current picture-book experience stage to this list on every entry.
        /// </summary>
        private List<int> picbookStages = new List<int> { 500003 };

        private bool isExperienceGameFinish = false;

        private IUIAgent view;

        public MissionGameNormalState()
            : base(MissionState.GAME_STEP_NORMAL)
        { }

        public override void DeinitState()
        {
            base.DeinitState();
            // Undoes the AddNotices made in InitState.
            IOCExtensions.RemoveNotices(OnTransferOver);
            RemoveNotice(Consts.NOTICE_GAME_NORMAL_NEXT, OnFinish);
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            if (this.proxy == null)
            {
                proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            }
            // Words must be non-empty here.
            preWordId = proxy.Words[0];
            mGameInstanceManager = Singletons<GameInstanceManager>.Instance;
            // The param must be a GameNormalStateParam, because the as-cast yields null otherwise
            // and the next line dereferences it.
            GameNormalStateParam gameNormalStateParam = param as GameNormalStateParam;
            videoGamePage = gameNormalStateParam.videoGamePage;
            isExperience = gameNormalStateParam.isExperience;
            string curPicbookExperienceID;
            int bookExperienceLevel = mGameInstanceManager.CurPicbookExperienceID;
            // Pads to two digits: level 5 gives "05" and stage 700005, while level 12 gives stage
            // 700012.
            if (bookExperienceLevel < 10)
                curPicbookExperienceID = "0" + bookExperienceLevel.ToString();
            else
                curPicbookExperienceID = bookExperienceLevel.ToString();
            string pictureID = "7000" + curPicbookExperienceID;
            picbookStages.Add(Int32.Parse(pictureID));
            IProxyGame dataProxy = this.proxy;
            mDataOperater = gameNormalStateParam.gameFlowDataOperater;
            mDataOperater.SetData(ref dataProxy);
            if (videoGamePage != null) videoGamePage.IsVisable = false;
            Singletons<Tester>.Instance.Log(-1, videoGamePage == null, "error: VideoGamePage is null.");
            // Stays true until the deferred LoadedGame call after a game is instanced.
            IsWaitingLoading = true;
            IOCExtensions.AddNotices(OnTransferOver);
        }

        protected virtual void OnFinish(ref INotice param)
        {
            // Removed first so only one finish is handled per game; NormalGameStart adds it again
            // for the next game.
            RemoveNotice(Consts.NOTICE_GAME_NORMAL_NEXT, OnFinish);
            mGameInstanceManager.UnLoadPerRes(mGameInstanceManager.CurLessonStep);
            // Must run before IsGameNormalFinish is read, because that property returns
            // isExperienceGameFinish for experience lessons.
            ExperienceLessonData();
            mGameInstanceManager.DestroyGamePrefab(curGamePrefabId);
            if (IsGameNormalFinish)
            {
                Debug.Log("课程游戏全部结束");
                IOCExtensions.RemoveNotices(OnTransferOver);
                Singletons<Tester>.Instance.Log(-1, videoGamePage == null, "error: VideoGamePage is null when finish state");
                if (videoGamePage == null)
                {
                    // Fallback lookup by view name when the page was not passed in.
                    videoGamePage = UIService<UIManager>.Instance.GetView<UIPage>("VideoGameManager");
                    Singletons<Tester>.Instance.Log(-1, videoGamePage == null, "error: VideoGamePage is null when finish state ----2");
                }
                if (videoGamePage != null)
                {
                    videoGamePage.IsVisable = true;
                    SendNotice(Consts.NOTICE_GAME_NORMAL_FINISH);
                }
            }
            else
            {
                Debug.Log("课程游戏未结束");
                // Deferred so the next game opens after the current prefab's teardown.
                Singletons<GameUpdater>.Instance.CallLater(StartNextGame);
            }
        }


        private void StartNextGame(int obj)
        {
            // Reopens the game flow widget with the same data operator that was bound in
            // InitState.
            view = FinessECS.GetUIAgent<PartsUIAgent>("GameFlowWidget", "UISystem");
            var param = new GameFlowWidgetUIArg
            {
                gameFlowDataOperater = this.mDataOperater
            };
            view.UIEventArg = param;
            ((IOpenable)view).IsOpen = true;
            ((IVaildabel)view).Vaild = true;
        }

        
        public virtual void OnTransitionMid(ref INotice notice)
        {
        }


        public virtual void OnTransitionOver(ref INotice notice)
        {
        }

        protected virtual void MissionTransferOntop()
        {
        }

        public void ShowStateContent()
        {
        }

        /// <summary>
        /// Receives the mission-transfer-on-top notice only for the GAME_STEP_NORMAL state, through
        /// the AddNotices and RemoveNotices calls in this class.
        /// </summary>
        [RegisterNotification(Consts.NOTICE_MISSION_TRANSFER_ONTOP, false, (int)MissionState.GAME_STEP_NORMAL, false)]
        private void OnTransferOver(ref INotice param)
        {
            NormalGameStart();
        }

        private void NormalGameStart()
        {
            Singletons<Tester>.Instance.Log(-1, "START GAME NORMAL STATE");
            // The incremented step is the one OnFinish passes to UnLoadPerRes.
            mGameInstanceManager.CurLessonStep++;
            this.proxy.IsGetGameNextStep = false;
            curGamePrefabId = mDataOperater.GetPrefabIDByGameID(proxy.StageIDs[0]);
            mGameInstanceManager.InstanceGame(curGamePrefabId, true, 3, null, isExperience);
            AddNotice(Consts.NOTICE_GAME_NORMAL_NEXT, OnFinish);
            Singletons<GameUpdater>.Instance.CallLater(LoadedGame);
        }

        private void ExperienceLessonData()
        {
            Debug.Log("课程游戏结束 [体验课] " + isExperience);
            if (isExperience)
            {
                // Lesson type 3 ends the experience game without any stage lookup.
                if (proxy.CurLessonType == 3)
                {
                    Debug.Log("绘本体验课游戏结束");
                    isExperienceGameFinish = true;
                    return;
                }
                // Throws if the first stage ID is not an integer.
                int stageID = Int32.Parse(proxy.StageIDs[0]);
                Debug.Log("课程游戏结束 [体验课 当前 stageID] " + stageID);
                if (letterStages.Contains(stageID))
                {
                    int curType = letterStages.IndexOf(stageID);
                    // For example, 100014 sits at index 1, so the next stage is 100012 under
                    // "1001" with game sort 2. The last entry, 100010, finishes with sort 5.
                    if (curType == letterStages.Count - 1)
                    {
                        isExperienceGameFinish = true;
                    }
                    else
                    {
                        isExperienceGameFinish = false;
                        mGameInstanceManager.SetProxyEnMissionData(1, proxy.GroupID, "1001", 1, letterStages[curType + 1].ToString(), proxy.Words[0]);
                    }
                    mGameInstanceManager.SetGameSort(curType + 1);
                }
                else if (phonicsStages.Contains(stageID))
                {
                    int curType = phonicsStages.IndexOf(stageID);
                    if (curType == phonicsStages.Count - 1)
                    {
                        isExperienceGameFinish = true;
                        // The last phonics stage, 100009, finishes the experience and still writes
                        // final mission data.
                        mGameInstanceManager.SetProxyEnMissionData(2, proxy.GroupID, "101", 7, "90001", proxy.Words[0]);
                    }
                    else
                    {
                        isExperienceGameFinish = false;
                        mGameInstanceManager.SetProxyEnMissionData(2, proxy.GroupID, "2001", 1, phonicsStages[curType + 1].ToString(), proxy.Words[0]);
                    }
                    mGameInstanceManager.SetGameSort(curType + 1);
                }
                else if (picbookStages.Contains(stageID))
                {
                    isExperienceGameFinish = true;
                }
            }
        }

        private void LoadedGame(int obj)
        {
            IsWaitingLoading = false;
        }


        /// <summary>
        /// Decides whether the lesson's games are done. For non-report, non-experience lessons it
        /// is true for game type 7 or when the first word differs from preWordId. For experience
        /// lessons it returns the flag set by ExperienceLessonData. For report games it is true for
        /// game type 7 or when the current game sort is 1.
        /// </summary>
        public bool IsGameNormalFinish
        {
            get
            {
                if (!proxy.IsReportGame)
                {
                    if (!isExperience)
                    {
                        if (proxy.GameType == 7)
                        {
                            return true;
                        }
                        else
                        {
                            string nextWordId = proxy.Words[0];
                            Debug.LogFormat("当前游戏字母:{0},下一个游戏字母:{1}", preWordId, nextWordId);
                            if (nextWordId != preWordId)
                            {
                                // These side effects sit in the getter, so every read that sees a
                                // changed word requests the child card and dispatches the
                                // lesson-finish notice again.
                                IOCExtensions.Appoints<INotice>("GetChildCard", "Notice", null);
                                NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_FINISH, false);

                                return true;
                            }
                            return false;
                        }
                    }
                    else
                    {
                        Debug.Log("体验课游戏全部结束");
                        return isExperienceGameFinish;
                    }

                }
                if (proxy.GameType == 7)
                {
                    return true;
                }
                if (proxy.GetCurGameSort() == 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Read by the transition logic through ITransableWaitLoadingState.
        /// </summary>
        public bool IsWaitingLoading { get; set; }
    }
}
