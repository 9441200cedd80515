/*
 * Counts strings by adding to the current count that GetValue returns, which is 0 for a new name.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 字符串计数表：Change加减一个名称的计数，计数不大于0时移除该名称。
    /// </summary>
    public class StringIntValueList : KeyValueList<string, int>
    {
        /// <summary>
        /// 计数加上value，返回新的计数
        /// </summary>
        public int Change(string key, int value = 1)
        {
            if (key == null)
            {
                return 0;
            }
            // A new name starts from 0: Change("a") gives 1, and Change("a", -5) from 2 gives -3,
            // which removes "a" and returns 0.
            int count = GetValue(key) + value;
            if (count > 0)
            {
                Put(key, count);
            }
            else
            {
                Remove(key);
            }
            return count > 0 ? count : 0;
        }
    }
}
