/*
 * Static extension helpers used across the game: string joining through a shared or
 * caller-supplied StringBuilder, showing, hiding and destroying GameObjects, localisation through
 * LocalsManager, queue and stack style list operations, casts and disposal that accept null, and
 * lenient typed reads of JSONObject fields. Most helpers check for a null target and return a
 * default value instead of throwing. The one-argument Append shares a single static builder under
 * a lock, so calls from several threads can't mix their text.
 */
using System.Collections.Generic;
using System.Text;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

/// <summary>
/// 通用扩展：字符串拼接、显示隐藏、本地化，以及列表、游戏物体、颜色与JSON的小工具。
/// </summary>
public static class GExtension
{
    /// <summary>
    /// Shared by the one-argument Append. That overload clears and refills it on every call, so the
    /// whole call must hold the lock.
    /// </summary>
    private static readonly StringBuilder sSbd = new StringBuilder();

    /// <summary>
    /// 把values依次接在target后面
    /// </summary>
    public static string Append(this string target, params object[] values)
    {
        // Locking on the builder keeps the clear, append and ToString steps together. The returned
        // string is a new object, so it stays valid after another caller reuses the builder.
        lock (sSbd)
        {
            // A static readonly field can't be passed by ref, so a local copy is passed instead.
            // It is never null here, so the overload never replaces it.
            var builder = sSbd;
            return Append(target, ref builder, values);
        }
    }

    /// <summary>
    /// 用给定的StringBuilder把values依次接在target后面；builder为null时新建一个
    /// </summary>
    public static string Append(this string target, ref StringBuilder builder, params object[] values)
    {
        // When the caller passes null, the new builder comes back through ref, so the caller can
        // keep it and reuse it on later calls.
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        // Earlier content is discarded first. For example, "a".Append(ref b, 1, 2) gives "a12"
        // whatever b held before.
        builder.Length = 0;
        builder.Append(target);
        // A null values array adds nothing, so the result is just target.
        if (values != null)
        {
            for (int i = 0; i < values.Length; i++)
            {
                builder.Append(values[i]);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// 显示或隐藏组件所在的物体
    /// </summary>
    public static void Visible(this Component target, bool visible)
    {
        if (target != null)
        {
            target.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// 按语言表把id翻译成当前语言的文字
    /// </summary>
    public static string ToLocalsLanguage(this string id, params string[] formatParams)
    {
        return Singletons<LocalsManager>.Instance.Language(id, formatParams);
    }

    /// <summary>
    /// 取出并返回第一个元素，空列表返回默认值
    /// </summary>
    public static T Shift<T>(this List<T> target)
    {
        // A null or empty list gives default(T). For reference types this can't be told apart from
        // a stored null element.
        if (target == null || target.Count == 0)
        {
            return default(T);
        }
        T item = target[0];
        // RemoveAt(0) shifts every remaining element down, so Shift costs time in proportion to
        // the list length, while Pop does not.
        target.RemoveAt(0);
        return item;
    }

    /// <summary>
    /// 取出并返回最后一个元素，空列表返回默认值
    /// </summary>
    public static T Pop<T>(this List<T> target)
    {
        if (target == null || target.Count == 0)
        {
            return default(T);
        }
        int last = target.Count - 1;
        T item = target[last];
        target.RemoveAt(last);
        return item;
    }

    /// <summary>
    /// 不存在时才加入，返回是否加入了
    /// </summary>
    public static bool UniqueAdd<T>(this List<T> target, T item)
    {
        // Uses the default equality of T. A null list returns false, the same as a duplicate.
        if (target == null || target.Contains(item))
        {
            return false;
        }
        target.Add(item);
        return true;
    }

    /// <summary>
    /// 清空数组的元素，null被忽略
    /// </summary>
    public static void Clean<T>(this T[] target)
    {
        if (target != null)
        {
            // Every slot is reset to default(T); the array keeps its length.
            System.Array.Clear(target, 0, target.Length);
        }
    }

    /// <summary>
    /// 用separator连接所有元素，null时为空字符串
    /// </summary>
    public static string ToStringBy(this string[] target, string separator)
    {
        return target == null ? string.Empty : string.Join(separator, target);
    }

    /// <summary>
    /// Gives null when target is null or not a T, where a cast would throw.
    /// </summary>
    public static T As<T>(this object target) where T : class
    {
        return target as T;
    }

    /// <summary>
    /// 释放对象，null被忽略
    /// </summary>
    public static void Reclaim(this IDispose target)
    {
        if (target != null)
        {
            target.Dispose();
        }
    }

    /// <summary>
    /// 销毁物体（isDestroy为假时只隐藏它）
    /// </summary>
    public static void Dispose(this GameObject target, bool isDestroy)
    {
        if (target == null)
        {
            return;
        }
        if (isDestroy)
        {
            // In Unity, Object.Destroy takes effect at the end of the frame, so target still
            // exists for the rest of this frame.
            Object.Destroy(target);
        }
        else
        {
            target.SetActive(false);
        }
    }

    /// <summary>
    /// field为空时设为value，返回field
    /// </summary>
    public static T GetProperty<T>(this GameObject target, ref T field, T value) where T : class
    {
        // target is never used. The result depends only on field and value: the first call with a
        // null field stores value, and later calls return the stored object.
        if (field == null)
        {
            field = value;
        }
        return field;
    }

    /// <summary>
    /// Color is a struct, so target is a copy and the caller's colour is left unchanged; only the
    /// return value carries the new alpha.
    /// </summary>
    public static Color ApplyAlpha(this Color target, float alpha)
    {
        target.a = alpha;
        return target;
    }

    /// <summary>
    /// 字段的整数值：数字取整，字符串按整数解析，不存在或无法解析时为0
    /// </summary>
    public static int GetIntValue(this JSONObject target, string key)
    {
        var field = target != null ? target.GetField(key) : null;
        if (field == null)
        {
            return 0;
        }
        if (field.IsNumber)
        {
            // The cast keeps the integer held in i. A string "12" parses to 12, while "12.5" fails
            // int.TryParse and gives 0.
            return (int)field.i;
        }
        int result;
        return field.IsString && int.TryParse(field.str, out result) ? result : 0;
    }

    public static float GetFloatValue(this JSONObject target, string key)
    {
        var field = target != null ? target.GetField(key) : null;
        if (field == null)
        {
            return 0f;
        }
        if (field.IsNumber)
        {
            return field.n;
        }
        float result;
        // Parsing with the invariant culture means "1.5" reads as 1.5 even on devices whose
        // culture uses a comma as the decimal separator.
        return field.IsString && float.TryParse(field.str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0f;
    }

    /// <summary>
    /// 字段的字符串值：字符串原样返回，其他类型取其文本，不存在时为空字符串
    /// </summary>
    public static string GetStringValue(this JSONObject target, string key)
    {
        var field = target != null ? target.GetField(key) : null;
        // A JSON null gives an empty string, the same as a missing key.
        if (field == null || field.IsNull)
        {
            return string.Empty;
        }
        // A number, bool or nested object comes back as its ToString text instead of being
        // rejected.
        return field.IsString ? field.str : field.ToString();
    }

    /// <summary>
    /// 字段的布尔值：布尔原样返回，数字非0为真，字符串"true"或"1"为真
    /// </summary>
    public static bool GetBoolValue(this JSONObject target, string key)
    {
        var field = target != null ? target.GetField(key) : null;
        if (field == null)
        {
            return false;
        }
        if (field.IsBool)
        {
            return field.b;
        }
        if (field.IsNumber)
        {
            // For example, 0.5 gives true and 0 gives false.
            return field.n != 0;
        }
        // The comparison ignores case, so "TRUE" and "True" count as true; "yes" or "2" give
        // false.
        return field.IsString && (field.str == "1" || string.Equals(field.str, "true", System.StringComparison.OrdinalIgnoreCase));
    }
}
