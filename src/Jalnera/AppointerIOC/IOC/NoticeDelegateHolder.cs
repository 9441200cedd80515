/*
 * Pooled request to add or remove a notice handler: Commit sends the holder itself to the
 * "OnAddNotice" or "OnRemoveNotice" appointer, depending on IsRegister.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;

namespace Jalnera.AppointerIOC.IOC
{
    public class NoticeDelegateHolder : IPoolItem, INoticeDelegateHolder
    {
        public NoticeDelegate NoticeMethod { get; set; }

        public int NoticeName { get; set; }


        public bool IsRegister { get; set; }

        private string mMethodKey;

        public void Commit()
        {
            mMethodKey = IsRegister == true ? "OnAddNotice" : "OnRemoveNotice";
            IOCManager.Appoint<INoticeDelegateHolder>(mMethodKey, this);
        }

        private void Purge()
        {
            // Dispose and Revert reset the name to int.MaxValue and drop the method; IsRegister is
            // not reset, so a reused holder keeps its last direction.
            NoticeName = int.MaxValue;
            NoticeMethod = null;
        }

        public void Dispose()
        {
            Purge();
        }

        public void Revert()
        {
            Purge();
        }
    }
}
