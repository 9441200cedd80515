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

        public object this[int index]
        {
            get { return mItems[index]; }
            set { mItems[index] = value; }
        }

        public T Get<T>(int index)
        {
            return mItems[index] is T ? (T)mItems[index] : default(T);
        }

        public void Clear()
        {
            System.Array.Clear(mItems, 0, mItems.Length);
        }

        public int Length
        {
            get { return mItems.Length; }
        }
    }
}
