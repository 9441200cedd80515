/*
 * Command for game data. Sub command 0 initializes the config proxy, and sub command 1 hands
 * finished-game data to the SaveGameResult appointment. Other sub codes are ignored.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏数据指令（GameDataController 106 的 1010）
    /// </summary>
    public class GameDataCommand : Command
    {
        #region ******** Sub Command 子命令编码 ********
        /// <summary>
        /// 平台开始时建立配置表代理(201)，各数据代理从它取表
        /// </summary>
        public const int SUB_INIT_CONFIG_PROXY = 0;
        /// <summary>
        /// 存储游戏得分：把游戏结束的数据交给网络层存储并上传（SaveGameResult）
        /// </summary>
        public const int SUB_SAVE_PLAYED_DATA = 1;
        #endregion

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            // Dispatch depends only on SubCommand. Unknown codes fall to the empty default.
            switch (param.SubCommand)
            {
                case SUB_INIT_CONFIG_PROXY:
                    ApplicationExtensions.GetDataProxy<ProxyConfigModels>(Consts.PROXY_CONFIG).InitProxy();
                    break;
                case SUB_SAVE_PLAYED_DATA:
                    // The param is forwarded with an "as" cast, so it arrives as null when the
                    // param does not implement IPlayedData.
                    IOCExtensions.Appoints<IPlayedData>("SaveGameResult", "PlayedDataNotice", param as IPlayedData);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The command registers under COMMAND_GAME_DATA.
        /// </summary>
        public override int Name => Consts.COMMAND_GAME_DATA;
    }
}
