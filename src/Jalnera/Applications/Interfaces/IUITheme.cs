namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A theme that is set up once, applied, and taken off again.
    /// </summary>
    public interface IUITheme
    {
    }
}
