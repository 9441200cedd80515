/*
 * Wraps a string setting and reads or writes it as float, int or bool. It always uses the
 * invariant culture, so text written by a setter parses back the same on any locale.
 */
using System.Globalization;

namespace Jalnera.Game
{
    /// <summary>
    /// 以字符串保存的配置值，可按 int / float / bool 读写
    /// </summary>
    public class ValueObject
    {
        public ValueObject(string value)
        {
            Value = value;
        }

        public static ValueObject New(string value)
        {
            return new ValueObject(value);
        }

        /// <summary>
        /// 原始字符串值
        /// </summary>
        public string Value { get; set; }

        public float AsFloat
        {
            get
            {
                float f;
                // Null or unparsable text reads as 0.
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                // Falls back to a truncated float, so "3.7" gives 3 and "-2.9" gives -2.
                return (int)AsFloat;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// "true"（不分大小写）或非零数字为真
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                    return b;
                // "1" fails bool parsing but reads as float 1, so it is true; "abc" or null reads
                // as 0 and is false.
                return AsFloat != 0f;
            }
            set { Value = value ? "true" : "false"; }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
