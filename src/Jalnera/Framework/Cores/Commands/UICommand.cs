/*
 * UI command registered under CoreConsts.COMMAND_UI whose initialisation and execution both only
 * defer to the base Command.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalnera.Framework.Cores.Commands
{
    using Components.Cores;
    using Interfaces;
    using Managers;
    using Notices;
    using Tools;

    public class UICommand : Command
    {

        #region Command Conmmand 
        public override int Name
        {
            get { return CoreConsts.COMMAND_UI; }
        }

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
        }

        /// <summary>
        /// Every subcommand is left to the base Execute; nothing here reads param.
        /// </summary>
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
        }
        #endregion
    }
}
