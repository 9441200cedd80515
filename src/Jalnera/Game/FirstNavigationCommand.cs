/*
 * Drives the island navigation flow: a NavigationNotice selects a sub-command, and each case works
 * through the MoveDirector that the notice supplied at initialisation. SUB_INIT_ISLANDS has to run
 * first, because it stores the director, the profile proxy and the "MoveDirector" client config
 * that the moving, sound and visibility cases read. Welcome sounds are picked from that config.
 * Their name is kept in mCurrentSound, so a later stop request can target the sound most recently
 * started.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 初始导航流程命令
    /// </summary>
    [System.Obsolete("Will delete")]
    public class FirstNavigationCommand : Command
    {
        public const int SUB_INIT_ISLANDS = 0;
        /// <summary>
        /// 刷新下一页
        /// </summary>
        public const int SUB_GO_NEXT_ISLAND = 1;
        /// <summary>
        /// 退出本流程
        /// </summary>
        public const int SUB_EXIT_NAVIGATION = 2;

        public const int SUB_VISABLE_ISLAND = 3;
        /// <summary>
        /// n 代表刷新岛屿 n... 跳，刷新背包
        /// 第一次开始移动
        /// </summary>
        public const int SUB_FIRST_START_MOVING = 4;
        /// <summary>
        /// continue 继续上次游戏（或 n 代表刷新岛屿 n... 跳，刷新背包）
        /// 继续岛屿流程
        /// </summary>
        public const int SUB_CONTINUE_GAME = 5;
        /// <summary>
        /// 以非播放完毕的方式停止当前欢迎词
        /// </summary>
        public const int SUB_STOP_CURRENT_WELCOM_SOUND = 6;

        #region 局部变量
        /// <summary>
        /// Counts the islands moved to by SUB_GO_NEXT_ISLAND; GoToNextIsland stops advancing once
        /// this reaches the director's IslandsCount.
        /// </summary>
        private int mCurrentIslandIndex = 0;
        private string[] mIslandsID;

        private MoveDirector m_MovDirector;
        private ModelConfigBase mTableIslands;
        private ProfileProxy mProxy;
        private JSONObject mConfig;
        /// <summary>
        /// Name of the last welcome sound started, used by SUB_STOP_CURRENT_WELCOM_SOUND; it stays
        /// empty until a sound has played.
        /// </summary>
        private string mCurrentSound = string.Empty;
        #endregion
        /// <summary>
        /// All notice will be sended here
        /// </summary>
        /// <param name="param">notice(include params) and SubCommand </param>
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            // This is null when the parameter is not a NavigationNotice, and the init,
            // next-island, visibility and first-start cases all dereference it.
            NavigationNotice currentNotice = param as NavigationNotice;

            switch (param.SubCommand)
            {
                default:
                    break;
                case SUB_INIT_ISLANDS:
                    InitNav(currentNotice);
                    break;
                case SUB_GO_NEXT_ISLAND:
                    // The welcome sound is chosen and started before the move, so it plays even
                    // when the island limit blocks the move.
                    PlayWelcomeSound();
                    GoToNextIsland(currentNotice.OffsetValue);
                    break;
                case SUB_EXIT_NAVIGATION:
                    if (m_MovDirector != null)
                    {
                        m_MovDirector.Dispose();
                    }
                    break;
                case SUB_VISABLE_ISLAND:
                    IsShowIsland(ref currentNotice);
                    break;
                case SUB_FIRST_START_MOVING:
                    // The first move does not advance mCurrentIslandIndex; once the director
                    // finishes moving, the callback shows the current letter.
                    m_MovDirector.StartMoving(currentNotice.OffsetValue, () =>
                    {
                        m_MovDirector.ShowCurrentLetter();
                    });
                    // The first visit uses the single "island_welcom_first_sound" entry instead of
                    // a random one, and records it so it can be stopped.
                    mCurrentSound = mConfig["island_welcom_first_sound"].str;
                    "PlayAudio".Var(mCurrentSound).VarEnd<ISoundNotice>("SoundNotice", null);
                    break;
                case SUB_CONTINUE_GAME:
                    PlayWelcomeSound();
                    m_MovDirector.EnableIslandTouch();
                    m_MovDirector.ShowCurrentLetter();
                    break;
                case SUB_STOP_CURRENT_WELCOM_SOUND:
                    "StopAudio".Var(mCurrentSound).VarEnd<ISoundNotice>("SoundNotice", null);
                    break;
            }
        }
        #region ************ 私有方法 ************
        /// <summary>
        /// 隔离岛屿角色的显示
        /// </summary>
        /// <param name="notice"></param>
        private void IsShowIsland(ref NavigationNotice notice)
        {
            // The director's active flag always follows the notice; the day or night state and the
            // background audio are only refreshed when the island becomes visible.
            m_MovDirector.IsActive = notice.IsVisableIsland;
            if (notice.IsVisableIsland)
            {
                m_MovDirector.IsDaytime = mProxy.IsDaytime;
                // The sound notice is borrowed from the pool only for this call and returned right
                // after PlayAudio.
                var soundNotice = Pooling<SoundNotice>.From();
                soundNotice.PlayAudio(mProxy.IsDaytime ? "ui_bg" : "ui_bg_night", true);
                Pooling<SoundNotice>.To(soundNotice);
            }
        }
        /// <summary>
        /// 播放岛屿四个语句之一
        /// </summary>
        private void PlayWelcomeSound()
        {
            var soundNotice = Pooling<SoundNotice>.From();
            // The integer overload excludes the upper bound, so index is 0 to 3 and the key is one
            // of "island_welcom_sound_0" to "island_welcom_sound_3".
            var index = Random.Range(0, 4);
            mCurrentSound = mConfig["island_welcom_sound_" + index].str;
            soundNotice.PlayAudio(mCurrentSound);
            Pooling<SoundNotice>.To(soundNotice);
        }

        /// <summary>
        /// 导航界面初始化 需要岛屿的显示顺序数据
        /// </summary>
        /// <param name="notice"></param>
        public void InitNav(NavigationNotice notice)
        {
            // The island table is fetched only once and reused on later initialisations.
            if (mTableIslands == null)
            {
                ProxyEnMissions dataProxy = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                mTableIslands = dataProxy.GetTabelModel(Consts.TABLE_EN_ISLAND);
            }

            mProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            m_MovDirector = notice.Director;
            m_MovDirector.IsDaytime = mProxy.IsDaytime;
            if (m_MovDirector == null)
            {
                Debug.LogFormat("<color=red>Error: MoveDirector is null</color>");
            }
            mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("MoveDirector");
        }

        public void GoToNextIsland(int index)
        {
            // With IslandsCount 3, the first three calls each move and raise the counter to 3; a
            // fourth call does nothing.
            if (mCurrentIslandIndex < m_MovDirector.IslandsCount)
            {
                mCurrentIslandIndex++;
                m_MovDirector.StartMoving(index, () =>
                {
                    m_MovDirector.ShowCurrentLetter();
                });

                ProxyEnMissions dataProxy = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
                // Every move started here resets the missions proxy's current word.
                dataProxy.ResetCurrentWord();
            }
        }
        #endregion

        public override int Name => Consts.COMMAND_FIRST_NAVIGATION;
    }
}
