/*
 * Handles the play-success-animation sub-command. It copies the notice's completion callback, game
 * type and experience flag into a GameSettlementUIArg and picks a star count. It then opens the
 * "GameSettlement" view from "ui_transfer_page" through ViewLoader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 成功回调
    /// </summary>
    public class SuccessAnimCommand : Command
    {
        public override int Name
        {
            get
            {
                return Consts.COMMAND_GAME_SUCCESSANIM;
            }
        }

        public const int SUB_PLAY_SUCCESS_ANIM = 0;
        public SuccessAnim successAnim;
        /// <summary>
        /// Star count used by the last play.
        /// </summary>
        int starNum = 0;

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            var notice = param as SuccessAnimNotice;
            int subCmd = param.SubCommand;
            switch (subCmd)
            {
                case SUB_PLAY_SUCCESS_ANIM:
                    {
                        var arg = new GameSettlementUIArg
                        {
                            animComplete = notice.m_SuccessComplete,
                        };
                        // A star count of 0 in the notice means random; the int overload of
                        // Random.Range excludes its upper bound, so the result is 1, 2 or 3.
                        if (notice.starNum == 0)
                        {
                            starNum = Random.Range(1, 4);
                        }
                        else
                        {
                            starNum = notice.starNum;
                        }

                        arg.starNum = starNum;
                        arg.gameType = notice.gameType;

                        arg.isExperience = notice.isExperience;
                        // This command is passed along with the argument and view names.
                        ViewLoader.CheckUpdateAndOpenView(arg, "ui_transfer_page"
                            , "GameSettlement", this);
                    }
                    break;
                // Other sub-commands are ignored.
                default:
                    break;
            }
        }
    }
}
