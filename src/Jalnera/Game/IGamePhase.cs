/*
 * A game phase that InitGamePhase links to a GameFoundation and its next and previous phases.
 * PhaseBegin starts it from a notice, ResetPhase resets it, and it exposes start and finish
 * events.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IGamePhase
    {
        void ResetPhase(IGamePhaseParam param = null);

        void InitGamePhase(ref GameFoundation target, GamePhase next, GamePhase prev);

        void PhaseBegin(INotice notice);
         
        GamePhaseEvent PhaseStart { get; }

        GamePhaseEvent PhaseFinish { get; }

        GameFoundation Foundation { get; }
    }
}
