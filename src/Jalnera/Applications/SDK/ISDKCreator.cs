namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// Creates the SDKs of one platform; SDKManager asks it once per SDK interface. A creator
    /// returns null for an SDK that its platform does not have.
    /// </summary>
    public interface ISDKCreator
    {
        INativeSDK CreateNativeSDK();

        IWechatSDK CreateWechatSDK();

        ITalkingDataSDK CreateTalkingDataSDK();

        IOralEvaluation CreateOralEvaluation();
    }
}
