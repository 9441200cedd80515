/*
 * Pooled timer that can start showing its text.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface ITimer : IPoolItem
    {
        void StartTextShow();
    }
}
