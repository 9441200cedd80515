using System.Collections.Generic;

namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// Gives each distinct value a small integer id, counting from 0 in the order values are first
    /// seen; the same value always gets the same id.
    /// </summary>
    public class AutoID<T>
    {
        private Dictionary<T, int> mIDs = new Dictionary<T, int>();

        public int GetID(ref T value)
        {
            int id;
            if (!mIDs.TryGetValue(value, out id))
            {
                id = mIDs.Count;
                mIDs[value] = id;
            }
            return id;
        }
    }
}
