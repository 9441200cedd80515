namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// What a view does as it enters and exits.
    /// </summary>
    public interface IViewProcess : Framework.Interfaces.IDispose
    {
    }
}
