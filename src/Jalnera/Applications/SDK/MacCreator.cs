namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// SDKs for macOS. The outside SDKs (WeChat, TalkingData analytics, oral evaluation) are not
    /// on this machine yet: their Create methods are where they will be created, and until then
    /// they give null.
    /// </summary>
    public sealed class MacCreator : ISDKCreator
    {
        public INativeSDK CreateNativeSDK()
        {
            return new NativeSDK();
        }

        public IWechatSDK CreateWechatSDK()
        {
            // The WeChat SDK is created here once its stand-in exists.
            return null;
        }

        public ITalkingDataSDK CreateTalkingDataSDK()
        {
            // The TalkingData analytics SDK is created here once its stand-in exists.
            return null;
        }

        public IOralEvaluation CreateOralEvaluation()
        {
            // The oral evaluation SDK is created here once its stand-in exists.
            return null;
        }
    }
}
