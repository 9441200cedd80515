namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// Something the UI system opens when IsOpen is set and it is marked valid.
    /// </summary>
    public interface IOpenable
    {
        bool IsOpen { get; set; }
    }
}
