/*
 * Starts mission state machines on request. SUB_START_MISSION only subscribes to the
 * mission-FSM-run notice, and the machine itself is created when that notice arrives.
 * SUB_GET_STAGE_GAME_CONFIG just logs a placeholder message.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
namespace Jalnera.Game
{
    /// <summary>
    /// 任务(副本）管理
    /// </summary>
    public class MissionsCommand : Command
    {
        #region ******** Sub Command 子命令编码 ********
        /// <summary>
        /// 任务(副本的流程开始，更新任务(副本）状态，
        /// 向当前任务（副本）的分支发送配置数据，用以加载
        /// 指定任务的顺序流程)
        /// </summary>
        public const int SUB_START_MISSION = 0;
        /// <summary>
        /// 取得随机出来的关卡顺序
        /// </summary>
        public const int SUB_GET_STAGE_GAME_CONFIG = 1;
        #endregion

        /// <summary>
        /// Replaced by a new instance each time the run notice is handled after a start request.
        /// </summary>
        private MissionStateMachine mMissionFSM;

        /// <summary>
        /// 命令初始化
        /// </summary>
        /// <param name="controller"></param>
        public override void InitCommand(Framework.Interfaces.IController controller)
        {
            base.InitCommand(controller);
        }
        /// <summary>
        /// 命令执行
        /// </summary>
        /// <param name="param"></param>
        public override void Execute(Framework.Interfaces.ICommandParam param)
        {
            base.Execute(param);
            switch (param.SubCommand)
            {
                case SUB_START_MISSION:
                    // Each start request arms the handler for a single run notice; without one,
                    // the notice is not acted on here.
                    mNoticeManager.Register(Consts.NOTICE_MISSION_FSM_RUN, OnMissionFSMRun);
                    break;
                case SUB_GET_STAGE_GAME_CONFIG:
                    DebugUtils.LogInColor("todo: Get stage game config");
                    break;
                default:
                    break;
            }
        }

        private void OnMissionFSMRun(ref Framework.Interfaces.INotice param)
        {
            mMissionFSM = new MissionStateMachine();
            // The handler unsubscribes itself before running, so a second run notice needs another
            // SUB_START_MISSION.
            mNoticeManager.Unregister(Consts.NOTICE_MISSION_FSM_RUN, OnMissionFSMRun);
            mMissionFSM.Run();
        }

        public override int Name => Consts.COMMAND_MISSIONS;
    }
}
