namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A map of info entries, released with Dispose.
    /// </summary>
    public interface IInfoMapper : Framework.Interfaces.IDispose
    {
    }
}
