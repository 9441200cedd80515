namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A skin for a UI element of type T: applied to its theme's element and put back on reset.
    /// </summary>
    public interface IUISkin<T>
    {
    }
}
