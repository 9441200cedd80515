/*
 * Collects reset callbacks in one static multicast delegate and runs them all, in the order they
 * were added.
 */
using System;
using Jalnera.Framework.Loaders;
using Object = System.Object;


namespace Jalnera.Framework.ObjectPool
{
    public static class AllPools
    {
        public static void ResetAllPooling()
        {
            onResetAllPooling?.Invoke();
        }

        static Action onResetAllPooling;
        /// <summary>
        /// A callback added twice runs twice on each reset.
        /// </summary>
        public static void AddReset(Action onClearPool)
        {
            onResetAllPooling += onClearPool;
        }
    }


}
