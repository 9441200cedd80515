/*
 * A placeholder state registered under the second navigation name; its IsValid returns false and
 * it adds no other behaviour.
 */
using Jalnera.Framework.StateMachines.States;



namespace Jalnera.Game

{





    public class MissionNav2State : FState

    {

        public MissionNav2State()

            : base(MissionStateNames.MISSION_NAV_2)

        {

        }



        public override bool IsValid {
            get {
                return false;
            }
        }

    }





}
