/*
 * A main-process step with no work of its own; it only supplies a fixed SearchName.
 */
namespace Jalnera.Game
{
    public class CloseEvaluationPageProcess : MainProcessComponent
    {
        public CloseEvaluationPageProcess()
        {
            this.gameObject.name = "CloseEvaluationPageProcess";
        }

        public override string SearchName => "CloseEvaluationPageProcess";
    }
}
