/*
 * A state that updates and disposes, and answers CanGuide.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IGuidableState : IState, IUpdate, IDispose
    {
        bool CanGuide();
    }
}
