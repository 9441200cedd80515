/*
 * Converts between Unity Color values and hex strings with two digits per channel, scaling each
 * channel between Unity's 0..1 floats and 0..255 through the shared bit value; ColorToHex writes
 * RRGGBBAA, and the two parsers read RRGGBB or RRGGBBAA with no leading '#'.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public class ColorParser
    {
        // ReSharper disable once FieldCanBeMadeReadOnly.Local
        // ReSharper disable once IdentifierTypo
        private static float bit = 255f;

        /// <summary>
        /// 颜色转换成字符 带透明度
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ColorToHex(UnityEngine.Color color)
        {
            var r = Mathf.RoundToInt(color.r * bit);
            var g = Mathf.RoundToInt(color.g * bit);
            var b = Mathf.RoundToInt(color.b * bit);
            // Each channel is scaled and rounded, so (1, 0.2, 0, 1) gives 255, 51, 0, 255 and the
            // string FF3300FF. X2 only pads to at least two digits, so a channel above 1, such as
            // 1.2 (306), writes three digits, 132.
            var a = Mathf.RoundToInt(color.a * bit);
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        }
        /// <summary>
        ///  字符转颜色 无透明度
        /// </summary>
        /// <param name="colorValue_bit">字符串</param>
        /// <returns></returns>
        public static UnityEngine.Color BitToColorNoAlpha(string colorValue_bit)
        {
            // Only the first six characters are read, so anything after them, such as an alpha
            // pair, is ignored; a shorter string makes Substring throw, and non-hex digits make
            // byte.Parse throw.
            var r = byte.Parse(colorValue_bit.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            var g = byte.Parse(colorValue_bit.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            var b = byte.Parse(colorValue_bit.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            var r_value = (r / bit);
            var g_value = (g / bit);
            var b_value = (b / bit);
            // The three-argument constructor leaves alpha at 1, so FF8000 gives roughly (1, 0.502,
            // 0, 1).
            return new UnityEngine.Color(r_value, g_value, b_value);
        }
        /// <summary>
        ///  字符转颜色 带透明度
        /// </summary>
        /// <param name="colorValue_bit">字符串</param>
        /// <returns></returns>
        public static UnityEngine.Color BitToColorWithAlpha(string colorValue_bit)
        {
            // Same as BitToColorNoAlpha but reads a fourth pair at offset 6 for alpha, so the
            // string needs at least eight characters.
            var r = byte.Parse(colorValue_bit.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            var g = byte.Parse(colorValue_bit.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            var b = byte.Parse(colorValue_bit.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            var a = byte.Parse(colorValue_bit.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            var r_value = (r / bit);
            var g_value = (g / bit);
            var b_value = (b / bit);
            var a_value = (a / bit);
            return new UnityEngine.Color(r_value, g_value, b_value, a_value);
        }
    }
}
