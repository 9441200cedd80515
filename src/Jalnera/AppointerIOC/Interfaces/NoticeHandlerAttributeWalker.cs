using System.Collections.Generic;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// Called for each listener whose RegisterNotification matches the notice being walked.
    /// </summary>
    public delegate void NoticeHandlerAttributeWalker<T>(ref INotice notice, ref NoticeDelegate delegateItem,
        ref RegisterNotification attribute, ref NoticeAttributeHolder attributeHolder,
        ref List<NoticeAttributeHolder> attributeHolderList, bool checkAutoInvaids);
}
