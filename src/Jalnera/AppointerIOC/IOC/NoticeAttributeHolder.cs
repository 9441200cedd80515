/*
 * Pooled record pairing a RegisterNotification attribute with the delegate it registers.
 * willDeleteFrom is the list holding the record, so Dispose or Revert removes it from that list
 * and then clears every field.
 */
using System.Collections.Generic;

using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.AppointerIOC.IOC
{
    public class NoticeAttributeHolder : IPoolItem
    {
        public RegisterNotification attribute;
        public NoticeDelegate noticeDelegate;
        /// <summary>
        /// Reads through attribute, so it throws once Purge has set attribute to null.
        /// </summary>
        public bool OnlyOnce { get => attribute.OnlyOnce; }
        public List<NoticeAttributeHolder> willDeleteFrom;

        public NoticeAttributeHolder() : base()
        {
        }

        private void Purge()
        {
            if (willDeleteFrom != null)
            {
                willDeleteFrom.Remove(this);
            }

            attribute = null;
            noticeDelegate = null;
            willDeleteFrom = null;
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
