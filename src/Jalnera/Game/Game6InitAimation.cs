/*
 * A game phase whose start step only runs the shared GamePhase start logic.
 */
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public class Game6InitAimation : GamePhase
    {

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
        }
    }
}
