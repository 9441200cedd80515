/*
 * Disposable game source with a parameterless Init.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IGameSource : IDispose
    {
        void Init();
    }
}
