/*
 * Pooled notice that carries an IUpdate in Value, exposed as Target, under a sealed constant Name
 * that SetNoticeName cannot change. Purge and Revert both clear Target, so a reused instance keeps
 * no earlier updater.
 */
using System.Runtime.CompilerServices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Framework.Cores.Notices
{
    public class RemoveUpdaterNotice : CommonValueNotice<IUpdate>,IUpdateNotice
    {
        public sealed override int Name
        {
            get { return -1004; }
        }

        public IUpdate Target
        {
            get
            {
                return Value;
            }
            set { Value = value; }
        }

        protected override void Purge()
        {
            base.Purge();
            Target = null;
        }

        public override void Revert()
        {
            base.Revert();
            Target = null;
        }

        public void Reinit(IUpdate target)
        {
            Target = target;
        }
    }
}
