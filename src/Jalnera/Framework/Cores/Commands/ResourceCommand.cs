/*
 * Registers under the resource command name and accepts three sub-command identifiers, for loading
 * config, loading resources and committing a load. Execute runs the base handling and then
 * switches on SubCommand; no case does anything further, and InitCommand and Purge only forward to
 * the base class.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using Notices;
    using Loaders;
    using Tools;
    using Managers;
    using UnityEngine.SceneManagement;
    using UnityEngine.Events;
    using ObjectPool;
    using Interfaces;

    public class ResourceCommand : Command
    {
        public const int SUB_LOAD_CONFIG                = 0;
        public const int SUB_LOAD_RES                   = 1;
        public const int SUB_COMMIT_LOAD                = 2;

        public override int Name { get { return CoreConsts.COMMAND_RESOURCE; } }

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
        }

        protected override void Purge()
        {
            base.Purge();
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            switch(param.SubCommand)
            {
                case SUB_LOAD_CONFIG:
                break;
                case SUB_LOAD_RES:
                break;
                case SUB_COMMIT_LOAD:
                break;
            }
        }

    }

}
