/*
 * Keeps one GameFoundation per ready id and tracks which asset bundles a lesson has loaded, so
 * they can be unloaded one step at a time or all together. InstanceGamePrefab has to run first. It
 * maps each stage to a prefab id, records that prefab's bundle in mPrefabRes and loads any missing
 * bundles. InstanceGame then builds the game from that record through CreateGame, and StartGame,
 * PassGame and DestroyGamePrefab act on the instance stored in mAllGameList. Word and picture-book
 * bundles go through LoadBundles, which records each bundle both in mAllRes and in mStepRes under
 * the current step. ExitLesson destroys every game, unloads everything in mAllRes and resets the
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程中的游戏实例管理：加载游戏预制体资源(InstanceGamePrefab)、实例化游戏(InstanceGame)、
    /// 开始(StartGame)、通过(PassGame)、销毁(DestroyGamePrefab)，以及按课程步骤加载和卸载单词资源。
    /// <para>游戏以 ready id（预制体 id，也是游戏的准备通知名）区分；关卡 id 经关卡资源表对应到预制体 id。</para>
    /// </summary>
    public class GameInstanceManager : Singletons<GameInstanceManager>
    {
        /// <summary>
        /// Bundle path and asset name of one game prefab, filled by FillStageResData;
        /// isReleaseWithGame is the stage's value in stageList and decides whether
        /// DestroyGamePrefab unloads the bundle.
        /// </summary>
        private class GamePrefabRes
        {
            public string abUrl;
            public string abName;
            public bool isReleaseWithGame;
        }

        /// <summary>
        /// Live instances keyed by ready id; an entry can be a destroyed Unity object, which
        /// compares equal to null, and InstanceGame then rebuilds it.
        /// </summary>
        private readonly Dictionary<int, GameFoundation> mAllGameList = new Dictionary<int, GameFoundation>();
        /// <summary>
        /// Keyed by prefab id; CreateGame can only build a game whose id was recorded here by
        /// InstanceGamePrefab.
        /// </summary>
        private readonly Dictionary<int, GamePrefabRes> mPrefabRes = new Dictionary<int, GamePrefabRes>();
        /// <summary>
        /// Bundles loaded by LoadBundles, grouped by the value of CurLessonStep when their load
        /// finished; UnLoadPerRes drains one group.
        /// </summary>
        private readonly Dictionary<int, List<string>> mStepRes = new Dictionary<int, List<string>>();
        /// <summary>
        /// Every bundle loaded during the lesson, each name once; ExitLesson unloads whatever is
        /// still listed.
        /// </summary>
        private readonly List<string> mAllRes = new List<string>();
        /// <summary>
        /// Set by the last InstanceGamePrefab call and used by every later CreateGame, including
        /// games built from bundles loaded earlier.
        /// </summary>
        private Vector3 mGamePosition = Vector3.zero;
        /// <summary>
        /// Saved by InstanceGame so EnterGame can start the same game with the same experience
        /// flag; zero and false until the first call.
        /// </summary>
        private int mLastInstancedId;
        private bool mLastIsExperience;

        #region 游戏预制体

        /// <summary>
        /// 加载各关卡的游戏预制体资源包，全部加载后调用 onLoaded
        /// </summary>
        /// <param name="stageList">关卡 id，值为游戏销毁时是否同时卸载其资源包</param>
        /// <param name="position">游戏实例的位置</param>
        /// <param name="isOutOfLesson">课程外的游戏：资源包不记入课程资源</param>
        public void InstanceGamePrefab(KeyValueList<int, bool> stageList, Vector3 position, Action onLoaded, bool isOutOfLesson)
        {
            mGamePosition = position;
            ProxyEnMissions proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // The operator is only used for the lookups in the loop and is disposed right after
            // it.
            LessonGameFlowDataOperater operater = proxy.BuildDataOperater<LessonGameFlowDataOperater>();
            SimpleLoader loader = new SimpleLoader();
            // Counts only bundles that actually need loading, so the case with nothing to load can
            // finish at once.
            int loadCount = 0;
            AssetBundlesManager bundles = Singletons<AssetBundlesManager>.Instance;
            for (int i = 0, count = stageList.Size; i < count; i++)
            {
                int stageId = stageList.Keys[i];
                // Stage ids are stored as ints but looked up as strings; a prefab id of zero or
                // less means the stage has no game, and it is skipped without stopping the other
                // stages.
                int prefabId = operater.GetPrefabIDByGameID(stageId.ToString());
                if (prefabId <= 0)
                {
                    Debug.LogWarning("no game prefab for stage " + stageId);
                    continue;
                }
                GamePrefabRes res = new GamePrefabRes { abUrl = string.Empty, abName = string.Empty, isReleaseWithGame = stageList[stageId] };
                // Both fields start empty and are filled by ref; if no url is filled in, res.abUrl
                // stays empty and nothing is queued for that prefab.
                operater.FillStageResData(prefabId, ref res.abUrl, ref res.abName);
                // A second call for the same prefab id replaces the earlier record, including its
                // release flag.
                mPrefabRes[prefabId] = res;
                // Bundles that AssetBundlesManager already holds are not reloaded, and this call
                // does not add them to mAllRes.
                if (!string.IsNullOrEmpty(res.abUrl) && !bundles.HasAB(res.abUrl))
                {
                    loader.AddLoad(1, res.abUrl);
                    loadCount++;
                }
            }
            operater.Dispose();

            // With nothing to load, for example when every stage was skipped or its bundle is
            // already held, onLoaded runs synchronously before this method returns.
            if (loadCount == 0)
            {
                loader.Dispose();
                onLoaded?.Invoke();
                return;
            }
            loader.OnLoaded += l =>
            {
                // Bundles for out-of-lesson games stay out of mAllRes, so ExitLesson does not
                // unload them; this path never adds anything to mStepRes.
                if (!isOutOfLesson)
                {
                    AddRes(l.LoadedABNames);
                }
                onLoaded?.Invoke();
            };
            // The handler is attached before StartLoad, so it is in place whenever the load
            // finishes.
            loader.StartLoad();
        }

        /// <summary>
        /// 实例化游戏（预制体资源需已加载），配置加载完后调用 callback；
        /// isStart 时 delay 秒后开始，否则等 StartGame（受课程流程控制）
        /// </summary>
        public void InstanceGame(int readyId, bool isStart, float delay, Action callback, bool isExperience)
        {
            // Saved even when creation fails below, so a later EnterGame targets this id and finds
            // no game.
            mLastInstancedId = readyId;
            mLastIsExperience = isExperience;
            GameFoundation foundation;
            // An existing live instance for the id is reused; only a missing or destroyed one is
            // built again from the prefab.
            if (!mAllGameList.TryGetValue(readyId, out foundation) || foundation == null)
            {
                foundation = CreateGame(readyId);
                // When creation fails, the callback still runs so the caller's flow goes on, but
                // nothing is stored.
                if (foundation == null)
                {
                    callback?.Invoke();
                    return;
                }
                mAllGameList[readyId] = foundation;
            }
            // The callback runs once InitGame reports back, and only then is the delayed start
            // scheduled. It runs as a coroutine on the foundation, so destroying that game stops a
            // start that is still pending.
            foundation.InitGame(readyId, isStart, isExperience, () =>
            {
                callback?.Invoke();
                if (isStart)
                {
                    foundation.StartCoroutine(DelayStart(readyId, isExperience, delay));
                }
            });
        }

        private IEnumerator DelayStart(int readyId, bool isExperience, float delay)
        {
            // A delay of zero or less skips the wait, and StartGame runs as soon as the coroutine
            // begins.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            StartGame(readyId, isExperience);
        }

        /// <summary>
        /// Returns null and logs an error when the prefab record, the asset in the bundle, or a
        /// GameFoundation in the instance is missing.
        /// </summary>
        private GameFoundation CreateGame(int readyId)
        {
            GamePrefabRes res;
            if (!mPrefabRes.TryGetValue(readyId, out res))
            {
                Debug.LogError("game prefab not loaded: " + readyId);
                return null;
            }
            GameObject prefab = Singletons<AssetBundlesManager>.Instance.GetAsset(res.abUrl, res.abName);
            if (prefab == null)
            {
                Debug.LogError("game prefab missing: " + res.abUrl + " " + res.abName);
                return null;
            }
            // 游戏挂在主相机下，退出课程时从相机子节点中找出并销毁
            Camera cam = Camera.main;
            // With a main camera, the game becomes a child of the camera's transform, placed at
            // the world position mGamePosition; without one, it is created at the scene root.
            GameObject game = cam != null
                ? Object.Instantiate(prefab, mGamePosition, Quaternion.identity, cam.transform)
                : Object.Instantiate(prefab, mGamePosition, Quaternion.identity);
            // Passing true also searches inactive objects, so the GameFoundation can sit on a
            // disabled child of the prefab.
            GameFoundation foundation = game.GetComponentInChildren<GameFoundation>(true);
            if (foundation == null)
            {
                Debug.LogError("game prefab without a GameFoundation: " + res.abUrl + " " + res.abName);
                // The whole instance is removed so no copy without a GameFoundation is left in the
                // scene.
                Object.Destroy(game);
            }
            return foundation;
        }

        /// <summary>
        /// 开始（或在关卡间暂停后继续）游戏
        /// </summary>
        public void StartGame(int readyId, bool isExperience, Action callback = null)
        {
            // For an unknown id nothing starts and IsStudying is unchanged, but the callback still
            // runs.
            GameFoundation foundation = GetGameFoundation(readyId);
            if (foundation != null)
            {
                // Set before the game starts; within this class only ExitLesson clears it again.
                IsStudying = true;
                foundation.StartGame();
            }
            callback?.Invoke();
        }

        /// <summary>
        /// 开始最后实例化的游戏
        /// </summary>
        public void EnterGame()
        {
            StartGame(mLastInstancedId, mLastIsExperience);
        }

        /// <summary>
        /// 游戏通过：提交用时和本局数据
        /// </summary>
        public void PassGame(int readyId)
        {
            GameFoundation foundation = GetGameFoundation(readyId);
            if (foundation != null)
            {
                // Unknown ids are ignored; the game stays alive and in mAllGameList.
                foundation.CommitGameUsedTime(true);
            }
        }

        public GameFoundation GetGameFoundation(int readyId)
        {
            GameFoundation foundation;
            // Can return a destroyed instance still stored under the id; returns null for an id
            // that was never stored.
            return mAllGameList.TryGetValue(readyId, out foundation) ? foundation : null;
        }

        /// <summary>
        /// 销毁游戏实例；isUnloadRes 且资源包标记为随游戏卸载时卸载其预制体资源包
        /// </summary>
        public void DestroyGamePrefab(int readyId, bool isUnloadRes = true)
        {
            GameFoundation foundation;
            if (mAllGameList.TryGetValue(readyId, out foundation))
            {
                // The id is removed before the object is destroyed, so GetGameFoundation stops
                // returning it at once, even though Unity destroys the object only at the end of
                // the frame.
                mAllGameList.Remove(readyId);
                if (foundation != null)
                {
                    Object.Destroy(foundation.gameObject);
                }
            }
            GamePrefabRes res;
            // The prefab record is dropped only when its bundle is unloaded; otherwise it stays,
            // and InstanceGame can build the game again from the bundle that is still loaded.
            if (isUnloadRes && mPrefabRes.TryGetValue(readyId, out res) && res.isReleaseWithGame)
            {
                mPrefabRes.Remove(readyId);
                Singletons<AssetBundlesManager>.Instance.UnloadAB(res.abUrl, false);
                // Taken out of mAllRes so ExitLesson does not unload this bundle a second time.
                mAllRes.Remove(res.abUrl);
            }
        }

        /// <summary>
        /// 游戏自己关闭（EventID.GameClose，如单词卡游戏）：销毁游戏并卸载其资源包，重新显示进入游戏时隐藏的首页
        /// </summary>
        public void CloseGame(int readyId)
        {
            // Always asks for the bundle to be unloaded, so a bundle marked isReleaseWithGame goes
            // away together with the game.
            DestroyGamePrefab(readyId, true);
            ShowMainestPage();
        }

        /// <summary>
        /// 重新显示游戏盖住时隐藏的首页
        /// </summary>
        public static void ShowMainestPage()
        {
            // Static and independent of this manager's state: it only makes the main page visible
            // again and marks it valid.
            IUIAgent mainest = FinessECS.GetUIAgent<PartsUIAgent>(Consts.UI_PAGE_MAINEST, AppName.AppName_UI_UISystem);
            mainest.IsViewVisible = true;
            ((IVaildabel)mainest).Vaild = true;
        }

        public void DestroyAllPrefab(bool isUnloadRes)
        {
            // The keys are copied first because DestroyGamePrefab removes entries from
            // mAllGameList, and enumerating a dictionary while it changes throws.
            List<int> ids = new List<int>(mAllGameList.Keys);
            for (int i = 0; i < ids.Count; i++)
            {
                DestroyGamePrefab(ids[i], isUnloadRes);
            }
        }

        public Dictionary<int, GameFoundation> AllGameList
        {
            // Returns the live dictionary rather than a copy, so changes made by a caller also
            // change this manager's records.
            get { return mAllGameList; }
        }

        #endregion

        #region 资源

        /// <summary>
        /// 加载一个单词的游戏资源(word_id)，isTest 时加载其测试资源(word_test_id)
        /// </summary>
        public void LoadGameRes(string wordId, Action onLoaded, bool isTest = false)
        {
            // For example, wordId "12" loads "word_12/word_12.ab", or
            // "word_test_12/word_test_12.ab" when isTest is set.
            LoadWordBundles(new List<string> { wordId }, isTest, onLoaded);
        }

        /// <summary>
        /// 加载当前单词组（isCurWordsOnly 时只加载本课单词）的游戏资源或测试资源
        /// </summary>
        public void LoadGameRes(bool isCurWordsOnly, Action onLoaded, bool isTest)
        {
            ProxyEnMissions proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            List<string> words = new List<string>();
            // Words from the whole group come first; a GroupID that does not parse as an int adds
            // no group words.
            if (!isCurWordsOnly)
            {
                int groupId;
                List<int> groupWords = int.TryParse(proxy.GroupID, out groupId)
                    ? Singletons<AllLettersData>.Instance.GetWordIdFromGroup(groupId) : null;
                if (groupWords != null)
                {
                    for (int i = 0; i < groupWords.Count; i++)
                    {
                        words.Add(groupWords[i].ToString());
                    }
                }
            }
            // Lesson words are added only when WordIDs is set, and they are read from TrueWords.
            if (proxy.WordIDs != null)
            {
                string[] trueWords = proxy.TrueWords;
                for (int i = 0; i < trueWords.Length; i++)
                {
                    // Adding only missing entries keeps the group order and then appends the
                    // lesson's new words, with no duplicates.
                    if (!words.Contains(trueWords[i]))
                    {
                        words.Add(trueWords[i]);
                    }
                }
            }
            LoadWordBundles(words, isTest, onLoaded);
        }

        /// <summary>
        /// 加载绘本游戏资源
        /// </summary>
        public void LoadPicGameRes(string picbookId, Action onLoaded)
        {
            // For example, picbookId "3" gives "en_game_picbook_no_3/en_game_picbook_no_3.ab"; it
            // is recorded per step like the word bundles.
            string name = "en_game_picbook_no_" + picbookId;
            LoadBundles(new List<string> { name + "/" + name + ".ab" }, onLoaded);
        }

        private void LoadWordBundles(List<string> wordIds, bool isTest, Action onLoaded)
        {
            string prefix = isTest ? "word_test_" : "word_";
            List<string> paths = new List<string>();
            for (int i = 0; i < wordIds.Count; i++)
            {
                // Null or empty ids are skipped, so they never produce a bundle path.
                if (!string.IsNullOrEmpty(wordIds[i]))
                {
                    paths.Add(prefix + wordIds[i] + "/" + prefix + wordIds[i] + ".ab");
                }
            }
            LoadBundles(paths, onLoaded);
        }

        private void LoadBundles(List<string> paths, Action onLoaded)
        {
            AssetBundlesManager bundles = Singletons<AssetBundlesManager>.Instance;
            SimpleLoader loader = new SimpleLoader();
            int loadCount = 0;
            for (int i = 0; i < paths.Count; i++)
            {
                // Bundles already loaded are neither reloaded nor recorded again, so a step is
                // never given a bundle that an earlier load brought in.
                if (!bundles.HasAB(paths[i]))
                {
                    loader.AddLoad(1, paths[i]);
                    loadCount++;
                }
            }
            if (loadCount == 0)
            {
                loader.Dispose();
                onLoaded?.Invoke();
                return;
            }
            loader.OnLoaded += l =>
            {
                AddRes(l.LoadedABNames);
                // CurLessonStep is read when the load finishes, not when it was requested, so a
                // step change during loading puts the bundles in the new step.
                AddCurNeedUnLoadRes(l.LoadedABNames, CurLessonStep);
                onLoaded?.Invoke();
            };
            loader.StartLoad();
        }

        /// <summary>
        /// 记录课程中加载的资源包，退出课程时卸载
        /// </summary>
        public void AddRes(List<string> abNames)
        {
            // A null list does nothing; names already recorded are not added twice.
            if (abNames == null)
            {
                return;
            }
            for (int i = 0; i < abNames.Count; i++)
            {
                if (!mAllRes.Contains(abNames[i]))
                {
                    mAllRes.Add(abNames[i]);
                }
            }
        }

        /// <summary>
        /// 记录课程第 step 步用到的资源包，该步结束时(UnLoadPerRes)卸载
        /// </summary>
        public void AddCurNeedUnLoadRes(List<string> abNames, int step)
        {
            if (abNames == null)
            {
                return;
            }
            List<string> list;
            // Each step's list is created when that step records its first bundle.
            if (!mStepRes.TryGetValue(step, out list))
            {
                list = new List<string>();
                mStepRes[step] = list;
            }
            for (int i = 0; i < abNames.Count; i++)
            {
                if (!list.Contains(abNames[i]))
                {
                    list.Add(abNames[i]);
                }
            }
        }

        /// <summary>
        /// 卸载课程第 step 步的资源包（已生成的物体保留）
        /// </summary>
        public void UnLoadPerRes(int step)
        {
            List<string> list;
            if (!mStepRes.TryGetValue(step, out list))
            {
                return;
            }
            // The step is removed before unloading, so calling again for the same step does
            // nothing.
            mStepRes.Remove(step);
            Singletons<AssetBundlesManager>.Instance.UnloadABList(ref list, false);
            for (int i = 0; i < list.Count; i++)
            {
                // The unloaded names are also dropped from mAllRes, so ExitLesson does not unload
                // them again.
                mAllRes.Remove(list[i]);
            }
        }

        #endregion

        #region 课程数据

        /// <summary>
        /// 体验课：把下一个游戏写入当前任务数据
        /// </summary>
        public void SetProxyEnMissionData(int level, string groupId, string gameId, int gameType, string stageId, string wordId)
        {
            // Wraps the single word in a one-element array.
            SetProxyEnMissionData(level, groupId, gameId, gameType, stageId, new string[] { wordId });
        }

        /// <summary>
        /// Replaces the proxy's game, stage and word arrays with this one game; whatever was there
        /// before is lost.
        /// </summary>
        public void SetProxyEnMissionData(int level, string groupId, string gameId, int gameType, string stageId, string[] words)
        {
            ProxyEnMissions proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            proxy.Level = level;
            proxy.GroupID = groupId;
            proxy.GameType = gameType;
            proxy.GameIDs = new string[] { gameId };
            proxy.StageIDs = new string[] { stageId };
            proxy.Words = words;
        }

        /// <summary>
        /// 当前游戏在课程中的序号（从 1 开始）
        /// </summary>
        public void SetGameSort(int sort)
        {
            ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).CurGameSort = sort;
        }

        /// <summary>
        /// 退出课程：销毁游戏，卸载课程资源，清除课程状态
        /// </summary>
        public void ExitLesson()
        {
            DestroyAllPrefab(true);
            // mAllRes is copied because the list is passed by ref to UnloadABList; after the
            // flagged bundles were removed above, only the remaining bundles are in it.
            List<string> all = new List<string>(mAllRes);
            Singletons<AssetBundlesManager>.Instance.UnloadABList(ref all, false);
            mAllRes.Clear();
            // The step lists are cleared without unloading them separately, because LoadBundles
            // also puts every one of their bundles into mAllRes.
            mStepRes.Clear();
            mPrefabRes.Clear();
            IsStudying = false;
            IsLessonPause = false;
            IsAllResLoaded = false;
            CurLessonStep = 0;
            // CurPicbookExperienceID is not reset here, so it survives leaving a lesson.
            LessonStar = 0;
        }

        public bool IsStudying { get; set; }

        /// <summary>
        /// Read by LoadBundles when a load finishes, to choose which step list gets the new
        /// bundles.
        /// </summary>
        public int CurLessonStep { get; set; }

        public bool IsAllResLoaded { get; set; }

        public bool IsLessonPause { get; set; }

        public int CurPicbookExperienceID { get; set; }

        public int LessonStar { get; set; }

        #endregion
    }
}
