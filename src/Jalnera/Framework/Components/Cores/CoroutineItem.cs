/*
 * Holds a named Unity coroutine handle for pooled reuse: ReInit fills both fields, while Revert,
 * also reached through Dispose, resets them to empty.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Framework.Components.Cores
{
    public class CoroutineItem : IPoolItem
    {
        public string Name = string.Empty;
        public Coroutine Target;

        public CoroutineItem() { }

        public void ReInit(string name, Coroutine coroutine)
        {
            Name = name;
            Target = coroutine;
        }

        public void Dispose()
        {
            Revert();
        }

        /// <summary>
        /// Nulling Target only drops this reference; it does not stop the running coroutine.
        /// </summary>
        public void Revert()
        {
            Target = null;
            Name = string.Empty;
        }
    }
}
