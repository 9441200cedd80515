/*
 * Builds a fluent chain of typed parameters for a named call and passes it through the IOC layer.
 * Var or VarEmpty on a string takes a pooled AppointerMethodParams, tags it with that string as
 * its ID and queues the first pooled item; Var on an item appends further items through it.
 * ParamsEnd and the VarEnd forms register the owner by emitting AddMethodParams, and the VarEnd
 * forms then call its MethodName by Emit or Appoints. The receiver finds the owner by ID through
 * GetMethodParamsByID, reads values with GetVar, and pools it again with ReleaseVars or GetVar's
 * isRelease flag.
 */
using UnityEngine;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.ObjectPool;

public static class MethodParmsExtensions
{
    /// <summary>
    /// Keys and aliases shared by the registering and lookup calls below; both sides must use the
    /// same strings for a chain to be found.
    /// </summary>
    private const string METHO_NAME_ADD_METHOD_PARAMS = "AddMethodParams";
    private const string METHO_NAME_GET_METHOD_PARAMS_BY_ID = "GetMethodParamsByID";
    private const string ALIAS_NAME_GET_METHOD_PARAM_NOTICE = "GetMethodParamsNotice";
    private const string ALIAS_NAME_STRING_NOTICE_METHOD_PARAMS = "GetStringNotice_MethodParams";
    private const string ALIAS_NAME_NOTICE = "Notice";

    // 创建一个参数链
    /// <summary>
    /// 创建一个参数链
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static IParamQueueItem Var<T>(this string target, T value)
    {
        AppointerMethodParams methodParams = Pooling<AppointerMethodParams>.From(null);
        methodParams.SetMethodID(target);
        // The caller chains on the returned item, not on methodParams, so later Var calls reach
        // the owner through it. Example: "Move".Var(1).Var(2f).End() makes one owner tagged "Move"
        // that holds an int item and then a float item, registers it, and appoints its MethodName
        // under the alias "Notice".
        var item = Pooling<AppointerMethodParamItem<T>>.From(null).Reinit(value);
        item.AddToQueue(ref methodParams);
        return item;
    }

    /// <summary>
    /// 创建一个参数链
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <returns></returns>
    public static IParamQueueItem VarEmpty<T>(this string target)
    {
        AppointerMethodParams methodParams = Pooling<AppointerMethodParams>.From(null);
        methodParams.SetMethodID(target);
        var item = Pooling<AppointerMethodParamItem<T>>.From(null).Reinit(default(T));
        item.AddToQueue(ref methodParams);
        return item;
    }

    /// <summary>
    /// 创建一个参数链, 第一个参数为空位(按任何类型读取都得到默认值)
    /// </summary>
    public static IParamQueueItem VarEmpty(this string target)
    {
        return target.VarEmpty<object>();
    }

    // 向参数链添加参数
    public static IParamQueueItem Var<T>(this IParamQueueItem target, T value)
    {
        var item = Pooling<AppointerMethodParamItem<T>>.From(null).Reinit(value);
        item.AddToQueue(ref target);
        return item;
    }

    // 向参数链添加参数
    public static IParamQueueItem VarEmpty<T>(this IParamQueueItem target)
    {
        var item = Pooling<AppointerMethodParamItem<T>>.From(null).Reinit(default(T));
        item.AddToQueue(ref target);
        return item;
    }

    // 执行命名并清理参数
    public static void ParamsEnd(this IParamQueueItem target)
    {
        var methodParams = target.MethodParamsOwner;
        // Only registers the chain and makes no call, so the receiver has to find it later by its
        // ID.
        METHO_NAME_ADD_METHOD_PARAMS.Emit(methodParams as AppointerMethodParams, ALIAS_NAME_GET_METHOD_PARAM_NOTICE);
    }

    // 执行命名并清理参数
    public static InterfaceT VarEnd<InterfaceT>(this IParamQueueItem target, string alias = ALIAS_NAME_NOTICE, InterfaceT value = default, bool isForEmit = false)
    {
        var methodParams = target.MethodParamsOwner;
        METHO_NAME_ADD_METHOD_PARAMS.Emit(methodParams as AppointerMethodParams, ALIAS_NAME_GET_METHOD_PARAM_NOTICE);
        InterfaceT result;
        // isForEmit picks IOCManager.Emit instead of Appoint for the call by MethodName; both
        // receive value and the alias, and the result type is InterfaceT either way.
        if (isForEmit)
        {
            result = methodParams.MethodName.Emit(value, alias);
        }
        else
        {
            result = methodParams.MethodName.Appoints(alias, value);
        }
        return result;
    }

    /// <summary>
    /// 以通用消息(INotice)执行命名并清理参数
    /// </summary>
    public static Jalnera.Framework.Interfaces.INotice VarEnd(this IParamQueueItem target, string alias = ALIAS_NAME_NOTICE)
    {
        return target.VarEnd<Jalnera.Framework.Interfaces.INotice>(alias);
    }

    /// <summary>
    /// 以通用消息(INotice, 别名"Notice")执行命名并清理参数
    /// </summary>
    public static Jalnera.Framework.Interfaces.INotice End(this IParamQueueItem target)
    {
        return target.VarEnd<Jalnera.Framework.Interfaces.INotice>(ALIAS_NAME_NOTICE);
    }

    // 执行命名并清理参数
    public static InterfaceR VarEnd<InterfaceT, InterfaceR>(this IParamQueueItem target, string alias, InterfaceT value = default)
    {
        var methodParams = target.MethodParamsOwner;
        METHO_NAME_ADD_METHOD_PARAMS.Emit(methodParams as AppointerMethodParams, ALIAS_NAME_GET_METHOD_PARAM_NOTICE);
        var result = methodParams.MethodName.Emit<InterfaceT, InterfaceR>(value, alias);
        return result;
    }

    /// <summary>
    /// Same choice as the chain VarEnd, but no parameters are registered and the string itself is
    /// the key.
    /// </summary>
    public static InterfaceT VarEnd<InterfaceT>(this string target, string alias, InterfaceT value = default, bool isForEmit = false)
    {
        InterfaceT result;
        if (isForEmit)
        {
            result = target.Emit(value, alias);
        }
        else
        {
            result = target.Appoints(alias, value);
        }
        return result;
    }

    public static AppointerMethodParams GetVar<T>(this string target, ref T value, T defaultValue = default)
    {
        var methodParams = METHO_NAME_GET_METHOD_PARAMS_BY_ID.Emit<string, AppointerMethodParams>(target, ALIAS_NAME_STRING_NOTICE_METHOD_PARAMS);
        // An unknown ID writes defaultValue and returns null, so callers can tell a missing chain
        // from a found one by the return value.
        if (methodParams == null)
        {
            value = defaultValue;
            return null;
        }
        else
        {
            value = methodParams.GetNextParam(defaultValue);
        }
        return methodParams;
    }

    public static void ReleaseVars(this string target)
    {
        var methodParams = METHO_NAME_GET_METHOD_PARAMS_BY_ID.Emit<string, AppointerMethodParams>(target, ALIAS_NAME_STRING_NOTICE_METHOD_PARAMS);
        if (methodParams != null)
        {
            // Unknown IDs are ignored; once pooled, the object must not be read through earlier
            // references.
            Pooling<AppointerMethodParams>.To(methodParams, null);
        }
    }

    public static int GetVarCount(this string target)
    {
        var methodParams = METHO_NAME_GET_METHOD_PARAMS_BY_ID.Emit<string, AppointerMethodParams>(target, ALIAS_NAME_STRING_NOTICE_METHOD_PARAMS);
        if (methodParams == null)
        {
            return 0;
        }
        else
        {
            return methodParams.ParamsCount;
        }
    }

    public static T GetVar<T>(this string target, T defaultValue = default)
    {
        var methodParams = METHO_NAME_GET_METHOD_PARAMS_BY_ID.Emit<string, AppointerMethodParams>(target, ALIAS_NAME_STRING_NOTICE_METHOD_PARAMS);
        if (methodParams == null)
        {
            return defaultValue;
        }
        else
        {
            return methodParams.GetNextParam(defaultValue);
        }
    }

    public static AppointerMethodParams GetVar<T>(this AppointerMethodParams target, ref T value, bool isRelease = false, T defaultValue = default)
    {
        bool hasValue = true;
        // hasValue lets a missing parameter fall back to defaultValue, while a stored default(T)
        // is kept as it is.
        value = target.GetNextParam<T>(ref hasValue);
        if (!hasValue)
        {
            value = defaultValue;
        }
        if (isRelease)
        {
            // The released object is still returned, so the caller must not read from it
            // afterwards.
            Pooling<AppointerMethodParams>.To(target, null);
        }
        return target;
    }

}
