/// <summary>
/// 字符串扩展。资源名的规则与Consts中的同名方法一致。
/// </summary>
public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string target)
    {
        return string.IsNullOrEmpty(target);
    }

    /// <summary>
    /// 解析为整数，无法解析时为0
    /// </summary>
    public static int ParseInt(this string target)
    {
        int result;
        // Null, "12a" and a number outside the int range all give 0, as does "0", so a 0 result
        // can't tell a failed parse from a real zero; "-5" gives -5.
        return int.TryParse(target, out result) ? result : 0;
    }

    /// <summary>
    /// 接上".ab"
    /// </summary>
    public static string TailWithDotAB(this string target)
    {
        return Consts.TailWithDotAB(target);
    }

    /// <summary>
    /// "目录/名称"形式的AB包名中的名称部分，即资源版本名
    /// </summary>
    public static string SplitToResVersionName(this string target, bool tailWithDotAB = true)
    {
        return Consts.SplitToResVersionName(target, tailWithDotAB);
    }

    /// <summary>
    /// 界面名对应的AB包路径
    /// </summary>
    public static string GetUIABName(this string target, bool isEndWithDotAB = true)
    {
        return Consts.GetUIABName(target, isEndWithDotAB);
    }

    /// <summary>
    /// 用富文本颜色标签包起来，color为十六进制颜色，可以不带#
    /// </summary>
    public static string SetTextColor(this string target, string color)
    {
        // Only a non-empty colour without a leading # gets one, so "ff0000" and "#ff0000" both end
        // up as "#ff0000"; an empty or null colour is put into the tag as it stands.
        if (!string.IsNullOrEmpty(color) && color[0] != '#')
        {
            color = "#" + color;
        }
        // Example: "hi".SetTextColor("0f0") gives "<color=#0f0>hi</color>".
        return string.Concat("<color=", color, ">", target, "</color>");
    }
}
