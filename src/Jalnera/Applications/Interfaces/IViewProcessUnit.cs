namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A view's pair of effects, one for entering and one for exiting.
    /// </summary>
    public interface IViewProcessUnit : Framework.Interfaces.IDispose
    {
    }
}
