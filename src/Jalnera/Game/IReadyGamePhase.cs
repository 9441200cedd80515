using Jalnera.Game;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏阶段
    /// <para>状态切换(如 wait --> start)</para>
    /// <para>开场动画(开场动画完成后会发出 INotice.DidFinishNotice 通知)</para>
    /// <para>结束通过动画(结束通过动画完成后会发出 INotice.DidFinishNotice 通知)</para>
    /// </summary>
    public interface IReadyGamePhase : IGamePhase
    {
        /// <summary>
        /// Splits the phase into sections; the default is 1.
        /// </summary>
        void InitSections(int count = 1);

        /// <summary>
        /// 进入下一关
        /// </summary>
        void NextLevel();

        /// <summary>
        /// Index of the next stage.
        /// </summary>
        int StageNext { get; set; }

        /// <summary>
        /// 是否处于测试阶段
        /// </summary>
        bool IsTest { get; }

        /// <summary>
        /// Id of the current stage.
        /// </summary>
        string GameStageID { get; set; }

        /// <summary>
        /// 当前播放索引
        /// </summary>
        int CurPlayIndex { get; }

        /// <summary>
        /// Animations played at the start.
        /// </summary>
        AnimList StartAnimList { get; }

        /// <summary>
        /// Animations played on passing.
        /// </summary>
        AnimList PassAnimList { get; }

        /// <summary>
        /// Sections of the mission.
        /// </summary>
        MissionSections MissionSections { get; }

        /// <summary>
        /// Parameters for the ready phase.
        /// </summary>
        ReadyParam ReadyParam { get; }
	}
}
