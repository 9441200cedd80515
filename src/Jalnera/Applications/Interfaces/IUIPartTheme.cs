namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A theme part holding the UI element of type T that its skin changes.
    /// </summary>
    public interface IUIPartTheme<T>
    {
        T GetUI();
    }
}
