namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A UI part whose events the UI system raises when it becomes valid or invalid.
    /// </summary>
    public interface IEventUI
    {
        DecoratedUIEvents UIEvents { get; }
    }
}
