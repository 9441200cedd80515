/*
 * An empty state registered under the mission idle name, adding no behaviour of its own.
 */
using Jalnera.Framework.StateMachines.States;



namespace Jalnera.Game

{
    public class MissionIdleState : FState

    {

        public MissionIdleState()

            : base(MissionStateNames.MISSION_IDLE)

        {
        }





    }





}
