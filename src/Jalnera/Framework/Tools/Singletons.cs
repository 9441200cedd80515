namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 单例：每个类型一个实例，第一次访问Instance时创建。Dispose后再访问会创建新的实例。
    /// </summary>
    public class Singletons<T> where T : class, new()
    {
        private static T sInstance;

        public static T Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new T();
                }
                return sInstance;
            }
        }

        /// <summary>
        /// 是否已经创建了实例，不会创建实例
        /// </summary>
        public static bool HasInstance
        {
            get { return sInstance != null; }
        }

        /// <summary>
        /// Only the current instance clears the slot, so disposing an old instance leaves a newer
        /// one in place.
        /// </summary>
        public virtual void Dispose()
        {
            if (ReferenceEquals(sInstance, this))
            {
                sInstance = null;
            }
        }
    }
}
