/*
 * A queued process step that runs once on Commit. It marks the profile proxy as having its
 * pre-course, ends the "ReceiveCourse" net game var, moves the current main state's evaluation
 * sub-state to 1, and reports a reward to the SDK.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class CheckEvaluatingGuideProcess : MainProcessComponent
    {
        public CheckEvaluatingGuideProcess()
        {
            this.gameObject.name = "CheckEvaluatingGuideProcess";
        }

        public override void Commit()
        {
            base.Commit();
            // This is set before the course notice is sent, so anything that runs from that notice
            // already sees the flag.
            ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).IsGetPreCourse = true;
            MethodParmsExtensions.VarEnd<INetGameNotice>("ReceiveCourse", "NetGameNotice", null);
            (Singletons<Jalnera.Framework.Managers.StateMachineManager>.Instance.GetStateMachine<Jalnera.Framework.Interfaces.IStateMachine>(0).Current as ApplicationMainestState).OnChangeSubStateEvaluate(1);
            Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnReward(1, "免费课时");
        }
    }
}
