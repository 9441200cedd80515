namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// SDKs for macOS.
    /// </summary>
    public sealed class MacCreator : SDKCreator
    {
    }
}
