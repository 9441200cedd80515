/*
 * Pooled notice that carries an IUpdate in the inherited Value, exposed as Target. Name is a
 * sealed constant, so SetNoticeName never changes what this notice reports. Revert and Purge both
 * clear Target, so a reused instance holds no earlier updater.
 */
using System.Runtime.CompilerServices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Framework.Cores.Notices
{
    public class AddUpdaterNotice : CommonValueNotice<IUpdate>,IUpdateNotice
    {
        public sealed override int Name
        {
            get { return -1003; }
        }

        public IUpdate Target
        {
            get
            {
                return Value;
            }
            set { Value = value; }
        }

        public void Reinit(IUpdate target)
        {
            Target = target;
        }

        public override void Revert()
        {
            base.Revert();
            Target = null;
        }

        protected override void Purge()
        {
            base.Purge();
            Target = null;
        }
    }
}
