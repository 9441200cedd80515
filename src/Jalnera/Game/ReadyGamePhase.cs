/*
 * Steps through the serialized levels with a count that starts at 1. Each start picks the level
 * for the current count, plays its start animations if there are any, and passes the shared
 * ReadyParam on with Next. NextLevel moves the count and the mission sections forward together,
 * and Purge resets the count, the level and StageNext.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 准备阶段：游戏的第一个阶段。GameFoundation 收到准备通知(ReadyNoticeName)或重新触发 PhaseStart 时
    /// 开始第 curCount 关：取出当前关卡、播放开场动画，然后把 ReadyParam 交给下一个阶段。
    /// NextLevel 把 curCount 加一；把 curCount 设回 1 即从头开始。换关时其余阶段不清理：各阶段在 OnPhaseStart
    /// 里准备本关，Purge 只在游戏销毁时执行。
    /// </summary>
    public class ReadyGamePhase : GamePhase, IReadyGamePhase
    {
        [SerializeField]
        private List<LevelComponent> m_Levels = new List<LevelComponent>();

        /// <summary>
        /// 测试阶段：关卡之间不回到时间线，直接继续
        /// </summary>
        [SerializeField]
        private bool m_IsTest;

        [SerializeField]
        private MissionSections m_MissionSections = new MissionSections();

        /// <summary>
        /// One instance is reused for every level and handed to the next phase, so later phases see
        /// the count and level set here.
        /// </summary>
        private readonly ReadyParam mReadyParam = new ReadyParam { curCount = 1 };

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // Only the first level reads the stage id; later levels keep whatever GameStageID
            // holds. A missing proxy or an empty stage list sets it to empty.
            if (mReadyParam.curCount == 1)
            {
                // 第一关从课程当前的关卡开始，之后由游戏按配置改为下一关卡
                ProxyEnMissions proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                string[] stages = proxy != null ? proxy.StageIDs : null;
                GameStageID = stages != null && stages.Length > 0 ? stages[0] : string.Empty;
            }
            // Set before the animations play, so the level travels with the param even when the
            // animations finish later.
            mReadyParam.levelParam = CurLevel;

            AnimList startAnims = StartAnimList;
            if (startAnims != null)
            {
                startAnims.PlayAnims(OnStartAnimsDone);
            }
            else
            {
                OnStartAnimsDone();
            }
        }

        private void OnStartAnimsDone()
        {
            // Read before Next so the check uses the count that this start was made with.
            bool isFirst = mReadyParam.curCount == 1;
            Next(mReadyParam);
            if (isFirst)
            {
                // 第一关的阶段已经开始并在等待时，发出游戏开始通知
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_START);
            }
        }

        public void InitSections(int count = 1)
        {
            m_MissionSections.InitConfig(count);
        }

        /// <summary>
        /// 进入下一关：计数加一；已经标记为最后一关(StageNext == -1)或关卡用完时 StageNext 为 -1
        /// </summary>
        public void NextLevel()
        {
            m_MissionSections.NextSection();
            mReadyParam.curCount++;
            // Example with three levels: counts 2 and 3 leave StageNext as it is, and count 4 sets
            // it to -1. With no levels, or when StageNext is already -1, nothing changes.
            if (StageNext != -1 && m_Levels.Count > 0 && mReadyParam.curCount > m_Levels.Count)
            {
                StageNext = -1;
            }
        }

        protected override void Purge()
        {
            base.Purge();
            // Resetting to the first-level state makes the next start read the stage id again and
            // dispatch the start notice again.
            StageNext = 0;
            mReadyParam.curCount = 1;
            mReadyParam.levelParam = null;
        }

        private LevelComponent CurLevel
        {
            get
            {
                // With no levels there is no current level and no animation, so OnPhaseStart calls
                // OnStartAnimsDone at once.
                if (m_Levels == null || m_Levels.Count == 0)
                {
                    return null;
                }
                // 第 curCount 次进入对应第 curCount 关，超出时停在最后一关
                return m_Levels[Mathf.Clamp(mReadyParam.curCount - 1, 0, m_Levels.Count - 1)];
            }
        }

        public int StageNext { get; set; }

        /// <summary>
        /// 游戏自己开始（不受时间线控制，如课程的游戏环节）时也处于测试阶段
        /// </summary>
        public bool IsTest
        {
            // True when the inspector flag is on or when the foundation runs standalone. With no
            // foundation, only the flag counts.
            get { return m_IsTest || Foundation != null && Foundation.IsStandalone; }
        }

        public string GameStageID { get; set; }

        public int CurPlayIndex
        {
            get { return mReadyParam.curCount; }
        }

        public AnimList StartAnimList
        {
            get
            {
                LevelComponent level = CurLevel;
                return level != null ? level.startAnimList : null;
            }
        }

        public AnimList PassAnimList
        {
            get
            {
                LevelComponent level = CurLevel;
                return level != null ? level.passAnimList : null;
            }
        }

        public MissionSections MissionSections
        {
            get { return m_MissionSections; }
        }

        public ReadyParam ReadyParam
        {
            get { return mReadyParam; }
        }
    }
}
