/*
 * Notice with the fixed name 2010 that hands a DragShapeStart to listeners. Reinit stores the
 * reference, and both Purge and Revert set it back to null, so cleanup drops it whichever path
 * runs.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    public class DragShapeReadyNotice : Notice
    {
        DragShapeStart mDragShapeStart;

        protected override void Purge()
        {
            base.Purge();
            mDragShapeStart = null;
        }

        /// <summary>
        /// Only replaces the reference; the notice name and other base state are left as they are.
        /// </summary>
        public void Reinit(DragShapeStart dragShapeStart)
        {
            mDragShapeStart = dragShapeStart;
        }

        public override void Revert()
        {
            base.Revert();
            mDragShapeStart = null;
        }

        public override int Name
        {
            get
            {
                return 2010;
            }
        }

        public DragShapeStart DragShapeStart
        {
            get
            {
                return mDragShapeStart;
            }
        }

    }

}
