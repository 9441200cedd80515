/*
 * Root of a game prefab. It chains the phases and owns per-game config, word lists, sounds,
 * scoring, timing and result reporting. InitGame links the phases, subscribes to the ready and
 * game-close notices, and loads the declared tables and bundles before calling onReady. StartGame
 * sends the ready notice, and OnReadyNotice answers it by resuming a paused game or by starting
 * the ready phase or the first phase. CommitGameUsedTime turns the correct and mistake counts into
 * stars and a score. OnDestroy unsubscribes, resets the phases and releases clips and configs.
 */
using System;
using System.Collections.Generic;
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏预制体的根脚本：串起各个游戏阶段，提供配置、单词、音效、计分、计时和结算。
    /// <para>GameInstanceManager 实例化后调用 InitGame（加载配置，关联阶段），StartGame 发出准备通知
    /// (ReadyNoticeName) 开始第一个阶段（有准备阶段时为准备阶段）。</para>
    /// </summary>
    public class GameFoundation : MonoBehaviour, IGamePrefab
    {
        /// <summary>
        /// 准备通知名（即游戏的 ready id，如 40002）
        /// </summary>
        [SerializeField]
        private int m_ReadyNoticeName;

        /// <summary>
        /// Exposed through CameraZ. This class itself never reads it.
        /// </summary>
        [SerializeField]
        private float m_CameraZ = -10f;

        /// <summary>
        /// 结算界面的游戏类型
        /// </summary>
        [SerializeField]
        private int m_GameType = 1;

        /// <summary>
        /// 游戏阶段，按执行顺序；为空时取子节点上的全部阶段
        /// </summary>
        [SerializeField]
        private List<GamePhase> m_Phases = new List<GamePhase>();

        /// <summary>
        /// Backing field for IsCheckMistake. Phases can turn it off at runtime.
        /// </summary>
        [SerializeField]
        private bool m_IsCheckMistake = true;

        /// <summary>
        /// 游戏用到的配置表
        /// </summary>
        [SerializeField]
        private ConfDef[] m_ConfDefs = new ConfDef[0];

        /// <summary>
        /// 游戏用到的资源包
        /// </summary>
        [SerializeField]
        private AssetDef[] m_AssetDefs = new AssetDef[0];

        /// <summary>
        /// Filled by InitConfs once loading finishes and disposed in OnDestroy. It stays empty when
        /// the prefab declares no tables or bundles.
        /// </summary>
        private readonly GameData mGameConfigs = new GameData();
        /// <summary>
        /// Every clip registered through AddAudioClipToList. At destroy they are sent back with sub
        /// command 1 and the list is cleared.
        /// </summary>
        private readonly List<AudioClip> mAudioClips = new List<AudioClip>();
        /// <summary>
        /// Null means not built yet. curPlayWordTrueIdList and curWords call FillCurWords on first
        /// access.
        /// </summary>
        private KeyValueList<int, string> mCurPlayWordTrueIdList;
        private List<string> mCurWords;
        private SimpleLoader mConfLoader;
        /// <summary>
        /// Created on the first OpenGameUI call and reused afterwards.
        /// </summary>
        private IUIAgent mGameUIAgent;
        /// <summary>
        /// Set by every CommitGameUsedTime call and exposed through PlayedDataParam.
        /// </summary>
        private GamePlayedDataParam mPlayedDataParam;
        /// <summary>
        /// Non-null only while the game is paused between levels, waiting for the next ready notice
        /// to run it.
        /// </summary>
        private UnityAction mBreakCallback;
        /// <summary>
        /// Makes LinkPhases run once per instance, even if InitGame is called again.
        /// </summary>
        private bool mIsPhasesLinked;
        /// <summary>
        /// Makes the start stamp and the timer reset happen only on the first ready notice.
        /// </summary>
        private bool mIsStarted;
        /// <summary>
        /// Set by a mid-game CommitGameUsedTime. ResumeTimer restarts the timer only while this is
        /// true.
        /// </summary>
        private bool mIsTimerPaused;
        private string mTimeStartStamp = string.Empty;

        #region 实例化与开始

        /// <summary>
        /// 实例化后由 GameInstanceManager 调用：记录准备通知名，读取当前单词，关联阶段，
        /// 加载配置表后调用 onReady。
        /// </summary>
        /// <param name="readyNoticeName">准备通知名，0 时用预制体上的设置</param>
        /// <param name="isStandalone">游戏自己开始（不受时间线控制），关卡之间不回到时间线</param>
        public void InitGame(int readyNoticeName, bool isStandalone, bool isExperience, Action onReady)
        {
            // 0 keeps the serialized m_ReadyNoticeName. The subscriptions below use whichever
            // value results.
            if (readyNoticeName != 0)
            {
                m_ReadyNoticeName = readyNoticeName;
            }
            IsStandalone = isStandalone;
            IsExperience = isExperience;
            // 当前单词在第一次读取时按当时的任务数据整理
            mCurPlayWordTrueIdList = null;
            mCurWords = null;
            LinkPhases();
            // 重复实例化同一个游戏时只保留一个监听
            NoticeManagerExtensions.RemoveNotice(m_ReadyNoticeName, OnReadyNotice);
            NoticeManagerExtensions.AddNotice(m_ReadyNoticeName, OnReadyNotice);
            NoticeManagerExtensions.RemoveNotice(EventID.GameClose, OnGameClose);
            NoticeManagerExtensions.AddNotice(EventID.GameClose, OnGameClose);

            // With nothing to load, onReady runs at once and mConfLoader stays null.
            if (m_ConfDefs.Length == 0 && m_AssetDefs.Length == 0)
            {
                onReady?.Invoke();
                return;
            }
            // 加载器释放时会回收传入的数组，所以传副本
            ConfDef[] confs = (ConfDef[])m_ConfDefs.Clone();
            AssetDef[] assets = (AssetDef[])m_AssetDefs.Clone();
            mConfLoader = SimpleLoader.GetSimpleLoaderWithDefs(ref confs, ref assets, false);
            mConfLoader.OnLoaded += loader =>
            {
                Singletons<GameInstanceManager>.Instance.AddRes(loader.LoadedABNames);
                // InitConfs reads the serialized m_ConfDefs, not the copies given to the loader.
                // onReady comes after it, so phases can read config on start.
                mGameConfigs.InitConfs(m_ConfDefs);
                onReady?.Invoke();
            };
            // Loading starts only after the OnLoaded handler is attached.
            mConfLoader.StartLoad();
        }

        /// <summary>
        /// 开始游戏：发出准备通知。在关卡之间暂停（回到时间线）时继续游戏，否则开始新的一轮。
        /// </summary>
        public void StartGame()
        {
            SendReadyNotice();
        }

        private void SendReadyNotice()
        {
            // The pooled notice goes back to the pool as soon as SendNotice returns.
            Notice notice = Pooling<Notice>.From();
            notice.SetNoticeName(m_ReadyNoticeName);
            SendNotice(notice);
            Pooling<Notice>.To(notice);
        }

        public void SendNotice(INotice notice)
        {
            // Stamps this foundation as the sender before routing the notice through
            // NoticeManager.
            notice.NoticeSender = this;
            Singletons<NoticeManager>.Instance.SendNotice(notice);
        }

        /// <summary>
        /// 收到准备通知：暂停中则继续，否则从准备阶段（没有时从第一个阶段）开始
        /// </summary>
        private void OnReadyNotice(ref INotice notice)
        {
            if (mBreakCallback != null)
            {
                // The callback is cleared before it is invoked, so a callback that breaks again
                // can park a new one. This path never starts a phase.
                UnityAction callback = mBreakCallback;
                mBreakCallback = null;
                ResumeTimer();
                callback();
                return;
            }
            if (!mIsStarted)
            {
                mIsStarted = true;
                Pooling<GameTimeNotice>.From().GetTimeStamp(ref mTimeStartStamp);
                StartTimer(true);
            }
            // A phase implementing IReadyGamePhase is preferred, then the first listed phase. With
            // no phases, nothing starts.
            IGamePhase first = GetReadyGamePhase();
            if (first == null && m_Phases.Count > 0)
            {
                first = m_Phases[0];
            }
            if (first != null)
            {
                first.PhaseBegin(notice);
            }
        }

        /// <summary>
        /// 游戏自己关闭（单词卡游戏的返回、卡片不足或全部答完）
        /// </summary>
        private void OnGameClose(ref INotice notice)
        {
            // Closes the game through the manager, keyed by this game's ready notice name.
            Singletons<GameInstanceManager>.Instance.CloseGame(m_ReadyNoticeName);
        }

        private void LinkPhases()
        {
            if (mIsPhasesLinked)
            {
                return;
            }
            mIsPhasesLinked = true;
            if (m_Phases.Count == 0)
            {
                // An empty list is filled from child phases, including inactive ones, in hierarchy
                // order.
                m_Phases.AddRange(GetComponentsInChildren<GamePhase>(true));
            }
            // InitGamePhase takes the foundation by ref, so a local copy of this is passed.
            GameFoundation self = this;
            for (int i = 0, count = m_Phases.Count; i < count; i++)
            {
                // Example with phases A, B and C: A gets next B and prev null, B gets C and A, and
                // C gets null and B.
                GamePhase next = i + 1 < count ? m_Phases[i + 1] : null;
                GamePhase prev = i > 0 ? m_Phases[i - 1] : null;
                m_Phases[i].InitGamePhase(ref self, next, prev);
            }
        }

        /// <summary>
        /// 当前单词：真实单词 id 对应单词名
        /// </summary>
        private void FillCurWords()
        {
            // Both collections are recreated first. With no proxy or word ids they stay empty but
            // non-null, so no refill happens later.
            mCurPlayWordTrueIdList = new KeyValueList<int, string>();
            mCurWords = new List<string>();
            ProxyEnMissions proxy = GetProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            if (proxy == null || proxy.WordIDs == null)
            {
                return;
            }
            AllLettersData letters = Singletons<AllLettersData>.Instance;
            string[] trueWords = proxy.TrueWords;
            for (int i = 0; i < trueWords.Length; i++)
            {
                int id;
                // Non-numeric and repeated ids are skipped. For example, "12", "abc", "12" keeps
                // only 12.
                if (!int.TryParse(trueWords[i], out id) || mCurPlayWordTrueIdList.IsContainsKey(id))
                {
                    continue;
                }
                LetterData letter = letters.GetLetterData(id);
                // When no letter data exists for the id, the raw word string is used as the name.
                string name = letter != null ? letter.letterName : trueWords[i];
                mCurPlayWordTrueIdList.Put(id, name);
                mCurWords.Add(name);
            }
        }

        #endregion

        #region 阶段

        public IReadyGamePhase GetReadyGamePhase()
        {
            // Returns the first phase in list order that implements IReadyGamePhase.
            for (int i = 0; i < m_Phases.Count; i++)
            {
                IReadyGamePhase ready = m_Phases[i] as IReadyGamePhase;
                if (ready != null)
                {
                    return ready;
                }
            }
            return null;
        }

        public T GetPhase<T>() where T : GamePhase
        {
            for (int i = 0; i < m_Phases.Count; i++)
            {
                // The "as" cast also matches subclasses of T, so the first such phase wins.
                T phase = m_Phases[i] as T;
                if (phase != null)
                {
                    return phase;
                }
            }
            return null;
        }

        public T GetGamePhase<T>() where T : GamePhase
        {
            return GetPhase<T>();
        }

        /// <summary>
        /// 各阶段做游戏结束的清理（游戏销毁时）
        /// </summary>
        public void ResetPhases()
        {
            for (int i = 0; i < m_Phases.Count; i++)
            {
                // Null entries in the phase list are skipped.
                if (m_Phases[i] != null)
                {
                    m_Phases[i].ResetPhase();
                }
            }
        }

        /// <summary>
        /// 关卡之间回到时间线：测试或游戏自己开始时直接继续，否则暂停计时，
        /// 交还时间线(通知 2065)，收到下一个准备通知时继续。
        /// </summary>
        public void BreakGameAndBackToTL(UnityAction callback, bool isTest)
        {
            // ResumeTimer restarts the timer only if an earlier mid-game commit paused it.
            if (isTest || IsStandalone)
            {
                ResumeTimer();
                callback?.Invoke();
                return;
            }
            // A null callback becomes an empty delegate, so mBreakCallback is still non-null and
            // still marks the pause.
            mBreakCallback = callback ?? delegate { };
            CommonValueNotice<bool> notice = Pooling<CommonValueNotice<bool>>.From();
            notice.Call(Consts.NOTICE_STOP_TIMELINE, false);
            Pooling<CommonValueNotice<bool>>.To(notice);
        }

        #endregion

        #region 配置

        /// <summary>
        /// 配置表 name 中 row 行 col 列的值；表或单元格不存在时为空值
        /// </summary>
        public ValueObject GetConfValueByName(string name, string row, string col)
        {
            // The name is first mapped to a table id through the FIELD_CONFIGS entry, and then the
            // cell is read from that table.
            ValueObject confId = mGameConfigs.GetValue(GameData.FIELD_CONFIGS, name);
            ValueObject value = confId != null ? mGameConfigs.GetConfValue(confId.AsInt, row, col) : null;
            // This never returns null. A missing table or cell yields an empty-string value.
            return value ?? ValueObject.New(string.Empty);
        }

        /// <summary>
        /// 配置表的全部数据
        /// </summary>
        public JSONObject GetDataSource(int confName)
        {
            ModelConfigBase model;
            // An unknown table id, or a null model, gives null.
            return mGameConfigs.ConfigDict.TryGetValue(confName, out model) && model != null ? model.Source : null;
        }

        public T GetProxy<T>(int name) where T : IProxy
        {
            return ApplicationExtensions.GetDataProxy<T>(name);
        }

        public GameData GameConfigs
        {
            get { return mGameConfigs; }
        }

        public ClientConfig curClientConfig
        {
            get
            {
                // Looked up on each access. Gives null when the setting component is not
                // registered.
                GameSettingComponent setting = ComponentSingletons.Get<GameSettingComponent>(CoreConsts.COMP_SETTING);
                return setting != null ? setting.clientConfig : null;
            }
        }

        public KeyValueList<int, string> curPlayWordTrueIdList
        {
            get
            {
                if (mCurPlayWordTrueIdList == null)
                {
                    FillCurWords();
                }
                return mCurPlayWordTrueIdList;
            }
        }

        public List<string> curWords
        {
            get
            {
                if (mCurWords == null)
                {
                    FillCurWords();
                }
                return mCurWords;
            }
        }

        #endregion

        #region 音效

        /// <summary>
        /// 播放游戏音效（音效需先加入列表）
        /// </summary>
        /// <param name="interval">同名音效两次播放的最小间隔(秒)</param>
        public void PlayGameAudio(string soundName, float interval = 0f, bool isBGM = false, Action callback = null, float volume = 1f, bool loop = false)
        {
            SoundNotice notice = Pooling<SoundNotice>.From();
            // The notice is returned to the pool right after PlayAudio.
            notice.PlayAudio(soundName, isBGM, callback, volume, interval, loop);
            Pooling<SoundNotice>.To(notice);
        }

        public void StopGameAudio(string soundName)
        {
            SoundNotice notice = Pooling<SoundNotice>.From();
            // Only the sound name and a non-BGM flag are set before the command is sent.
            notice.IsBGM = false;
            notice.SoundName = soundName;
            notice.SetSubCommand(3);
            Singletons<NoticeManager>.Instance.SendCommand(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, notice);
            Pooling<SoundNotice>.To(notice);
        }

        public void StopBGM()
        {
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.SetSubCommand(6);
            Singletons<NoticeManager>.Instance.SendCommand(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, notice);
            Pooling<SoundNotice>.To(notice);
        }

        public void AddAudioClipToList(AudioClip clip)
        {
            // A null clip is ignored. Otherwise it is wrapped in a one-item list.
            if (clip != null)
            {
                AddAudioClipToList(new List<AudioClip> { clip });
            }
        }

        /// <summary>
        /// 把音效加入可播放列表，游戏销毁时移除
        /// </summary>
        public void AddAudioClipToList(List<AudioClip> clips)
        {
            if (clips == null || clips.Count == 0)
            {
                return;
            }
            // Clips are kept for release at destroy. The notice gets its own copy of the list, not
            // the caller's.
            mAudioClips.AddRange(clips);
            SendSoundList(0, new List<AudioClip>(clips));
        }

        private static void SendSoundList(int subCommand, List<AudioClip> clips)
        {
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.Reinit(clips);
            notice.SetSubCommand(subCommand);
            Singletons<NoticeManager>.Instance.SendCommand(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, notice);
            Pooling<SoundNotice>.To(notice);
        }

        #endregion

        #region 计分、计时与结算

        /// <summary>
        /// 答对次数
        /// </summary>
        public int DataCorrect { get; set; }

        /// <summary>
        /// 答错次数
        /// </summary>
        public int DataMistake { get; set; }

        /// <summary>
        /// 点击阶段(PickShapeClickPhase)是否统计对错：自己统计对错的游戏（如 Game1PickPhase）在预制体上关掉；
        /// 通关后设为 false，之后的点击不再计入
        /// </summary>
        public bool IsCheckMistake
        {
            get { return m_IsCheckMistake; }
            set { m_IsCheckMistake = value; }
        }

        /// <summary>
        /// 星星：没有错 3 颗，错 1 到 2 次 2 颗，更多 1 颗
        /// </summary>
        public int StarNum
        {
            get
            {
                // Example: 0 mistakes gives 3 stars, 1 or 2 give 2, 3 or more give 1. Negative
                // counts also give 3.
                if (DataMistake <= 0)
                {
                    return 3;
                }
                return DataMistake <= 2 ? 2 : 1;
            }
        }

        /// <summary>
        /// 单词卡读错：该卡片分数减一（不低于 0）
        /// </summary>
        public void CutWsScore(int wsId)
        {
            AllLettersData letters = Singletons<AllLettersData>.Instance;
            int score = letters.GetWsScore(wsId);
            // A score of 0 stays 0. A score of 3 becomes 2.
            if (score > 0)
            {
                letters.SetWsScore(wsId, score - 1);
            }
        }

        private void StartTimer(bool isReset)
        {
            // Clears the pause flag whether or not the timer is reset.
            mIsTimerPaused = false;
            GameTimeNotice notice = Pooling<GameTimeNotice>.From();
            notice.StartTimer(isReset);
            Pooling<GameTimeNotice>.To(notice);
        }

        /// <summary>
        /// 关卡之间停下的计时继续累计
        /// </summary>
        private void ResumeTimer()
        {
            if (mIsTimerPaused)
            {
                StartTimer(false);
            }
        }

        /// <summary>
        /// 停止计时并记录用时；游戏结束时(isGameOver)把本局数据发给服务器
        /// </summary>
        public void CommitGameUsedTime(bool isGameOver = true)
        {
            GameTimeNotice notice = Pooling<GameTimeNotice>.From();
            // Game over asks the timer to reset. A mid-game commit keeps the accumulated time.
            notice.isResetTime = isGameOver;
            notice.SetSubCommand(2);
            Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, notice);
            // usedTime is read before the notice goes back to the pool.
            float usedTime = notice.usedTime;
            Pooling<GameTimeNotice>.To(notice);
            // Only a mid-game commit marks the timer as paused for ResumeTimer.
            mIsTimerPaused = !isGameOver;

            // Score is the percentage of correct answers. For example, 3 correct and 1 mistake
            // give 75. With no answers at all, the score is 100.
            mPlayedDataParam = new GamePlayedDataParam
            {
                dataCorrect = DataCorrect,
                dataMistake = DataMistake,
                star = StarNum,
                score = DataCorrect + DataMistake > 0 ? 100f * DataCorrect / (DataCorrect + DataMistake) : 100f,
                usedTime = usedTime,
                timeStartStamp = mTimeStartStamp,
            };
            // The data is only sent for saving when the game is over. A mid-game commit just
            // refreshes PlayedDataParam.
            if (isGameOver)
            {
                "SavePlayedData".Var<GamePlayedDataParam>(mPlayedDataParam).VarEnd<IPlayedData>("PlayedDataNotice");
            }
        }

        /// <summary>
        /// 播放通关结算动画
        /// </summary>
        public void PlaySuccessAnim()
        {
            SuccessAnimNotice notice = Pooling<SuccessAnimNotice>.From();
            // Passes the current StarNum, IsExperience and the serialized game type to the
            // animation.
            notice.PlaySuccessAnim(null, false, StarNum, IsExperience, m_GameType);
            Pooling<SuccessAnimNotice>.To(notice);
        }

        #endregion

        #region 界面与物体

        /// <summary>
        /// 打开（或关闭）游戏操作界面，action 为返回按钮的响应
        /// </summary>
        public IUIAgent OpenGameUI(UnityAction action, bool isOpen = true)
        {
            // The agent and its bundle name are set up once. Every call replaces UIEventArg with
            // the new back action.
            if (mGameUIAgent == null)
            {
                mGameUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("GameUIComponentWidget", "UISystem");
                mGameUIAgent.ABName = Consts.GetUIABName("ui_game_ui_component_widget", true);
            }
            mGameUIAgent.UIEventArg = new GameUIComponentParam() { backAction = action };
            mGameUIAgent.IsOpen = isOpen;
            ((IVaildabel)mGameUIAgent).Vaild = true;
            return mGameUIAgent;
        }

        /// <summary>
        /// 打开或关闭物体上的碰撞体
        /// </summary>
        public void ColliderCon(GameObject target, bool isEnable)
        {
            if (target == null)
            {
                return;
            }
            // Only colliders on the target object itself are switched. Children are not affected.
            Collider[] colliders = target.GetComponents<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = isEnable;
            }
        }

        /// <summary>
        /// 关闭引导
        /// </summary>
        public void CloseGuide()
        {
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_GUIDE_CLOSE);
        }

        #endregion

        private void OnDestroy()
        {
            // Listeners are removed first, so no notice reaches a half-destroyed game.
            NoticeManagerExtensions.RemoveNotice(m_ReadyNoticeName, OnReadyNotice);
            NoticeManagerExtensions.RemoveNotice(EventID.GameClose, OnGameClose);
            ResetPhases();
            if (mAudioClips.Count > 0)
            {
                // A copy of the registered clips is sent before the list is cleared.
                SendSoundList(1, new List<AudioClip>(mAudioClips));
                mAudioClips.Clear();
            }
            if (mConfLoader != null)
            {
                // The loader is disposed only if InitGame created one.
                mConfLoader.Dispose();
                mConfLoader = null;
            }
            mGameConfigs.Dispose();
            mBreakCallback = null;
        }

        public int ReadyNoticeName
        {
            get { return m_ReadyNoticeName; }
        }

        public float CameraZ
        {
            get { return m_CameraZ; }
        }

        public GamePlayedDataParam PlayedDataParam
        {
            get { return mPlayedDataParam; }
        }

        /// <summary>
        /// 游戏自己开始，不受课程时间线控制
        /// </summary>
        public bool IsStandalone { get; private set; }

        /// <summary>
        /// Passed to the success animation.
        /// </summary>
        public bool IsExperience { get; private set; }
    }
}
