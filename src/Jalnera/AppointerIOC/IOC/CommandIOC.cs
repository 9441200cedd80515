/*
 * Maps the ICommandParam interface to pooled Notice instances. After setup it installs an
 * appointer that forwards each ICommandParam passed to it to the notice manager's SendCommand. The
 * param's ControllerName and CommandName select where the command goes.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.AppointerIOC.IOC
{
    [ContainerInitPriority(15)]
    public class CommandIOC : ContainerIOC
    {
        private NoticeManager mNoticeManager;
        public CommandIOC()
        {
            mNoticeManager = Singletons<NoticeManager>.Instance;
        }

        public override void Start()
        {
            base.Start();
            // Under the alias "CommandParam", Notice is the concrete type. The pooling object is
            // stored on the resolvable and handed to CreateInstance on every Resolve.
            Register<Notice, ICommandParam>("CommandParam", Pooling<Notice>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<ICommandParam>(this, OnSendCommand);
        }


        private void OnSendCommand<InterfaceT>(ref InterfaceT target)
        {
            ICommandParam param = target as ICommandParam;
            mNoticeManager.SendCommand(param.ControllerName, param.CommandName, param);
        }
    }
}
