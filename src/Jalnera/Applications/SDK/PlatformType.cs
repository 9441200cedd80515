namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The platform whose SDK creator SDKCreatorFactory hands out.
    /// </summary>
    public enum PlatformType
    {
        Windows,
        Mac,
        Ios,
    }
}
