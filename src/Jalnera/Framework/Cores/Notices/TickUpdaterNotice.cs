/*
 * Static helpers that add or remove an IUpdate from the tick updater. Each takes a notice from the
 * pool, sends the target under FNOTICE_ADD_TICKS_UPDATER or FNOTICE_REMOVE_TICKS_UPDATER through
 * SetValueAndSend, and returns the notice to the pool straight away. A null target returns before
 * any notice is taken.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Notices
{
    public class TickUpdaterNotice : CommonValueNotice<IUpdate>
    {
        public static void AddTicksUpdater(IUpdate target)
        {
            if (target == null)
                return;
            var notice = Pooling<TickUpdaterNotice>.From();
            notice.SetValueAndSend(CoreConsts.FNOTICE_ADD_TICKS_UPDATER,target,true);
            Pooling<TickUpdaterNotice>.To(notice);
        }

        public static void RemoveTicksUpdater(IUpdate target)
        {
            if (target == null)
                return;
            var notice = Pooling<TickUpdaterNotice>.From();
            notice.SetValueAndSend(CoreConsts.FNOTICE_REMOVE_TICKS_UPDATER, target, true);
            Pooling<TickUpdaterNotice>.To(notice);
        }
    }
}
