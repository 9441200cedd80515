/*
 * Allocates a fixed object array; a zero or negative length gives an empty array.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 定长的对象数组。
    /// </summary>
    public class ObjectArray
    {
        private readonly object[] mItems;

        public ObjectArray(int length)
        {
            mItems = new object[length > 0 ? length : 0];
        }
    }
}
