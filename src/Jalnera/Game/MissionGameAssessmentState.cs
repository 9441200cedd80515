/*
 * Reuses the normal mission game state under the ASSESSMENT state name, with empty initialization
 * and finish handlers, so only the inherited disposal and deinitialization still do any work.
 */
namespace Jalnera.Game
{
    public class MissionGameAssessmentState : MissionGameNormalState
    {
        public MissionGameAssessmentState()
            : base()
        {
            StateName = MissionState.ASSESSMENT;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void InitState(Framework.Interfaces.IStateParam param = null)
        {
        }

        
        protected override void OnFinish(ref Framework.Interfaces.INotice param)
        {
        }

        

        public override void DeinitState()
        {
            base.DeinitState();
        }
    }
}
