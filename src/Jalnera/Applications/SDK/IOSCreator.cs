namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// SDKs for iOS.
    /// </summary>
    public sealed class IOSCreator : SDKCreator
    {
    }
}
