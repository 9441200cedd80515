// Stand-in for Spine's Spine.ExposedList<T> (the Spine runtime is not on this machine): a list whose
// backing array (Items) is open to the callers, valid up to Count.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        internal void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }

        internal T Find(Predicate<T> match)
        {
            for (int i = 0; i < Count; i++)
                if (match(Items[i])) return Items[i];
            return default(T);
        }
    }
}
