/*
 * Wraps IOCManager calls as extension methods on strings, ints, notices, delegates and
 * MonoBehaviours, so a key or notice name can lead a fluent call. Most methods pass their
 * arguments straight through. The few with logic drop notices whose Name is int.MaxValue, supply a
 * shared default binder for resolvers, and unregister handlers by reading their
 * RegisterNotification attributes. Every MonoBehaviour overload ignores its receiver and only
 * gives components a call syntax.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;

public static class IOCExtensions
{
    public static InterfaceT Appoints<InterfaceT>(this string key, string alias = "", InterfaceT target = default)
    {
        return IOCManager.Appoint(key, target, alias);
    }

    /// <summary>
    /// target is not used; this overload only lets a MonoBehaviour appoint with method-call syntax.
    /// </summary>
    public static InterfaceT Appoints<InterfaceT>(this UnityEngine.MonoBehaviour target, string key, string alias = "", InterfaceT value = default)
    {
        return IOCManager.Appoint(key, value, alias);
    }

    public static ValueType Emit<ValueType>(this string key, ValueType target = default, string alias = "", string appointAlias = "")
    {
        return IOCManager.Emit(key, target, alias, appointAlias);
    }

    public static ResultT Emit<ValueType, ResultT>(this string key, ValueType target = default, string alias = "", string appointAlias = "")
    {
        return IOCManager.Emit<ValueType, ResultT>(key, target, alias, appointAlias);
    }

    public static void SendByAppoint(this int noticeName)
    {
        IOCManager.SendNotice(noticeName);
    }

    public static void SendNoticeByAppoint(this INotice target)
    {
        // In these extensions, int.MaxValue stands for an unset notice name, so such a notice is
        // dropped without being sent.
        if (target.Name == int.MaxValue)
        {
            return;
        }
        IOCManager.SendNotice(target);
    }

    public static void SendNotice<ValueT>(this int noticeName, ValueT value, string alias, INoticeSender noticeSender = null)
    {
        IOCManager.SendNotice<ValueT>(noticeName, value, alias, noticeSender);
    }

    /// <summary>
    /// Shared owner passed to IOCManager.AddResolve when the caller gives no binder, so every such
    /// resolver is registered under this one object.
    /// </summary>
    private static readonly object IOCCommonBinder = new();

    private static readonly System.Type RegisterAttristerType = typeof(Jalnera.AppointerIOC.Attributes.RegisterNotification);

    public static void AddNotices(this UnityEngine.MonoBehaviour target, Jalnera.Framework.Managers.NoticeDelegate noticeDelegate)
    {
        IOCManager.AddNotices(noticeDelegate);
    }

    public static void AddNotices(this Jalnera.Framework.Managers.NoticeDelegate target)
    {
        IOCManager.AddNotices(target);
    }

    public static void RemoveNotices(this Jalnera.Framework.Managers.NoticeDelegate target)
    {
        // Unregisters by the notice names listed in RegisterNotification attributes on the
        // delegate's method. inherit is false, so attributes on base declarations of an override
        // are not seen. Removal goes through NoticeManager rather than IOCManager, and a method
        // with no such attribute removes nothing.
        var methodInfo = target.Method;
        var attrs = methodInfo.GetCustomAttributes(RegisterAttristerType, false);
        int attrCount = attrs.Length;
        for (int i = 0; i < attrCount; i++)
        {
            int noticeName = (attrs[i] as Jalnera.AppointerIOC.Attributes.RegisterNotification).NoticeName;
            NoticeManagerExtensions.RemoveNotice(noticeName, target);
        }
    }

    public static void RemoveNotices(this int target, Jalnera.Framework.Managers.NoticeDelegate noticeDelegate)
    {
        IOCManager.RemoveNotices(target, noticeDelegate);
    }

    public static void ContainersReady(this UnityEngine.MonoBehaviour target, System.Action callback)
    {
        IOCManager.OnContainersReady(callback);
    }

    public static void AddResolve<T>(this string alias, string resolverName, ContainerIOCDelegate<T> containerIOCDelegate, bool onlyOnce = true, object binder = null)
    {
        if (binder == null)
        {
            binder = IOCCommonBinder;
        }
        IOCManager.AddResolve(binder, containerIOCDelegate, resolverName, alias, onlyOnce);
    }

    public static T Resolve<T>(this string alias, string resolverName = "")
    {
        return IOCManager.Resolve<T>(alias, resolverName);
    }

    public static void Store<T>(this string alias, IPoolItem instance)
    {
        IOCManager.Store<T>(alias, instance);
    }

    /// <summary>
    /// Stores under the type the instance is held as (the interface it was resolved by).
    /// </summary>
    public static void Store<T>(this string alias, T instance)
    {
        // The as cast gives null when the instance does not implement IPoolItem, and that null is
        // what IOCManager receives.
        IOCManager.Store<T>(alias, instance as IPoolItem);
    }
}
