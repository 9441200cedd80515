namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// What the platform creators (AndroidCreator, IOSCreator, MacCreator) share: every platform has the same SDKs here.
    /// The phone's native layer and the outside SDKs (WeChat, TalkingData analytics, oral evaluation) are native libraries
    /// not on this machine: their stand-ins (stubs/PlatformSDK) are created here.
    /// </summary>
    public abstract class SDKCreator : ISDKCreator
    {
        public INativeSDK CreateNativeSDK()
        {
            return new StandIns.NativeSDKStandIn();
        }

        public IWechatSDK CreateWechatSDK()
        {
            return new StandIns.WechatSDKStandIn();
        }

        public ITalkingDataSDK CreateTalkingDataSDK()
        {
            return new StandIns.TalkingDataSDKStandIn();
        }

        public IOralEvaluation CreateOralEvaluation()
        {
            return new StandIns.OralEvaluationStandIn();
        }
    }
}
