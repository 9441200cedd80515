namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// SDKs for Android (also used on Windows).
    /// </summary>
    public sealed class AndroidCreator : SDKCreator
    {
    }
}
